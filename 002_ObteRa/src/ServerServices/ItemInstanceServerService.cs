using ObteRa.EventBus;
using ObteRa.MessageModels.Inventories;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players ask of item instances: a shot's arrow, a thrown javelin or a used item spent.
/// </summary>
public static class ItemInstanceServerService
{
    /// <summary>
    /// An item in an inventory is spent there, its listeners told; one with none (lying in the
    /// world) is spent by the item controller, which takes no other.
    /// </summary>
    [EventBus("item-instances-expend-item-instance")]
    public static void OnReceive_ExpendItemInstance(ExpendItemInstanceMessage message, EventBusArgs args)
    {
        if (ServerGameState.TryGetItemInstance(message.ItemInstanceId, out var itemInstance) && itemInstance.InventoryId.HasValue)
        {
            SimpleInventoryServerManager.TryExpendItemInstances([message], false);
            return;
        }

        ItemInstanceSController.TryExpendItem(message);
    }
}
