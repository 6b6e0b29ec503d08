/*
 * Builds a single moving grapple-hook projectile. CanCast requires a caster and
 * LineGrappleHookSpellArgs, and GetProjectileArgs depends on both because it dereferences the
 * caster whenever the context lacks a direction or a position. The spell args can override the
 * angle, lifetime, speed, collision size and particle trail of the resulting projectile.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Shared.Combat.Spells;

public class SharedLineGrappleHookSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailWithWarning;

        if (context.SpellTypeArgs is not LineGrappleHookSpellArgs _)
            return CanCastSpellResult.FailWithWarning;

        return CanCastSpellResult.CanCast;
    }

    public static (ProjectileFactory.BaseProjectileArgs, ProjectileFactory.SingleProjectileArgs) GetProjectileArgs(
        ProjectileSystem projectileSystem,
        SpellCastingContext context, CastSpellArgs castSpellArgs, Action<ProjectileHitData, CastSpell> onHit = null)
    {
        var caster = context.CastingEntity;
        var spellArgs = (LineGrappleHookSpellArgs)context.SpellTypeArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
            context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // An AngleDeg in the args replaces every direction source with an absolute angle; for
        // example, 90 becomes π/2 radians. Without it, the cast direction is used and then the
        // caster's facing.
        var angle = spellArgs.AngleDeg.HasValue == false
            ? context.Direction?.DirectionToAngle() ?? caster.Direction.DirectionToAngle()
            : MathHelper.ToRadians(spellArgs.AngleDeg.Value);

        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            DamageSourceType.Impact, onHit, null, context.Spell.CanHit);

        // With no context position, the caster's position is used, which requires the non-null
        // caster that CanCast guarantees.
        var position = context.Position ?? caster.Position;

        // The lifetime uses OverrideSpellDuration when set and otherwise the spell's own duration;
        // the projectile moves at the args' Speed.
        var baseArgs = new ProjectileFactory.BaseProjectileArgs
        {
            Position = position,
            RelativeEntityPosition = spellArgs.RelativeCastPosition,
            Angle = angle,
            MaxProjectileLifeLength =
                spellArgs.OverrideSpellDuration ?? context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            Velocity = spellArgs.Speed,
            CanHaveVelocity = true,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits
        };

        // The collision radius and height default to 4 and 20 when the args leave them null.
        var singleProjectileArgs = new ProjectileFactory.SingleProjectileArgs
        {
            CollisionCircleRadius = spellArgs.ProjectileCollisionCircleRadius ?? 4f,
            CollisionHeight = spellArgs.ProjectileCollisionHeight ?? 20f,
            ParticleEmitterId = spellArgs.ParticleTrailEmitterId,
            UseParticleTrail = spellArgs.UseParticleTrail
        };

        return (baseArgs, singleProjectileArgs);
    }
}
