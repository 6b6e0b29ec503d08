using ObteRa.Models;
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
        var buildings = LogisticsServerManager_Repeating.ConnectedBuildings(inputConnectionIds.Where(id =>
            ServerGameState.LogisticsConnections.TryGetValue(id, out var connection) && connection.DestinationBuildingId == buildingId).ToList(),
            connection => connection.SourceBuildingId);
        return LogisticsServerManager_Repeating.Move(
            LogisticsServerManager_Repeating.Inventories(buildings, config => config.AcceptsRequestingItems, building => building.OutputInventoryId ?? building.StorageInventoryId),
            LogisticsServerManager_Repeating.Storages(buildings, config => config.AcceptsRequestingResources, building => building.OutputResourceStorageId ?? building.ResourceStorageId),
            inventory != null ? [inventory] : [], storage != null ? [storage] : [],
            items, resources, reserveUnitAmount, !allOrNothing);
    }
}
