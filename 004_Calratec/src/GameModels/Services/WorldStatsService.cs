/*
 * Forwards world statistics pushed by the server to WorldStatsController, passing only the stats
 * payload.
 */
using Calratec.GameModels.Controllers;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Calratec.GameModels.Services;

public static class WorldStatsService
{
    [EventBus("world-stats-update", isClientListener: true)]
    public static void OnReceive_UpdateWorldStats(UpdateWorldStatsMessage msg) 
    {
        WorldStatsController.SynchUpdateWorldStats(msg.WorldStats);
    }
}
