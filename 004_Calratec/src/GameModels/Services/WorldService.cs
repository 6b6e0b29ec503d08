/*
 * Keeps the client's world state in line with the server: owner lookups, map changes and world
 * removal. It also sends a message asking the server to spawn a point of interest with a given id
 * and difficulty inside an area.
 */
using System;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using DorleZa.Shared.Models;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.Worlds;

namespace Calratec.GameModels.Services;

public static class WorldService 
{
    public static void UpdateWorldOwner(Guid worldId)
    {
        // Uses a timeout of 1 and passes no error callback. If the world has left GameState before
        // the reply arrives, the owner is dropped.
        NetworkManager.Get<GetWorldOwnerResponse>("get-world-owner", new GetWorldOwnerRequest() { WorldId = worldId }, response =>
        {
            if (GameState.Worlds.TryGetValue(worldId, out var world))
            {
                world.OwnerPlayerId = response.OwnerPlayerId;
            }
        }, 1);
    }

    [EventBus("change-world-map", isClientListener: true)]
    public static void OnReceive_ChangeWorldMap(ChangeWorldMapMessage msg)
    {
        // Ignores map changes for worlds that are not in GameState.Worlds.
        if (!GameState.Worlds.TryGetValue(msg.WorldId, out var world))
            return;

        WorldManager.ChangeWorldMap(world, msg.NewMapName);
    }

    [EventBus("remove-world", isClientListener: true)]
    public static void OnReceive_RemoveWorld(RemoveWorldMessage msg)
    {
        WorldManager.RemoveWorld(msg.WorldId);
    }

    public static void SpawnPoiCheat(RectangleF area, string poiId, int difficulty)
    {
        NetworkManager.SendMessage("spawn-poi-cheat", new SpawnPoiCheatMessage
        {
            Area = area,
            PoiId = poiId,
            Difficulty = difficulty
        });
    }
}
