using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Models;
using ObteRa.Models.Buildings;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Inventory.DeltaModels;
using Shared.Models.Buildings;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

/// <summary>
/// Goods pushed out along a building's output connections that carry repeating routes, into the
/// storages of the buildings at their other end.
/// </summary>
public static class LogisticsServerManager_Repeating
{
    /// <summary>
    /// Moves the amounts from the inventory and the storage into the storage inventories and
    /// resource storages of the buildings the output connections lead to. Without allowPartial all
    /// of it must be held and fit, else nothing moves and false is returned; with it, what is held
    /// and fits moves, and true means something moved.
    /// </summary>
    public static bool MoveStuffIntoOutputConnectionIds(SharedInventoryModel? inventory, InternalResourceStorageModel? storage,
        List<Guid> outputConnectionIds, ItemAmount[] items, ResourceAmount[] resources, bool allowPartial)
    {
        var buildings = ConnectedBuildings(outputConnectionIds, connection => connection.DestinationBuildingId);
        return Move(inventory != null ? [inventory] : [], storage != null ? [storage] : [],
            Inventories(buildings, config => config.AcceptsRepeatingItems, building => building.StorageInventoryId),
            Storages(buildings, config => config.AcceptsRepeatingResources, building => building.ResourceStorageId),
            items, resources, 0, allowPartial);
    }

    /// <summary>
    /// Each update, every building pushes what its output (else its storage) holds along its output
    /// connections that carry repeating routes, as far as the buildings at their other end take it.
    /// </summary>
    public static void Update()
    {
        foreach (var building in ServerGameState.Buildings.Values.ToArray().Select(building => building.InstanceModel).Where(building => building.OutputConnectionIds.Count > 0))
        {
            var inventory = (building.OutputInventoryId ?? building.StorageInventoryId) is { } inventoryId ? ServerGameState.Inventories.GetValueOrDefault(inventoryId) : null;
            var storage = (building.OutputResourceStorageId ?? building.ResourceStorageId) is { } storageId ? ServerGameState.InternalResourceStorages.GetValueOrDefault(storageId) : null;
            MoveStuffIntoOutputConnectionIds(inventory, storage, building.OutputConnectionIds, inventory?.ToItemAmountsArray() ?? [], storage?.ToResourceAmountsArray() ?? [], true);
        }
    }

    /// <summary>
    /// The buildings at one end of the known connections, with each connection's config.
    /// </summary>
    internal static List<(BuildingLogisticsConfig Config, BuildingInstanceModel Building)> ConnectedBuildings(List<Guid> connectionIds,
        Func<Models.Logistics.LogisticsConnectionModel, Guid> end)
    {
        var buildings = new List<(BuildingLogisticsConfig, BuildingInstanceModel)>();
        foreach (Guid connectionId in connectionIds)
        {
            if (ServerGameState.LogisticsConnections.TryGetValue(connectionId, out var connection)
                && ServerGameState.Buildings.TryGetValue(end(connection), out var building))
            {
                buildings.Add((connection.Config, building.InstanceModel));
            }
        }

        return buildings;
    }

    internal static List<SharedInventoryModel> Inventories(List<(BuildingLogisticsConfig Config, BuildingInstanceModel Building)> buildings,
        Func<BuildingLogisticsConfig, bool> accepts, Func<BuildingInstanceModel, Guid?> inventoryId)
    {
        return buildings.Where(pair => accepts(pair.Config)).Select(pair => inventoryId(pair.Building))
            .Select(id => id is { } found ? ServerGameState.Inventories.GetValueOrDefault(found) : null).OfType<SharedInventoryModel>().Distinct().ToList();
    }

    internal static List<InternalResourceStorageModel> Storages(List<(BuildingLogisticsConfig Config, BuildingInstanceModel Building)> buildings,
        Func<BuildingLogisticsConfig, bool> accepts, Func<BuildingInstanceModel, Guid?> storageId)
    {
        return buildings.Where(pair => accepts(pair.Config)).Select(pair => storageId(pair.Building))
            .Select(id => id is { } found ? ServerGameState.InternalResourceStorages.GetValueOrDefault(found) : null).OfType<InternalResourceStorageModel>().Distinct().ToList();
    }

    /// <summary>
    /// Moves each asked amount from the sources into the targets, as far as the sources hold it
    /// beyond keepUnits times the amount and the targets have room; without allowPartial only when
    /// all of it can move. The players are told of every changed inventory and storage.
    /// </summary>
    internal static bool Move(List<SharedInventoryModel> fromInventories, List<InternalResourceStorageModel> fromStorages,
        List<SharedInventoryModel> toInventories, List<InternalResourceStorageModel> toStorages,
        ItemAmount[] items, ResourceAmount[] resources, int keepUnits, bool allowPartial)
    {
        int[] itemMoves = items.Select(item => Math.Min(Math.Min(item.Amount,
            fromInventories.Sum(from => from.GetItemCount(item.ItemId)) - item.Amount * keepUnits),
            toInventories.Sum(to => ItemDataBase.GetItemDataOrNull(item.ItemId) is { } data
                && InventoryHelper.CanAddItemAmount(to, data, item.Amount, true, out int addable) ? addable : 0))).ToArray();
        int[] resourceMoves = resources.Select(resource => Math.Min(Math.Min(resource.Amount,
            fromStorages.Sum(from => from.GetResourceAmount(resource.ResourceId)) - resource.Amount * keepUnits),
            toStorages.Sum(to => to.ResourceAmounts.ContainsKey(resource.ResourceId) ? to.GetSpaceLeft(resource.ResourceId) : 0))).ToArray();
        if (!allowPartial && (itemMoves.Where((amount, i) => amount < items[i].Amount).Any()
                              || resourceMoves.Where((amount, i) => amount < resources[i].Amount).Any()))
        {
            return false;
        }

        var inventoryChanges = new Dictionary<SharedInventoryModel, HashSet<int>>();
        for (int i = 0; i < items.Length; i++)
        {
            int added = 0;
            foreach (var to in toInventories)
            {
                int before = to.GetItemCount(items[i].ItemId);
                if (itemMoves[i] - added > 0)
                {
                    SimpleInventorySController.TryAddItemAmount(to, items[i].ItemId, itemMoves[i] - added, null, true, null, Changes(inventoryChanges, to));
                }
                added += to.GetItemCount(items[i].ItemId) - before;
            }

            foreach (var from in fromInventories)
            {
                int taken = Math.Min(added, from.GetItemCount(items[i].ItemId));
                SimpleInventorySController.ExpendItemAmount(from, items[i].ItemId, taken, Changes(inventoryChanges, from));
                added -= taken;
            }
        }

        var storageChanges = new Dictionary<InternalResourceStorageModel, HashSet<string>>();
        for (int i = 0; i < resources.Length; i++)
        {
            int left = resourceMoves[i];
            foreach (var to in toStorages)
            {
                int added = Math.Min(left, to.ResourceAmounts.ContainsKey(resources[i].ResourceId) ? to.GetSpaceLeft(resources[i].ResourceId) : 0);
                if (added > 0 && InternalResourceStorageSController.TryAddToStorage(to, resources[i].ResourceId, added, false, Changes(storageChanges, to), out _))
                {
                    left -= added;
                }
            }

            int moved = resourceMoves[i] - left;
            foreach (var from in fromStorages)
            {
                int taken = Math.Min(moved, from.GetResourceAmount(resources[i].ResourceId));
                if (taken > 0 && InternalResourceStorageSController.TryDepleteResource(from, resources[i].ResourceId, taken, Changes(storageChanges, from)))
                {
                    moved -= taken;
                }
            }
        }

        foreach (var (inventory, indices) in inventoryChanges.Where(pair => pair.Value.Count > 0))
        {
            SimpleInventoryServerManager.OnInventoryChanged(inventory.Id, indices, inventory.Money);
        }

        foreach (var (storage, resourceIds) in storageChanges.Where(pair => pair.Value.Count > 0))
        {
            InternalResourceStorageServerService.Send_StorageChanged(new UpdateInternalResourceStorageChangedMessage
            {
                StorageId = storage.Id,
                ResourceAmountsUpdates = resourceIds.Select(id => (id, storage.GetResourceAmount(id))).ToArray(),
            });
        }

        return !allowPartial || itemMoves.Any(amount => amount > 0) || resourceMoves.Any(amount => amount > 0);
    }

    private static HashSet<T> Changes<TKey, T>(Dictionary<TKey, HashSet<T>> changes, TKey key) where TKey : notnull
    {
        return changes.TryGetValue(key, out var set) ? set : changes[key] = new();
    }
}
