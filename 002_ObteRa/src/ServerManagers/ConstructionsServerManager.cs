using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Models.Construction;

namespace ObteRa.ServerManagers;

public static class ConstructionsServerManager
{
    /// <summary>
    /// Pays an upgrade's cost, all of it or nothing, from the material storages of the town of the
    /// building that does the work; the storages' changes are told.
    /// </summary>
    public static bool TrySpendConstructionUpgrade(ConstructionModel construction, Guid resourceSourceId)
    {
        if (!ServerGameState.TryGetBuilding(resourceSourceId, out var source) || source.InstanceModel.TownId is not { } townId)
        {
            return false;
        }

        var (canSpend, costPerStorage) = InternalResourceStorageSController.CanSpendConstructionUpgradeCostForTown(construction, townId);
        if (!canSpend)
        {
            return false;
        }

        foreach (var (buildingId, costs) in costPerStorage)
        {
            if (costs.Count > 0 && ServerGameState.TryGetBuilding(buildingId, out var storageBuilding)
                && storageBuilding.InstanceModel.ResourceStorageId is { } storageId && ServerGameState.TryGetInternalResourceStorage(storageId, out var storage)
                && InternalResourceStorageSController.DepleteResources(storage, costs.ToArray(), null) is { } update)
            {
                InternalResourceStorageServerService.Send_StorageChanged(update);
            }
        }

        return true;
    }
}
