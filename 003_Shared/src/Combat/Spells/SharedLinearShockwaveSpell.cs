/*
 * Builds a moving knockback projectile for a linear shockwave. CanCast checks only for a caster
 * and LinearShockwaveSpellArgs. GetProjectileArgs adds the Knockback flag to the snapshot spell
 * data and wraps it in a CastSpell with optional hit and update callbacks. It then returns base
 * args moving at a fixed speed, along with a fixed collision cylinder.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models.Spells;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Shared.Combat.Spells;

public class SharedLinearShockwaveSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailWithWarning;

        if (context.SpellTypeArgs is not LinearShockwaveSpellArgs)
            return CanCastSpellResult.FailWithWarning;

        return CanCastSpellResult.CanCast;
    }

    public static (ProjectileFactory.BaseProjectileArgs, ProjectileFactory.SingleProjectileArgs) GetProjectileArgs(
        ProjectileSystem projectileSystem,
        SpellCastingContext context, CastSpellArgs castSpellArgs, Action<ProjectileHitData, CastSpell> onHit = null,
        CastSpell.OnUpdateDelegate onUpdate = null)
    {
        var caster = context.CastingEntity;
        var attackArgs = context.Spell.AttackSpellArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData, attackArgs?.MaxTargets ?? 1);
        // No LinearShockwaveSpellArgs fields are read; the speed of 240, radius of 8 and height of
        // 20 are all fixed in this method.
        spellData.Mask.SetFlag(SpellComponents.Knockback);


        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            DamageSourceType.Impact, onHit, onUpdate, context.Spell.CanHit);

        // The angle falls straight back to 0 when the context has no direction, without using the
        // caster's facing. The position falls back to the caster, which CanCast requires to be
        // present.
        var args = new ProjectileFactory.BaseProjectileArgs
        {
            MaxProjectileLifeLength = context.Spell.SpellDuration,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = context.Spell.ProjectileBaseArgs.AttachProjectileToEntity,
            IgnoreTerrain = context.Spell.ProjectileBaseArgs.IgnoreTerrain,
            CanHaveVelocity = true,
            Velocity = 240,
            Angle = context.Direction?.DirectionToAngle() ?? 0,
            Position = context.Position ?? context.CastingEntity.Position,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits
        };

        var singleProjectileArgs = new ProjectileFactory.SingleProjectileArgs
        {
            CollisionCircleRadius = 8f,
            CollisionHeight = 20.0f
        };

        return (args, singleProjectileArgs);
    }
}
