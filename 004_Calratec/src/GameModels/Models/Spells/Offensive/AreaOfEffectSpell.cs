/*
 * Client side of an area-of-effect spell. Cast checks and projectile settings come from
 * SharedAreaOfEffectSpell, and Cast spawns the area projectile with OnHit as its hit callback.
 * When the spell's args ask for it, a light source plays at the cast point for the projectile's
 * full lifetime. OnHit applies the spell's configured aura to struck entities that have health,
 * and only on the peer that owns the cast.
 */
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Microsoft.Xna.Framework;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Shared.Entity.Components;
using Shared.Helpers;

namespace Calratec.GameModels.Models.Spells.Offensive;

public class AreaOfEffectSpell : AbstractSpell
{
    public override CanCastSpellResult CanCast(SpellCastingContext context)
    {
        return SharedAreaOfEffectSpell.CanCast(context);
    }

    protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
    {
        var origin = context.CastingEntity;
        // Args of any type other than AreaOfEffectSpellArgs throw InvalidCastException here,
        // whereas OnHit checks the type and returns early.
        var spellTypeArgs = (AreaOfEffectSpellArgs)context.SpellTypeArgs!;

        var (projectileArgs, aoeProjectileArgs) = SharedAreaOfEffectSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs, OnHit);

        _ = ClientProjectileFactory.CreateAreaOfEffectProjectile(projectileSystem, origin, projectileArgs, aoeProjectileArgs);

        if (spellTypeArgs.HasLightsource)
        {
            // The light lasts as long as the projectile can live and does not fade. It is placed
            // at the context position, else at the caster's position, else at the world origin.
            _ = VfxPlayer.PlayLightSource(new VfxLightSourceArgs
            {
                Color = new Vector3(10f, 6.5f, 0f),
                Attenuation = new Vector3(0.5f, 36, 0),
                EntityShadows = false,
                TerrainShadows = false,
                Duration = projectileArgs.MaxProjectileLifeLength,
                Fade = false,
                Offset = new Vector3(0f, 0f, 8f),
                Radius = spellTypeArgs.Radius
            }, context.Position ?? (origin?.Position ?? Vector3.Zero));
        }
    }

    private static void OnHit(ProjectileHitData hitData, CastSpell spell)
    {
        // Hits on casts owned by another peer are ignored, so only the owning peer applies the
        // aura.
        if (spell.OwnedByOtherPeer)
        {
            return;
        }

        var spellArgs = spell.Context.SpellTypeArgs as AreaOfEffectSpellArgs;
        if (spellArgs == null)
        {
            return;
        }

        var entity = hitData.Victim;

        if (entity == null)
        {
            return;
        }

        if (!entity.Mask.HasFlags(Component.Health))
        {
            return;
        }

        // The applier is the owner's id, or null when the spell has no owner.
        AuraManager.TryApplyAuraToEntity(spellArgs.ApplyAuraId, entity, applier: spell.Owner?.Id);
    }
}
