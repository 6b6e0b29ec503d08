using ObteRa.Database;
using ObteRa.EventBus;
using ObteRa.MessageModels.Worlds;
using ObteRa.ServerManagers;

namespace ObteRa.ServerServices;

/// <summary>
/// The terminal's place of interest cheat, from a client that does not host the server.
/// </summary>
public static class WorldServerService
{
    [EventBus("spawn-poi-cheat")]
    public static void OnReceive_SpawnPoiCheat(SpawnPoiCheatMessage msg)
    {
        if (ServerGameState.Config.CheatsEnabled && PoiDataBase.TryGetPoiData(msg.PoiId, out var poiData))
        {
            PoiServerManager.SpawnPoi(poiData, msg.Area, msg.Difficulty, ServerGlobals.Random);
        }
    }
}
