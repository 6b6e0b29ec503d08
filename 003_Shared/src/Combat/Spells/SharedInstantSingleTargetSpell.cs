/*
 * Applies an instant hit to one target entity without a projectile. CanCast requires a caster,
 * InstantSingleTargetSpellArgs and a target id, and Cast depends on those: it looks the target up
 * through the caster's entity system and calls Hit immediately on a new CastSpell.
 */
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;

namespace Shared.Combat.Spells;

public class SharedInstantSingleTargetSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailWithWarning;

        if (context.SpellTypeArgs is not InstantSingleTargetSpellArgs _)
            return CanCastSpellResult.FailWithWarning;

        if (context.Target is null)
            return CanCastSpellResult.FailSilent;

        return CanCastSpellResult.CanCast;
    }

    public static void Cast(ProjectileSystem projectileSystem, SpellCastingContext context,
        CastSpellArgs castSpellArgs, bool doDamage,
        Action<ProjectileHitData, CastSpell> onHit = null)
    {
        var caster = context.CastingEntity;
        var spellArgs = (InstantSingleTargetSpellArgs)context.SpellTypeArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
            context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // If the target id no longer resolves to an entity, the cast simply returns with no hit.
        var entity = caster.System.GetEntityById(context.Target);

        if (entity == null)
            return;

        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            DamageSourceType.Impact, onHit, null, context.Spell.CanHit)
        {
            OwnedByOtherPeer = doDamage == false
        };

        // The final argument is the raw vector from caster to target, for example (3,4,0) for a
        // caster at the origin and a target at (3,4,0).
        castSpell.Hit(entity,
            entity.Position, Vector3.Zero,
            entity.Position - caster.Position);
    }
}
