/*
 * Checks whether an area-of-effect spell can be cast and turns its settings into the two argument
 * sets a projectile factory takes. GetProjectileArgs wraps the spell in a CastSpell tagged as a
 * damaging area, then copies placement, lifetime and display values from the spell and its
 * AreaOfEffectSpellArgs into a base set and an area set.
 */
using System;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Helpers;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Shared.Combat.Spells;

public class SharedAreaOfEffectSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        // We don't know where we are casting so can't do anything.
        if (!context.Position.HasValue && context.CastingEntity == null)
            return CanCastSpellResult.FailWithWarning;
        
        // Any other kind of spell args fails here, and that is what lets GetProjectileArgs cast
        // SpellTypeArgs to AreaOfEffectSpellArgs without a check, so CanCast has to pass first.
        if (context.SpellTypeArgs is not AreaOfEffectSpellArgs _)
            return CanCastSpellResult.FailWithWarning;

        return CanCastSpellResult.CanCast;
    }

    public static (ProjectileFactory.BaseProjectileArgs, ProjectileFactory.AreaOfEffectProjectileArgs) GetProjectileArgs(ProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs, Action<ProjectileHitData, CastSpell>? onHit = null)
    {
        var castingEntity = context.CastingEntity;
        var spellTypeArgs = (AreaOfEffectSpellArgs)context.SpellTypeArgs;
        
        // Spell data is built from the snapshot, with the target cap taken from the attack args or
        // 1 when the spell has none, and is flagged as Aoe.
        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData, context.Spell.AttackSpellArgs?.MaxTargets ?? 1);
        spellData.Mask.SetFlag(SpellComponents.Aoe);
        
        var castSpell = new CastSpell(projectileSystem, castingEntity, context, spellData, castSpellArgs, DamageSourceType.DamagingArea, onHit, canHit: context.Spell.CanHit);
        
        // The position falls back from the context position to the caster's position and then to
        // the origin, so a cast with neither still builds but sits at zero. The angle is fixed at
        // 0, velocity is allowed and collisions are always ignored.
        var baseProjectileArgs = new ProjectileFactory.BaseProjectileArgs
        {
            Position = context.Position ?? (castingEntity?.Position ?? Vector3.Zero),
            RelativeEntityPosition = spellTypeArgs.RelativeCastPosition,
            Angle = 0f,
            MaxProjectileLifeLength = context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            CanHaveVelocity = true,
            IgnoreCollisions = true,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits,
        };
        
        var aoe = new ProjectileFactory.AreaOfEffectProjectileArgs
        {
            CollisionCircleRadius = spellTypeArgs.Radius,
            CollisionHeight = spellTypeArgs.Height,
            ParticleEmitterId = spellTypeArgs.ProjectileParticleId,
            TimeBetweenTicks = spellTypeArgs.TimeBetweenTicks,
            CanAffectEnvironment = spellTypeArgs.CanAffectEnvironment,
            ExplosiveKnockback = spellTypeArgs.ExplosiveKnockback
        };

        return (baseProjectileArgs, aoe);
    }
}
