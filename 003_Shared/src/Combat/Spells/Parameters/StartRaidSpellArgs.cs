/*
 * Holds a required raid id and an optional reward id.
 */
namespace Shared.Combat.Spells.Parameters;

public class StartRaidSpellArgs
{
    public required string RaidId;
    public string? RequiredRewardId;
}
