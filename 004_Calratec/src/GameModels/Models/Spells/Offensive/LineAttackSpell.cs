/*
 * Client side of a line attack. Shared code validates the cast and supplies the base and line
 * projectile arguments, and this class creates the line projectile. When UseEmitter is set, it
 * also attaches a particle emitter whose line spawn area matches the attack. When GrowOverTime is
 * set, OnUpdate is registered as the per-frame callback. OnUpdate advances collision through the
 * shared code and resizes the spawn area to the line's current length and angle. Growth can be
 * switched off for good when a linked entity's controller becomes inactive.
 */
using Shared.Combat.Projectiles;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Calratec.Database;
using Calratec.Particles;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using DorleZa.Shared.Graphics;
using Calratec.Graphics;
using Shared.Helpers;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class LineAttackSpell : AbstractSpell
{
    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedLineAttackSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        var entity = context.CastingEntity;
        Shared.Combat.Spells.Parameters.LineAttackSpellArgs args = (Shared.Combat.Spells.Parameters.LineAttackSpellArgs)context.SpellTypeArgs;

        CastSpell.OnUpdateDelegate updateAction = null;
        // Without GrowOverTime, a null callback is passed, so OnUpdate never runs for this cast.
        if (args.GrowOverTime)
        {
            updateAction = OnUpdate;
        }

        var projectileArgs = SharedLineAttackSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs,
            updateAction);
        var baseArgs = projectileArgs.Item1;
        var lineArgs = projectileArgs.Item2;

        int projectiltId = ClientProjectileFactory.CreateLineProjectile(projectileSystem, entity, baseArgs, lineArgs);

        if (args.UseEmitter)
        {
            // Marks the projectile as drawable and emitting. The emitter's spawn area starts as a
            // flat line with the configured width, the full range and the projectile's angle.
            projectileSystem.Mask[projectiltId].SetFlag(ProjectileMask.Drawable | ProjectileMask.Emitter);

            var emitter = ParticleEmitterDataBase.GetNewParticleEmitter(args.ParticleEmitterId);
            projectileSystem.Emitter[projectiltId].Emitter = emitter;
            emitter.SpawnArea = new LineSpawnArea
            {
                Angle = baseArgs.Angle,
                Width = args.Width,
                Height = 0,
                Length = args.Range
            };
        }
    }

    private void OnUpdate(float dt, CastSpell spell, int projectileId)
    {
        Shared.Combat.Spells.Parameters.LineAttackSpellArgs args = (Shared.Combat.Spells.Parameters.LineAttackSpellArgs)spell.Context.SpellTypeArgs;

        // When a linked entity id is set, the update returns while that entity or its controller
        // is missing. Once the controller's state is Inactive, it clears GrowOverTime on the
        // shared args object. After that, every later update of this cast returns at the
        // GrowOverTime check.
        if (args.PhoenixEntityId.HasValue)
        {
            if (!GameState.Entities.TryGetValue(args.PhoenixEntityId.Value, out var phoenix))
            {
                return;
            }

            if (null == phoenix.Controller)
            {
                return;
            }

            if (phoenix.Controller.State ==
                Calratec.GameStates.GameStatePlaying.Gui.Inventory.Controller.StateType.Inactive)
            {
                args.GrowOverTime = false;
                return;
            }
        }

        if (!args.GrowOverTime)
        {
            return;
        }

        SharedLineAttackSpell.UpdateLineCollision(dt, spell, projectileId);

        // An emitter exists only if UseEmitter was set, so the spawn area is looked up with a
        // null-safe cast and resized only when present.
        var lineSpawnArea = ((ClientProjectileSystem)spell.System).Emitter[projectileId].Emitter?.SpawnArea as LineSpawnArea;
        if (null != lineSpawnArea)
        {
            var lineProperties = SharedLineAttackSpell.CalculateLineProperties(spell, args, projectileId);
            float length = lineProperties.Item1;
            float angle = lineProperties.Item2;

            lineSpawnArea.Length = length;
            lineSpawnArea.Angle = angle;
            lineSpawnArea.Height = 0;
            lineSpawnArea.Width = args.Width;
        }
    }
}
