/*
 * Holds static context for the building currently being updated and reports an error when that
 * building is missing. LogUpdatingWorldError builds one text report from the world id in
 * DebugCurrentlyUpdatingWorldId. The report covers the server-side world and its building, the
 * exterior world entry and its tree leaf, and then every world and building in GameState. It is
 * sent through AnalyticsManager.TrackError, so it only reflects whatever the fields held at the
 * time of the call.
 */
using Calratec.GameModels.Models.Constructions;
using Calratec.World;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using System.Runtime.CompilerServices;

namespace Calratec.GameModels;
public static class TempState
{
    public static Building? CurrentlyUpdatingBuilding = null;
    public static Vector3 CurrentlyUpdatingBuildingOffset;
    public static Guid? DebugCurrentlyUpdatingWorldId;

    public static void LogUpdatingWorldError(string name)
    {
        // The message starts with the caller's name, the world id, the current map name (empty
        // when there is no current world) and the stack trace of this call.
        var errorString = $"{name} failed because updating building was null. WorldId: {DebugCurrentlyUpdatingWorldId}. '{GameState.CurrentWorld?.MapName}' {Environment.StackTrace}";

        // Without a world id nothing can be looked up, so only a note is added and the world and
        // building lists are skipped.
        if (DebugCurrentlyUpdatingWorldId == null)
            errorString += "\nTempState.Debug_CurrentlyUpdatingWorldId was null.";
        else
        {
            if (ObteRa.ServerGameState.Worlds.TryGetValue((Guid)DebugCurrentlyUpdatingWorldId, out var world))
            {
                errorString += $"\nWorld: {world.Name}, MapId: {world.MapName}, Building id: {world.BuildingId}";

                // The building lookup runs only when the world names a building id; otherwise the
                // building data id line is left out.
                if (world.BuildingId != null && ObteRa.ServerGameState.Buildings.TryGetValue((Guid)world.BuildingId, out var building))
                    errorString += $"\nBuilding data id: {building.InstanceModel.BuildingDataId}";
            }
            else
                errorString += $"\nWorld was not in game state.";

            if (ExteriorWorldHandler.ExteriorWorlds.TryGetValue((Guid)DebugCurrentlyUpdatingWorldId, out var exteriorWorld))
            {
                errorString += $"\nExteriorWorldData Id {exteriorWorld.WorldId}, Loaded: {exteriorWorld.Loaded}, Leaf id: {exteriorWorld.TreeLeaf}";
                // Looks the leaf up again in the tree, so any mismatch between the two world ids
                // shows in the report.
                errorString += $"\nExteriorWorldTree leaf Id {ExteriorWorldHandler.ExteriorWorldsTree.GetItem(exteriorWorld.TreeLeaf)?.WorldId}";
            }


            // Lists each client world and building on its own line, so the failing id can be
            // checked against them.
            errorString += $"\nWorlds:";
            foreach (var gameWorld in GameState.Worlds.Values)
                errorString += $"\n{gameWorld.Id} - {gameWorld.Type} - {gameWorld.BuildingId} - {gameWorld.Name} - {gameWorld.MapName}";

            errorString += $"\n\nBuildings:";
            foreach (var building in GameState.Buildings.Values)
            {
                var model = building.Model;
                errorString += $"\n{model.Id} - {model.BuildingDataId} - {model.BuildingTypeId} - {model.ExteriorWorldId} - {model.InteriorWorldId} - {model.BiomeCategory} - {model.TownId} - {model.ExteriorMapName} - {model.TileBounds}";
            }
        }
        AnalyticsManager.TrackError(errorString);
    }
}
