/*
 * Replaces GameState.CalculatedWorldStats with the server's calculated values, for single updates
 * and for full sync alike.
 */
using Calratec.GameModels.Models;
using ObteRa.ServerServices;
using Shared.Models.Quests;
using System.Collections.Generic;

namespace Calratec.GameModels.Controllers;

public static class WorldStatsController
{
    public static void SynchUpdateWorldStats(Dictionary<string, float> calculatedWorldStats)
    {
        // Clearing first makes sure stats missing from the new set do not linger.
        GameState.CalculatedWorldStats.Clear();

        foreach (var (key, value) in calculatedWorldStats)
        {
            GameState.CalculatedWorldStats[key] = value;
        }
    }
    public static void SynchFullGameState(GetFullGameStateResponse msg)
    {
        SynchUpdateWorldStats(msg.CalculatedWorldStats);
    }
}
