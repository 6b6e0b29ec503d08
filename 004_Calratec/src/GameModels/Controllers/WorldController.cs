/*
 * Keeps GameState.Worlds keyed by world id. Exterior worlds are also handed to
 * ExteriorWorldHandler together with their building.
 */
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using ObteRa.Models.Worlds;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Calratec.GameModels.Models.Citizens;
using Calratec.World;

namespace Calratec.GameModels.Controllers;

public static class WorldController
{
    public static void AddWorld(WorldModel model)
    {
        // A duplicate id leaves the existing world in place and skips the exterior registration.
        if(!GameState.Worlds.TryAdd(model.Id, model)) return;

        if (model.Type == WorldModel.WorldType.Exterior)
        {
            // If the building is not known yet, the world stays in Worlds but is never registered
            // as an exterior, so buildings must be synced before worlds.
            if (!GameState.TryGetBuilding(model.BuildingId, out var building)) return;
            ExteriorWorldHandler.AddExteriorWorld(model, building);
        }
    }

    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.Worlds.Clear();
        GameState.OutsideWorldId = model.OutsideWorldId;
        foreach (var world in model.Worlds.Values)
        {
            AddWorld(world);
        }
        // The world mode is reset only after all worlds are loaded.
        WorldHandler.Mode = WorldHandler.WorldMode.None;
    }

    public static void ChangeWorldMap(WorldModel world, string newMapName)
    {
        world.MapName = newMapName;
    }

    public static void RemoveWorld(Guid worldId)
    {
        // Only the dictionary entry goes; ExteriorWorldHandler is not told.
        GameState.Worlds.Remove(worldId);
    }
}
