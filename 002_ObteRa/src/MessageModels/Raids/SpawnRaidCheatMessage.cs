/*
 * Cheat request naming raid data by string id and the town it targets.
 */
namespace ObteRa.MessageModels.Raids;

public class SpawnRaidCheatMessage
{
    public string RaidDataId;
    public Guid TargetTownId;
}
