/*
 * Builds the arguments for a stationary area-of-effect explosion. CanCast only checks that the
 * spell args are ExplosionSpellArgs, and GetProjectileArgs then casts to that type, so it must run
 * only after CanCast succeeds. GetProjectileArgs marks the spell data as AoE and places the
 * explosion at the cast point plus a relative offset. It returns base args with no velocity,
 * terrain or collision handling, together with a cylinder sized from Radius.
 */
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

public class SharedExplosionSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        // No caster check is made here, because GetProjectileArgs copes with a null caster and
        // falls back to Vector3.Zero for the position.
        if (context.SpellTypeArgs is not ExplosionSpellArgs _)
            return CanCastSpellResult.FailWithWarning;

        return CanCastSpellResult.CanCast;
    }

    public static (ProjectileFactory.BaseProjectileArgs, ProjectileFactory.AreaOfEffectProjectileArgs)
        GetProjectileArgs(
            ProjectileSystem projectileSystem,
            SpellCastingContext context,
            CastSpellArgs castSpellArgs,
            Action<ProjectileHitData, CastSpell> onHit = null)
    {
        var caster = context.CastingEntity;
        var spellArgs = (ExplosionSpellArgs)context.SpellTypeArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
            context.Spell.AttackSpellArgs?.MaxTargets ?? 1);
        spellData.Mask.SetFlag(SpellComponents.Aoe);


        // The position comes from the context if set, else the caster, else the origin, and the
        // RelativeCastPosition offset is added in every case.
        var position = context.Position ?? caster?.Position ?? Vector3.Zero;
        position += spellArgs.RelativeCastPosition;


        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            DamageSourceType.Impact, onHit, null, context.Spell.CanHit);

        // The base is lowered by Radius along Z while the collision height is twice Radius; for
        // example, Radius 30 at z 100 gives a base z of 70 and a height of 60.
        var baseArgs = new ProjectileFactory.BaseProjectileArgs
        {
            Position = position + new Vector3(0, 0, -spellArgs.Radius),
            RelativeEntityPosition = spellArgs.RelativeCastPosition,
            Angle = 0,
            MaxProjectileLifeLength = 0,
            ProjectileDisplayId = context.Spell.ProjectileDisplayId,
            ProjectileSpacVfxId = context.Spell.ProjectileSpacVfxId,
            CastSpell = castSpell,
            AttachProjectileToEntity = false,
            IgnoreTerrain = true,
            CanHaveVelocity = false,
            IgnoreCollisions = true,
            MinimumTimeBetweenDamage = context.Spell.ProjectileBaseArgs.MinimumTimeBetweenHits
        };

        var aoeArgs = new ProjectileFactory.AreaOfEffectProjectileArgs
        {
            CollisionCircleRadius = spellArgs.Radius,
            CollisionHeight = spellArgs.Radius * 2,
            CanAffectEnvironment = true,
            TimeBetweenTicks = 0f,
            ExplosiveKnockback = true
        };

        return (baseArgs, aoeArgs);
    }
}
