/*
 * Checks shop actions on the client and, if they pass, sends a sell or buy request through
 * ShopService and plays a coin sound. A true result only means the request was sent. No inventory
 * is changed locally here.
 */
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using ObteRa.MessageModels.Shop;
using ObteRa.Models;
using Shared.Data;
using Shared.Inventory;
using Shared.Models.Items;
using System;

namespace Calratec.GameModels.Managers;
public static class ShopManager
{
    /// <summary>
    /// The source inventory must be one of the player's active inventories. The slot index is not
    /// range-checked here.
    /// </summary>
    public static bool TrySellItem(Guid sourceInventoryId, int sourceIndex, int? amount = null)
    {
        // Ensure active: player has access to this inventory

        if (!GameState.TryGetActiveInventory(sourceInventoryId, out var sourceInventory))
        {
            return false;
        }

        // validate: Item

        var itemInstance = sourceInventory.Model.InventorySlots[sourceIndex];

        // Returns false for an empty slot (itemInstance is null) or for an item whose data has no
        // Tradable value.
        if (itemInstance?.Data.Tradable == null)
        {
            return false;
        }

        // When no amount is given, the whole stack is sold. For example, a stack of 20 with amount
        // null sends Amount = 20.
        amount ??= itemInstance.StackCount;

        // price calculation

        ItemHelper.GetModifiedPrice(itemInstance, amount, GameState.CalculatedWorldStats["WorldStats_SellingFactor"]);

        // Send 

        ShopService.Send_SellItem(new()
        {
            SlotIndex = sourceIndex,
            InventoryId = sourceInventoryId,
            ItemId = itemInstance.Id,
            Amount = amount
        });

        // The sound plays as soon as the request is sent, before any server reply.
        SoundPlayer.PlayEventOneShot("event:/items/coin_pickup");

        return true;
    }

    /// <summary>
    /// Checks run in this order: a zero amount, an unknown store, an item the store does not list,
    /// and a target inventory that is not active. Each one returns false before anything is sent.
    /// </summary>
    public static bool TryBuyItem(Guid jobId, string store, string itemData, Guid targetInventoryId, int? targetSlotIndex = null, int amount = 1)
    {
        if (amount == 0)
        {
            return false;
        }

        var shopItem = ShopDataBase.GetShopOrNull(store);
        if (shopItem == null)
        {
            return false;
        }

        if (!shopItem.ItemIds.Contains(itemData))
        {
            return false;
        }

        // Ensure active: player has access to this inventory

        if (!GameState.TryGetActiveInventory(targetInventoryId, out var targetInventory))
        {
            return false;
        }

        // Send 

        ShopService.Send_BuyItem(new()
        {
            ItemData = itemData,
            StoreId = store,
            Amount = amount,
            TargetInventoryId = targetInventoryId,
            TargetSlotIndex = targetSlotIndex,
            JobId = jobId
        });

        SoundPlayer.PlayEventOneShot("event:/items/coin_drop");

        return true;
    }
}
