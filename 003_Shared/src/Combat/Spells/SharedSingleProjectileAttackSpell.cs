/*
 * Checks whether a single-projectile attack can be cast, and builds the arguments for its
 * projectile: the CastSpell that will resolve its hits, the base projectile settings, and the
 * collision and trail settings. GetProjectileArgs relies on CanCast having passed, because it uses
 * the caster and the SingleProjectileSpellArgs without null or type checks. It only builds
 * arguments; no projectile is spawned here.
 */
using Calratec.Combat;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Spells;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;
using CastSpellArgs = Shared.Helpers.CastSpellArgs;
using SpellData = Shared.Combat.Projectiles.Models.SpellData;

namespace Shared.Combat.Spells;

public class SharedSingleProjectileAttackSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        // A missing caster fails without a warning.
        if (context.CastingEntity == null)
            return CanCastSpellResult.FailSilent;
        // Spell-type args of any other type fail with a warning.
        if (context.SpellTypeArgs is not SingleProjectileSpellArgs args)
            return CanCastSpellResult.FailWithWarning;
        return CanCastSpellResult.CanCast;
    }

    public static (ProjectileFactory.BaseProjectileArgs BaseProjectileArgs, ProjectileFactory.SingleProjectileArgs
        SingleProjectileArgs) GetProjectileArgs(ProjectileSystem projectileSystem,
            SpellCastingContext context,
            CastSpellArgs castSpellArgs,
            Action<ProjectileHitData, CastSpell>? onHit = null,
            CastSpell.OnUpdateDelegate? onUpdate = null)
    {
        EntityWrapper castingEntity = context.CastingEntity!;
        SingleProjectileSpellArgs args = (SingleProjectileSpellArgs)context.SpellTypeArgs!;

        // Builds a fresh SpellData for each cast from the snapshot; MaxTargets falls back to 1
        // when the spell has no attack args.
        SpellData spellData =
            SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
                context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // The angle comes, in order of priority, from AngleDeg converted from degrees (e.g. 90
        // gives π/2 radians), else from the context direction, else from the caster's facing.
        float addedAngle;
        if (args.AngleDeg == null)
        {
            if (context.Direction == null)
            {
                addedAngle = castingEntity.Direction.DirectionToAngle();
            }
            else
            {
                addedAngle = context.Direction.Value.DirectionToAngle();
            }
        }
        else
        {
            addedAngle = MathHelper.ToRadians(args.AngleDeg.Value);
        }

        // Makes the angle relative to the caster's facing by adding the angle between that facing
        // and UnitY plus a quarter turn.
        if (args.IsDirectionRelativeToCasterForward)
        {
            float relativeAngle =
                castingEntity.Direction.DirectionToVector2().GetRelativeAngleBetweenVectors(
                    Vector2.UnitY);
            addedAngle += relativeAngle + MathF.PI / 2.0f;
        }

        // Hits from this projectile count as Impact damage and use the spell's own CanHit rule.
        CastSpell castSpell = new CastSpell(projectileSystem,
            castingEntity,
            context,
            spellData,
            castSpellArgs,
            damageSourceType: DamageSourceType.Impact,
            onHit: onHit,
            onUpdate: onUpdate,
            canHit: context.Spell.CanHit);

        // A set context position wins over the caster's position, and OverrideSpellDuration wins
        // over the spell's duration.
        ProjectileFactory.BaseProjectileArgs baseProjectileArgs = new ProjectileFactory.BaseProjectileArgs()
        {
            Position = context.Position ?? castingEntity.Position,
            RelativeEntityPosition = args.RelativeCastPosition,
            Angle = addedAngle,
            MaxProjectileLifeLength = args.OverrideSpellDuration ?? context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            Velocity = args.ProjectileVelocity,
            CanHaveVelocity = true,
            IsRelativeToEntityForward = args.IsRelativeToCasterBaseDirection,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits
        };

        // Null collision sizes fall back to a radius of 4 and a height of 20, while
        // CollisionLength stays null when unset.
        ProjectileFactory.SingleProjectileArgs singleProjectileArgs = new ProjectileFactory.SingleProjectileArgs()
        {
            CollisionCircleRadius = args.ProjectileCollisionCircleRadius ?? 4f,
            CollisionHeight = args.ProjectileCollisionHeight ?? 20f,
            ParticleEmitterId = args.ParticleTrailEmitterId,
            UseParticleTrail = args.UseParticleTrail,
            CollisionLength = args.ProjectileCollisionLength
        };
        return (baseProjectileArgs, singleProjectileArgs);
    }
}
