/*
 * Applies a hook as an instant hit on one target entity, with no projectile. CanCast requires a
 * caster, HookSpellArgs and a target id, and Cast relies on all three: it resolves the target
 * through the caster's entity system and calls Hit on a new CastSpell at once.
 */
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;

namespace Shared.Combat.Spells;

public class SharedHookSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailWithWarning;

        if (context.SpellTypeArgs is not HookSpellArgs _)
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
        var spellArgs = (HookSpellArgs)context.SpellTypeArgs;

        var spellData = SharedSpellHelper.CreateSpellData(castSpellArgs.SnapShotData,
            context.Spell.AttackSpellArgs?.MaxTargets ?? 1);

        // A target id that no longer resolves ends the cast with no effect and no result reported
        // to the caller.
        var entity = caster.System.GetEntityById(context.Target);

        if (entity == null)
            return;

        var castSpell = new CastSpell(projectileSystem, caster, context, spellData, castSpellArgs,
            DamageSourceType.Impact, onHit, null, context.Spell.CanHit)
        {
            OwnedByOtherPeer = doDamage == false
        };

        // The last argument is the unnormalised vector from caster to target; for example, a
        // caster at (0,0,0) and a target at (3,4,0) give (3,4,0), of length 5.
        castSpell.Hit(entity,
            entity.Position, Vector3.Zero,
            entity.Position - caster.Position);
    }
}
