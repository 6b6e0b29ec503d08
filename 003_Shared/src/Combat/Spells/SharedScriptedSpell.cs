/*
 * Holds cast checks for scripted spells. The general CanCast needs a caster, ScriptedSpellArgs and
 * a target. The named per-spell checks instead read the player character model, and they answer
 * FailSilent or CanCast without any warning.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Player;

namespace Shared.Combat.Spells;

public class SharedScriptedSpell
{
    public static CanCastSpellResult CanCast(SpellCastingContext context)
    {
        if (context.CastingEntity is not { })
            return CanCastSpellResult.FailWithWarning;

        if (context.SpellTypeArgs is not ScriptedSpellArgs)
            return CanCastSpellResult.FailWithWarning;

        if (context.Target is null)
            return CanCastSpellResult.FailSilent;

        return CanCastSpellResult.CanCast;
    }

    public static void Cast(ProjectileSystem projectileSystem, SpellCastingContext context,
        CastSpellArgs castSpellArgs,
        bool doDamage,
        Action<ProjectileHitData, CastSpell> onHit = null)
    {
    }

    public static CanCastSpellResult CanCast_BagSpaceIncreaseLvl1(PlayerCharacterModel playerCharacter)
    {
        // The flag value defaults to 0, so a player without the flag can cast. Values of 6 or more
        // fail silently; for example, 5 passes and 6 does not.
        var has = PlayerFlagsHelper.GetFlagValue1(playerCharacter, "bag_space_increase_lvl1", 0f);
        if (has >= 6) return CanCastSpellResult.FailSilent;
        return CanCastSpellResult.CanCast;
    }

    public static CanCastSpellResult CanCast_ResetFavours(PlayerCharacterModel playerCharacter)
    {
        // A character with an empty favours collection gets a silent failure.
        if (playerCharacter.Skills.Favours.Count == 0)
            return CanCastSpellResult.FailSilent;
        return CanCastSpellResult.CanCast;
    }

    public static CanCastSpellResult CanCast_TeleportHome(PlayerCharacterModel playerCharacter)
    {
        // Teleporting home has no character-based condition, so this check returns CanCast for
        // every character.
        return CanCastSpellResult.CanCast;
    }
}
