/*
 * Adds decorations to the server game state and links each one to the buildings that intersect the
 * circle of its radius, so those buildings' stats take nearby decorations into account.
 * AddDecoration stores the model and then registers it with the affected buildings. After a load,
 * every stored decoration is registered again with updates skipped. RemoveDecoration unregisters
 * the decoration from buildings and deletes it. A newly created building instead pulls in the
 * decorations that touch its tile bounds, then sends its appeal and citizen-slot updates once.
 */
using ObteRa.Entities;
using ObteRa.Models.Decorations;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;
using ObteRa.Toolkit;
using Shared.Data.Decorations;
using Shared.Models.Construction;
using Microsoft.Xna.Framework;

namespace ObteRa.ServerControllers;

public static class DecorationsSController
{
    /// <summary>
    /// spawnId is both the model id and the state key; a duplicate id logs a warning and returns
    /// null without touching any building.
    /// </summary>
    public static DecorationInstanceModel? AddDecoration(ConstructionModel construction, DecorationData decoration, Rectangle tileBounds, Guid spawnId)
    {
        DecorationInstanceModel model = new()
        {
            Id = spawnId,
            ConstructionId = construction.Id,
            TileBounds = tileBounds,
            DecorationId = decoration.Id,
            Radius = decoration.Radius,
        };
        if (!ServerGameState.Decorations.TryAdd(spawnId, model))
        {
            DorleZa.Shared.Helpers.ServerWarningHelper.Warning(
                $"{nameof(DecorationsSController)}: " +
                $"Failed to add the decoration {construction.Id} with spawnId {spawnId} to the server game state");
            return null;
        }
        // false here lets the affected buildings send their updates at once.
        UpdateNearbyBuildingStats(decoration, tileBounds, spawnId, false);
        return model;
    }
    
    public static void AfterBuildingsWorldGameStateLoaded()
    {
        foreach (var (spawnId, model) in ServerGameState.Decorations)
        {
            // Decorations whose data id no longer resolves are skipped and stay unregistered.
            if (Shared.Data.DecorationsDataBase.TryGetDecoration(model.DecorationId, out var decoration))
            {
                UpdateNearbyBuildingStats(decoration, model.TileBounds, spawnId, true);
            }
        }
    }

    private static void UpdateNearbyBuildingStats(DecorationData decoration, Rectangle tileBounds, Guid spawnId, bool skipUpdates)
    {
        
        // The search circle is centred on the decoration's tile bounds and uses the radius from
        // its data.
        var center = TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds);
        var buildingsInRadius = BuildingsServerManager.GetBuildingsIntersectingCircleArea(center,  decoration.Radius);
        // This needs to update buildings ignoring the latest state of the decoration list if the server state have been restored
        foreach (var building in buildingsInRadius)
            BuildingsSController.RegisterDecoration(building.InstanceModel, decoration, spawnId, skipUpdates);
    }

    // Skip updates is only true if initially created 
    public static void RemoveDecoration(DecorationInstanceModel decoration, bool skipUpdates)
    {
        // The centre is taken from the model before the entity is removed.
        var center = TileBoundsHelper.GetCenteredPositionFromTileBounds(decoration.TileBounds);
        EntitySController.RemoveEntity(decoration.Id, new Shared.Entity.EntityRemoveInfo() { RemoveType = Shared.Entity.EntityRemoveType.RemoveFromState });
        if (Shared.Data.DecorationsDataBase.TryGetDecoration(decoration.DecorationId, out var decor))
        {
            // With data available, only buildings inside the decoration's radius are unregistered.
            var buildingsInRadius = BuildingsServerManager.GetBuildingsIntersectingCircleArea(center, decor.Radius);
            foreach (var building in buildingsInRadius)
                BuildingsSController.UnregisterDecoration(building.InstanceModel, decoration.Id, skipUpdates);
        }
        else
        {
            // No decoration data do it slower.
            DorleZa.Shared.Helpers.ServerWarningHelper.Warning($"RemoveDecoration: Decoration data {decoration.DecorationId} doesn't exist so we're updating all buildings slow.");
            // Without data the radius is unknown, so every building in the state is asked to
            // unregister this decoration id.
            foreach (var (_, building) in ServerGameState.Buildings)
            {
                BuildingsSController.UnregisterDecoration(building.InstanceModel, decoration.Id, skipUpdates);
            }
        }
        
        // The model leaves the game state only after all buildings have been unregistered.
        ServerGameState.Decorations.Remove(decoration.Id);
    }

    // When New building is created
    public static void NewBuildingCreatedGetDecorations(BuildingSimulationModel building)
    {
        // This will be run before the building starts function so will be fine
        foreach (var decoration in DecorationsServerManager.GetDecorationsIntersectingTileBounds(building.InstanceModel.TileBounds))
        {
            // The "OrMissing" lookup always yields data, so an unknown decoration id still
            // registers.
            var decorationData = Shared.Data.DecorationsDataBase.GetDecorationOrMissing(decoration.DecorationId);
            // Each registration skips updates, and the appeal and citizen-slot updates below are
            // then sent once for the whole batch.
            BuildingsSController.RegisterDecoration(building.InstanceModel, decorationData, decoration.Id, true);
        }
        
        BuildingsSController.UpdateSendBuildingAppeal(building.InstanceModel);
        BuildingsSController.UpdateCitizenSlotsStatsAndSendUpdates(building.InstanceModel);
    }
    
    
}
