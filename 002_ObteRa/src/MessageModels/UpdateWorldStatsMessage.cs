/*
 * Maps each world stat's string id to its float value; RewardsServerService sends it to every
 * player.
 */
namespace ObteRa.MessageModels;

public class UpdateWorldStatsMessage
{
    public Dictionary<string, float> WorldStats = new();
}
