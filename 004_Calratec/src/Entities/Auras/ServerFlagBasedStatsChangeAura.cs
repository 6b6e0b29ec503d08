using Shared.Aura.Args;
using Shared.Entity;
using Shared.Models.Player;

namespace ObteRa.Models.Auras;

/// <summary>
/// The flag requirement of a flag-based stats aura, as the client and the server both check it.
/// </summary>
public static class ServerFlagBasedStatsChangeAura
{
    /// <summary>
    /// True when the requirement fails: the character lacks the flag, or a checked flag value is
    /// not the required one. The target itself is not looked at; the character carries the flags.
    /// </summary>
    public static bool CheckRequirement(EntityWrapper target, FlagBasedStatsChangeAuraArgs args, PlayerCharacterModel character)
    {
        if (!character.Flags.TryGetValue(args.FlagId, out var flag))
        {
            return true;
        }

        return (args.CheckFlag1 && flag.Value1 != args.Flag1Requirement)
               || (args.CheckFlag2 && flag.Value2 != args.Flag2Requirement);
    }
}
