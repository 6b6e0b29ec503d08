using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

public static class ItemInstanceServerManager
{
    /// <summary>
    /// Uses up an amount of the item: from its inventory (which is told), or as it lies in the
    /// world.
    /// </summary>
    public static bool UseExpendItem(ItemInstanceModel itemInstance, int amount)
    {
        return itemInstance.InventoryId is { } inventoryId
            ? SimpleInventoryServerManager.TryExpendItem(inventoryId, itemInstance.Id, amount)
            : ItemInstanceSController.TryExpendItem(itemInstance, amount);
    }

    /// <summary>
    /// New item instances, each put in the world where its model says.
    /// </summary>
    public static void CreateItemInstancesAndWorldItems(IEnumerable<NewWorldItemInstanceModel> items, Guid worldId, int? ownerPlayerId)
    {
        foreach (NewWorldItemInstanceModel item in items)
        {
            if (ItemInstanceSController.CreateNewItemInstance(item.ItemId, item.Amount, item.NewItemInstanceId, null, item.AuraId!) is { } itemInstance)
            {
                WorldItemServerManager.SpawnWorldItem(itemInstance, item.Position, item.Velocity, worldId, ownerPlayerId);
            }
        }
    }
}
