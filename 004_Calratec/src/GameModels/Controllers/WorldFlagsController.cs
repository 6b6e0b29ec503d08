using ObteRa.MessageModels;
using ObteRa.ServerServices;
using Calratec.GameModels.Models.Quests.Scrapped;
using ObteRa.Models.Quests;
using ObteRa.MessageModels.Quests;
using ObteRa.Models.Quests.Scrapped;
using DorleZa.Shared.Helpers;
using ObteRa.GameServerLogic.Challenges;
using ObteRa.Models.Challenges;
using ObteRa.Models.Knowledges;
using ObteRa.Models.Recipes;
using ObteRa.Models.Recipes.Instances;
using Calratec.GameModels.Models.Recipes;
using Calratec.GameModels.Models.Recipes.Instances;
using Calratec.GameModels.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Achievements;

namespace Calratec.GameModels.Controllers;

/// <summary>
/// Mirrors named world flags; only single flag changes are broadcast on the client event bus.
/// </summary>
public static class WorldFlagsController
{
    public static void SynchWorldFlagChanged(WorldFlagChangedMessage msg)
    {
        GameState.WorldFlags[msg.WorldFlagName] = msg.WorldFlagValue;

        // Sent after the store so handlers read the new value from GameState.
        Globals.Game.ClientEventBusManager.SendEvent("world-flag-updated", new WorldFlagUpdatedArgs(msg.WorldFlagName, msg.WorldFlagValue));
    }
    
    /// <summary>
    /// Clears first so flags absent from the full state are dropped; raises no event.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        GameState.WorldFlags.Clear();
        foreach (var (id, value) in msg.WorldFlags)
        {
            GameState.WorldFlags[id] = value;
        }
    }
}

public class WorldFlagUpdatedArgs
{
    public readonly string WorldFlagId;
    public readonly Shared.Models.WorldFlag Value;
    public WorldFlagUpdatedArgs(string worldFlagId, Shared.Models.WorldFlag value)
    {
        WorldFlagId = worldFlagId;
        Value = value;
    }
}
