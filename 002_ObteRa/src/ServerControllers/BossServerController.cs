using ObteRa.MessageModels.Bosses;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerControllers;

/// <summary>
/// The places where bosses are fought, and the fights under way.
/// </summary>
public static class BossServerController
{
    /// <summary>
    /// The fights of a run do not outlive it: a loaded game has none under way.
    /// </summary>
    public static void AfterWorldGameStateLoaded()
    {
        ServerRunState.BossFights.Clear();
    }

    /// <summary>
    /// Where the boss location shows on the map (as the boss's nest stands); everyone is told.
    /// </summary>
    public static void UpdateBossLocationIconLocation(Guid locationId, Vector2 iconLocation)
    {
        if (!ServerGameState.BossLocations.TryGetValue(locationId, out var location))
        {
            return;
        }

        location.IconLocation = iconLocation;
        BaseServer.Instance.SendHostMessage("boss-spawn-location", new BossLocationMessage { Location = location }, SyncStrategy.SendToAll);
    }
}
