using ObteRa.Models;
using ObteRa.Models.Buildings;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

/// <summary>
/// Goods a building asks for along its input connections that carry requesting routes, taken from
/// the buildings at their other end.
/// </summary>
public static class LogisticsServerManager_Requesting
{
    /// <summary>
    /// Takes the amounts from the output (else storage) inventories and resource storages of the
    /// buildings whose connections lead into the building, keeping reserveUnitAmount times each
    /// amount in them, into the inventory and the storage. With allOrNothing nothing moves unless all
    /// of it can. Unsafe: the inventory and the storage are taken as given (null holds nothing).
    /// </summary>
    public static bool Unsafe_TryRequestIngredients(SharedInventoryModel? inventory, InternalResourceStorageModel? storage,
        Guid buildingId, List<Guid> inputConnectionIds, ItemAmount[] items, ResourceAmount[] resources, int reserveUnitAmount, bool allOrNothing)
    {
        var (inventories, storages) = Sources(buildingId, inputConnectionIds);
        return LogisticsServerManager_Repeating.Move(inventories, storages,
            inventory != null ? [inventory] : [], storage != null ? [storage] : [],
            items, resources, reserveUnitAmount, !allOrNothing);
    }

    /// <summary>
    /// What the building can draw on along its requesting connections, with what its own storage
    /// inventory and resource storage hold when asked: the amount of each item and resource.
    /// </summary>
    public static (Dictionary<string, int> Items, Dictionary<string, int> Resources) GetAvailableStuff(BuildingInstanceModel building, bool ownItems, bool ownResources)
    {
        var (inventories, storages) = Sources(building.Id, building.InputConnectionIds);
        if (ownItems && building.StorageInventoryId is { } inventoryId && ServerGameState.Inventories.TryGetValue(inventoryId, out var inventory))
        {
            inventories.Add(inventory);
        }

        if (ownResources && building.ResourceStorageId is { } storageId && ServerGameState.InternalResourceStorages.TryGetValue(storageId, out var storage))
        {
            storages.Add(storage);
        }

        return (Sum(inventories.SelectMany(held => held.ToItemAmountsDictionary())), Sum(storages.SelectMany(held => held.ResourceAmounts)));
    }

    /// <summary>
    /// The output (else storage) inventories and resource storages of the buildings whose
    /// requesting connections lead into the building.
    /// </summary>
    private static (List<SharedInventoryModel>, List<InternalResourceStorageModel>) Sources(Guid buildingId, List<Guid> inputConnectionIds)
    {
        var buildings = LogisticsServerManager_Repeating.ConnectedBuildings(inputConnectionIds.Where(id =>
            ServerGameState.LogisticsConnections.TryGetValue(id, out var connection) && connection.DestinationBuildingId == buildingId).ToList(),
            connection => connection.SourceBuildingId);
        return (LogisticsServerManager_Repeating.Inventories(buildings, config => config.AcceptsRequestingItems, building => building.OutputInventoryId ?? building.StorageInventoryId),
            LogisticsServerManager_Repeating.Storages(buildings, config => config.AcceptsRequestingResources, building => building.OutputResourceStorageId ?? building.ResourceStorageId));
    }

    private static Dictionary<string, int> Sum(IEnumerable<KeyValuePair<string, int>> amounts)
    {
        return amounts.GroupBy(amount => amount.Key).ToDictionary(group => group.Key, group => group.Sum(amount => amount.Value));
    }
}
