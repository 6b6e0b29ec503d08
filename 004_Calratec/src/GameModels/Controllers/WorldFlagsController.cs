/*
 * Stores world flag values in GameState.WorldFlags by name. A single change also publishes
 * "world-flag-updated" on the client event bus, but a full sync replaces the set without any
 * event.
 */
using ObteRa.MessageModels;
using ObteRa.ServerServices;
using ObteRa.MessageModels.Quests;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Models;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity;
using Shared.Models;

namespace Calratec.GameModels.Controllers;

public static class WorldFlagsController
{
    public static void SynchWorldFlagChanged(WorldFlagChangedMessage msg)
    {
        // The indexer adds a new flag or overwrites an existing one.
        GameState.WorldFlags[msg.WorldFlagName] = msg.WorldFlagValue;

        Globals.Game.ClientEventBusManager.SendEvent("world-flag-updated", new WorldFlagUpdatedArgs(msg.WorldFlagName, msg.WorldFlagValue));
    }
    
    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        // Clearing first drops any flag that is missing from the message.
        GameState.WorldFlags.Clear();
        foreach (var (id, value) in msg.WorldFlags)
        {
            GameState.WorldFlags[id] = value;
        }
    }
}

/// <summary>
/// The payload of the "world-flag-updated" event.
/// </summary>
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
