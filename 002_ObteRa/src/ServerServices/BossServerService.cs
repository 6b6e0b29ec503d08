using ObteRa.EventBus;
using ObteRa.MessageModels.Bosses;
using ObteRa.ServerManagers;

namespace ObteRa.ServerServices;

/// <summary>
/// The terminal's boss cheat.
/// </summary>
public static class BossServerService
{
    /// <summary>
    /// With cheats on, the boss is spawned where the player stands, in its world, and its fight
    /// starts (with no boss location).
    /// </summary>
    [EventBus("boss-spawn-cheat")]
    public static void OnReceive_BossSpawnCheat(BossSpawnCheatMessage msg)
    {
        if (ServerGameState.Config.CheatsEnabled && ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            BossServerManager.SpawnBoss(msg.BossId, null, msg.Position, player.Character.WorldId);
        }
    }
}
