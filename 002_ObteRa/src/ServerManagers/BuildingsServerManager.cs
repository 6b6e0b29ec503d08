using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using Shared.Entity;
using Shared.Models.Construction;
using ObteRa.Toolkit;

namespace ObteRa.ServerManagers;

public static class BuildingsServerManager
{
    /// <summary>
    /// The buildings whose whole footprint (in world units) meets the circle.
    /// </summary>
    public static IEnumerable<BuildingSimulationModel> GetBuildingsIntersectingCircleArea(Vector2 circlePos, float radius)
    {
        foreach (var building in ServerGameState.Buildings.Values)
        {
            Rectangle tileBounds = building.InstanceModel.TileBounds;
            if (CandideMathHelper.RectangleIntersectsCircle(TileBoundsHelper.GetCenteredPositionFromTileBounds(tileBounds),
                    tileBounds.Width * FarmGame.WORLD_TILE_SIZE, tileBounds.Height * FarmGame.WORLD_TILE_SIZE, circlePos, radius))
            {
                yield return building;
            }
        }
    }

    /// <summary>
    /// Adds the amount of the resource to the building's resource storage, whole or not at all,
    /// and tells the players.
    /// </summary>
    public static bool TryAddResourceAggregateIntoStorage(string resourceId, int amount, BuildingSimulationModel building)
    {
        return TryAdjustStorage(building, new ConstructionMaterialsAggregate { MaterialAmounts = new() { [resourceId] = amount } });
    }

    /// <summary>
    /// The resource entity goes into the building's resource storage: its materials are added,
    /// whole or not at all, and the entity is removed as stored.
    /// </summary>
    public static bool TryDepositResourceEntityIntoStorage(ServerEntityModel entity, Guid buildingId)
    {
        if (!ServerGameState.TryGetBuilding(buildingId, out var building) || entity.EntityWrapper?.ConstructionMaterials is not { } materials
            || !TryAdjustStorage(building, materials))
        {
            return false;
        }

        EntityServerManager.RemoveEntity(entity.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Stored });
        return true;
    }

    private static bool TryAdjustStorage(BuildingSimulationModel building, ConstructionMaterialsAggregate materials)
    {
        if (building.InstanceModel.ResourceStorageId is not { } storageId || !ServerGameState.TryGetInternalResourceStorage(storageId, out var storage)
            || InternalResourceStorageSController.AdjustStorageWithResourceAggregate(storage, materials) is not { } update)
        {
            return false;
        }

        InternalResourceStorageServerService.Send_StorageChanged(update);
        return true;
    }
}
