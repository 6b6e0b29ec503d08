using ObteRa.EventBus;
using ObteRa.Helpers;
using ObteRa.MessageModels.Shop;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Stats;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players buy from the shops and sell to them, at the prices the shop window shows; the
/// players hear of it through their inventory's changes.
/// </summary>
public static class ShopServerService
{
    /// <summary>
    /// An amount of an item that the shop lists goes into the inventory for its price (the item's
    /// by the vendors' price factor), taken from the inventory's money; refused when the money or
    /// the room falls short.
    /// </summary>
    [EventBus("shop-buy-item")]
    public static void OnReceive_BuyItem(BuyItemMessage message)
    {
        if (message.Amount < 1 || ShopDataBase.GetShopOrNull(message.StoreId) is not { } shop || !shop.ItemIds.Contains(message.ItemData)
            || ItemDataBase.GetItemDataOrNull(message.ItemData)?.Tradable is not { } tradable
            || !ServerGameState.TryGetInventory(message.TargetInventoryId, out var inventory))
        {
            return;
        }

        ulong price = MoneyHelper.GetModifiedPriceValue(message.Amount, tradable.Price, ServerRunState.WorldStats.Get(WorldStatId.WorldStats_VendorPriceFactor));
        var changedSlots = new HashSet<int>();
        if ((inventory.Money ?? 0) < price
            || !SimpleInventorySController.TryAddItemAmount(inventory, message.ItemData, message.Amount, null, false, message.TargetSlotIndex, changedSlots))
        {
            return;
        }

        SimpleInventorySController.TryRemoveMoney(inventory, price);
        SimpleInventoryServerManager.OnInventoryChanged(inventory.Id, changedSlots, inventory.Money);
    }

    /// <summary>
    /// An amount of an item (the whole stack when none is named) leaves the inventory, and its
    /// price (the item's by the world's selling factor) goes into the inventory's money.
    /// </summary>
    [EventBus("shop-sell-item")]
    public static void OnReceive_SellItem(SellItemMessage message)
    {
        if (!ServerGameState.TryGetInventory(message.InventoryId, out var inventory) || !ServerGameState.TryGetItemInstance(message.ItemId, out var item)
            || item.Data.Tradable == null || message.Amount < 1)
        {
            return;
        }

        int amount = message.Amount ?? item.StackCount;
        ulong price = ItemHelper.GetModifiedPrice(item, amount, ServerRunState.WorldStats.Get(WorldStatId.WorldStats_SellingFactor));
        if (SimpleInventorySController.TryExpendItem(inventory, item, amount, false, out int slot))
        {
            inventory.Money = (inventory.Money ?? 0) + price;
            SimpleInventoryServerManager.OnInventoryChanged(inventory.Id, [slot], inventory.Money);
        }
    }
}
