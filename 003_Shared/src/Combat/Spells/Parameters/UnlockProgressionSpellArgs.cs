/*
 * Holds only an optional reward id, null by default.
 */
namespace Shared.Combat.Spells.Parameters;

public class UnlockProgressionSpellArgs
{
    public string? RewardId;
}
