/*
 * Cheat request that carries only the id of the town it targets.
 */
namespace ObteRa.MessageModels.Raids;

public class BeatRaidCheatMessage
{
    public Guid TargetTownId;
}
