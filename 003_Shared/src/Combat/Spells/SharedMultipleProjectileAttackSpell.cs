/*
 * Produces the argument sets for a volley of single projectiles from one cast. CanCast requires a
 * caster and MultipleProjectileSpellArgs. CreateProjectiles then fills a caller-supplied list with
 * one entry per projectile, taking angles or start positions from the first layout source set in
 * the args. AddProjectileToList turns each chosen angle and position into base and
 * single-projectile args that all share one CastSpell.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Shared.Combat.Spells;

public class SharedMultipleProjectileAttackSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        // A missing caster fails silently here, where most other spell types warn.
        // CreateProjectiles still reads the caster's position whenever the context gives none.
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailSilent;

        if (context.SpellTypeArgs is not MultipleProjectileSpellArgs _)
            return CanCastSpellResult.FailWithWarning;

        return CanCastSpellResult.CanCast;
    }

    public static void CreateProjectiles(
        ProjectileSystem projectileSystem,
        SpellCastingContext context,
        CastSpellArgs castSpellArgs,
        List<(ProjectileFactory.BaseProjectileArgs, ProjectileFactory.SingleProjectileArgs)> outList,
        Action<ProjectileHitData, CastSpell> onHit = null)
    {
        var caster = context.CastingEntity;
        var spellArgs = (MultipleProjectileSpellArgs)context.SpellTypeArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
            context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // Every projectile in the volley shares this one CastSpell.
        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            DamageSourceType.Impact, onHit, null, context.Spell.CanHit);

        // The list is cleared so callers can reuse one list across casts; if every layout source
        // below is null, the list is left empty.
        outList.Clear();
        float baseAngle = 0.0f;

        // Directions stay absolute unless the args ask for caster-relative angles and the context
        // actually carries a direction.
        if (spellArgs.DirectionsAreRelativeToCasterDirection && context.Direction.HasValue)
        {
            baseAngle = context.Direction.Value.DirectionToAngle();
        }

        var position = context.Position ?? context.CastingEntity.Position;

        // Only the first non-null source is used, checked in this order. For example, AnglesDeg of
        // [-15, 0, 15] with a cast direction of 1.0 rad gives angles of about 0.738, 1.0 and
        // 1.262.
        if (spellArgs.Directions != null)
            foreach (var dir in spellArgs.Directions)
            {
                float angle = dir.ToAngle() + baseAngle;
                AddProjectileToList(outList, context, spellArgs, angle, position, castSpell);
            }
        else if (spellArgs.AnglesDeg != null)
            foreach (var deg in spellArgs.AnglesDeg)
            {
                float angle = MathHelper.ToRadians(deg) + baseAngle;
                AddProjectileToList(outList, context, spellArgs, angle, position, castSpell);
            }
        else if (spellArgs.OffsetsAnglesDeg != null)
            foreach (var pair in spellArgs.OffsetsAnglesDeg)
            {
                float dist = pair.Item1;
                float angle = MathHelper.ToRadians(pair.Item2) + baseAngle;
                // Each pair is (distance, degrees), and the projectile starts that distance from
                // the cast point along its own flight angle; for example, (10, 90) with a base
                // angle of 0 starts 10 units out along π/2.
                AddProjectileToList(outList, context, spellArgs, angle, position + angle.AngleToVector3() * dist,
                    castSpell);
            }
        else if (spellArgs.RelativePositionOffsets != null)
            foreach (var offset in spellArgs.RelativePositionOffsets)
            {
                // These offsets are not rotated by the base angle, and every projectile flies at
                // the base angle itself.
                AddProjectileToList(outList, context, spellArgs, baseAngle, position + offset.ToVector3Xy(), castSpell);
            }
    }


    /// <summary>
    /// Adds one projectile's args, built from the shared spell settings, to the list. The lifetime
    /// uses the override when set, and the collision radius and height default to 4 and 20.
    /// </summary>
    private static void AddProjectileToList(List<(ProjectileFactory.BaseProjectileArgs, ProjectileFactory.SingleProjectileArgs)> outList,
        SpellCastingContext context, MultipleProjectileSpellArgs args, float angle, Vector3 position,
        CastSpell castSpell)
    {
        var baseArgs = new ProjectileFactory.BaseProjectileArgs
        {
            Position = position,
            RelativeEntityPosition = args.RelativeCastPosition,
            Angle = angle,
            MaxProjectileLifeLength =
                args.OverrideSpellDuration ?? context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            Velocity = args.ProjectileVelocity,
            CanHaveVelocity = true,
            IsRelativeToEntityForward = args.IsRelativeToCasterForward,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits
        };

        var singleProjectileArgs = new ProjectileFactory.SingleProjectileArgs
        {
            CollisionCircleRadius = args.ProjectileCollisionCircleRadius ?? 4f,
            CollisionHeight = args.ProjectileCollisionHeight ?? 20f,
            ParticleEmitterId = args.ParticleTrailEmitterId,
            UseParticleTrail = args.UseParticleTrail
        };

        outList.Add((baseArgs, singleProjectileArgs));
    }
}
