/*
 * Sets up a line-shaped attack projectile and reshapes its collider over time. GetProjectileArgs
 * picks the angle and range, wraps the snapshot spell data in a CastSpell carrying the given
 * update callback, and returns base and line args. UpdateLineCollision takes a live projectile id
 * and rebuilds that projectile's line collider. It uses the length and angle from
 * CalculateLineProperties, so the line grows from zero to its full length over GrowthTime.
 */
using System;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Spells;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Shared.Combat.Spells;

public class SharedLineAttackSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailWithWarning;

        if (context.SpellTypeArgs is not LineAttackSpellArgs)
            return CanCastSpellResult.FailWithWarning;

        return CanCastSpellResult.CanCast;
    }

    public static (ProjectileFactory.BaseProjectileArgs, ProjectileFactory.LineProjectileArgs) GetProjectileArgs(
        ProjectileSystem projectileSystem,
        SpellCastingContext context,
        CastSpellArgs castSpellArgs,
        CastSpell.OnUpdateDelegate onUpdate,
        Action<ProjectileHitData, CastSpell> onHit = null)
    {
        var caster = context.CastingEntity;
        var spellArgs = (LineAttackSpellArgs)context.SpellTypeArgs;
        var attackArgs = context.Spell.AttackSpellArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
            context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // The angle falls back from the cast direction to the caster's facing and then to 0, so a
        // cast with no caster and no direction points at angle 0.
        var angle = context.Direction?.DirectionToAngle() ?? caster?.Direction.DirectionToAngle() ?? 0;

        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            spellArgs.DamageSourceType, onHit, onUpdate, context.Spell.CanHit);

        // Range stays at the spell's base value when the attack args skip entity stats, when there
        // is no caster, or when the caster has no Stats component; otherwise the caster's stats
        // compute it from that base.
        var range = (attackArgs?.SkipEntityStats ?? false) == true ||
                    (caster == null || caster.MaskRef.HasFlags(Component.Stats) == false)
            ? spellArgs.Range
            : caster.Stats.GetCalculatedWeaponAttackRange(spellArgs.Range);

        var args = new ProjectileFactory.BaseProjectileArgs
        {
            Position = context.Position ?? caster?.Position ?? Vector3.Zero,
            RelativeEntityPosition = spellArgs.RelativeCastPosition,
            Angle = angle,
            MaxProjectileLifeLength = context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits
        };

        var lineArgs = new ProjectileFactory.LineProjectileArgs
        {
            CollisionHeight = 20.0f,
            Range = range,
            Width = spellArgs.Width,
            Offset = spellArgs.Offset,
        };

        return (args, lineArgs);
    }

    public static void UpdateLineCollision(float dt, CastSpell spell, int projectileId)
    {
        var spellArgs = (LineAttackSpellArgs)spell.Context.SpellTypeArgs;
        // The collider is read by projectile id from the system's collision store and reshaped in
        // place, so the id must belong to a projectile with a collision entry.
        var collider = spell.System.Collision[projectileId].Shape;

        var (length, angle) = CalculateLineProperties(spell, spellArgs, projectileId);

        ProjectileFactory.SharedProjectileFactory.SetLineProjectileCollision(
            collider,
            spellArgs.Offset,
            length,
            spellArgs.Width,
            angle
        );
    }

    public static (float length, float angle) CalculateLineProperties(CastSpell spell, LineAttackSpellArgs args,
        int projectileId)
    {
        var timeLived = spell.System.General[projectileId].TimeLived;

        var length = args.EndLength - args.StartLength;
        // Length grows linearly from zero to EndLength minus StartLength over GrowthTime and then
        // holds. For example, with Start 10, End 50 and GrowthTime 0.5, the length is 20 at 0.25 s
        // and 40 from 0.5 s on.
        length *= Math.Clamp(timeLived / args.GrowthTime, 0, 1);

        // As in the projectile setup, the angle falls back from the cast direction to the
        // caster's facing, then to 0.
        var angle = spell.Context.Direction?.DirectionToAngle() ??
                    spell.Context.CastingEntity?.Direction.DirectionToAngle() ?? 0;

        return (length, angle);
    }
}
