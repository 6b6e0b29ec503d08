using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using Shared.Constants;
using Shared.Data;
using Shared.Helpers;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Messages;
using Shared.Models.Items;

namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's inventories: made, changed and taken away here. Nothing is sent to the players
/// from here (SimpleInventoryServerManager does that).
/// </summary>
public static class SimpleInventorySController
{
    /// <summary>
    /// Adds an inventory of the asked kind, holding the message's items if any, to the game state. Equipment inventories take the
    /// standard equipment slots, whatever size is asked; the others filter no slot.
    /// </summary>
    public static SharedInventoryModel CreateNewInventory(CreateNewInventoryMessage message, bool temporary)
    {
        SlotsFilter[]? slotsFilter = message.InventoryType switch
        {
            InventoryType.Equipment => SlotsFilters.StandardEquipmentsSlotsFilter,
            InventoryType.SecondaryEquipment => SlotsFilters.StandardSecondaryEquipmentsSlotsFilters,
            _ => null,
        };
        var inventory = new SharedInventoryModel
        {
            Id = message.NewId ?? Guid.NewGuid(),
            Name = message.NameId.Id ?? string.Empty,
            InventorySlots = new ItemInstanceModel[slotsFilter?.Length ?? message.InventorySize],
            SlotsFilter = slotsFilter!,
            InventoryType = message.InventoryType,
            FilterItemFlags = message.FilteredItemFlags,
            Money = message.Money,
            Temporary = temporary,
            OwnerEntityId = message.OwnerEntityId,
        };
        message.Items?.CopyTo(inventory.InventorySlots, 0);
        ServerGameState.Inventories[inventory.Id] = inventory;
        return inventory;
    }

    /// <summary>
    /// Adds an amount of the item, as new instances (with the aura, if one is named), to the
    /// inventory: coins into its money, where it keeps money; else onto the stacks of the same item
    /// first (items with an aura never stack) and then into empty slots, the target slot first when
    /// one is named (what it cannot take goes where it fits, as the room was checked in the whole
    /// inventory). Without allowPartialStack all of it must fit. The changed slots are added to
    /// changedIndices.
    /// </summary>
    public static bool TryAddItemAmount(SharedInventoryModel inventory, string itemId, int amount, string? auraId, bool allowPartialStack, int? targetSlotIndex, HashSet<int> changedIndices)
    {
        ItemData? data = ItemDataBase.GetItemDataOrNull(itemId);
        if (data == null || amount <= 0)
        {
            return false;
        }

        if (inventory.HasMoneyField() && data.IsMoney())
        {
            inventory.Money += (ulong)amount * MoneyHelper.GetCoinType(itemId).GetMultiplierForCoinType();
            return true;
        }

        if (!InventoryHelper.CanAddItemAmount(inventory, data, amount, allowPartialStack, out _))
        {
            return false;
        }

        int left = amount;
        if (auraId == null)
        {
            foreach (int slot in Slots(inventory, targetSlotIndex))
            {
                if (left > 0 && inventory.InventorySlots[slot] is { } stack && inventory.SlotAcceptsItemData(data, slot) && stack.GetStackableAmount(data) is var room and > 0)
                {
                    int added = Math.Min(room, left);
                    stack.StackCount += added;
                    left -= added;
                    changedIndices.Add(slot);
                }
            }
        }

        foreach (int slot in Slots(inventory, targetSlotIndex))
        {
            if (left > 0 && inventory.InventorySlots[slot] == null && inventory.SlotAcceptsItemData(data, slot)
                && ItemInstanceSController.CreateNewItemInstance(itemId, Math.Min(left, data.MaxStackSize), Guid.NewGuid(), inventory.Id, auraId) is { } item)
            {
                inventory.InventorySlots[slot] = item;
                left -= item.StackCount;
                changedIndices.Add(slot);
            }
        }

        return allowPartialStack ? left < amount : left == 0;
    }

    /// <summary>
    /// Adds the item instance to the inventory (coins into its money, where it keeps money): onto
    /// stacks of the same item first, the rest as the instance itself in an empty slot. An instance
    /// that is all used up leaves the game state. With allowPartialStack what does not fit stays on
    /// the instance. updatedMoneyAmount is the inventory's money when coins went in, else 0.
    /// </summary>
    public static bool AddItemInstance(ItemInstanceModel item, Guid inventoryId, bool allowPartialStack, HashSet<int> changedIndices, out ulong updatedMoneyAmount)
    {
        updatedMoneyAmount = 0;
        if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
        {
            return false;
        }

        if (inventory.HasMoneyField() && item.Data.IsMoney())
        {
            inventory.Money += (ulong)item.StackCount * MoneyHelper.GetCoinType(item.Data.Id).GetMultiplierForCoinType();
            updatedMoneyAmount = inventory.Money.Value;
            item.StackCount = 0;
            ItemInstanceSController.RemoveItemInstanceFromState(item);
            return true;
        }

        if (!InventoryHelper.CanAddItemInstance(inventory, item, allowPartialStack, out _))
        {
            return false;
        }

        for (int slot = 0; slot < inventory.InventorySlots.Length && item.StackCount > 0; slot++)
        {
            if (inventory.InventorySlots[slot] is { } stack && stack != item && item.Auras.Count == 0 && inventory.SlotAcceptsItem(item, slot)
                && stack.GetStackableAmount(item.Data) is var room and > 0)
            {
                int moved = Math.Min(room, item.StackCount);
                stack.StackCount += moved;
                item.StackCount -= moved;
                changedIndices.Add(slot);
            }
        }

        if (item.StackCount == 0)
        {
            ItemInstanceSController.RemoveItemInstanceFromState(item);
            return true;
        }

        for (int slot = 0; slot < inventory.InventorySlots.Length; slot++)
        {
            if (inventory.InventorySlots[slot] == null && inventory.SlotAcceptsItem(item, slot))
            {
                inventory.InventorySlots[slot] = item;
                item.InventoryId = inventory.Id;
                changedIndices.Add(slot);
                return true;
            }
        }

        return allowPartialStack && changedIndices.Count > 0;
    }

    /// <summary>
    /// Takes an amount of the item from the stacks that hold it; false, with nothing taken, when
    /// there is not enough of it.
    /// </summary>
    public static bool ExpendItemAmount(SharedInventoryModel inventory, string itemId, int amount, HashSet<int> changedIndices)
    {
        if (inventory.GetItemCount(itemId) < amount)
        {
            return false;
        }

        for (int slot = inventory.InventorySlots.Length - 1; slot >= 0 && amount > 0; slot--)
        {
            if (inventory.InventorySlots[slot] is { } item && item.Data.Id == itemId)
            {
                int taken = Math.Min(item.StackCount, amount);
                amount -= taken;
                Expend(inventory, slot, item, taken);
                changedIndices.Add(slot);
            }
        }

        return true;
    }

    public static bool TryExpendItem(SharedInventoryModel inventory, Guid itemInstanceId, int amount, bool removeEvenIfNotEnough, out int changedIndex)
    {
        changedIndex = -1;
        return inventory.TryGetSlotIndex(itemInstanceId, out int slot)
            && TryExpendItem(inventory, inventory.InventorySlots[slot]!, amount, removeEvenIfNotEnough, out changedIndex);
    }

    /// <summary>
    /// Takes an amount from the item's stack, the whole stack when there is less and
    /// removeEvenIfNotEnough is set; a stack used up leaves its slot and the game state.
    /// </summary>
    public static bool TryExpendItem(SharedInventoryModel inventory, ItemInstanceModel item, int amount, bool removeEvenIfNotEnough, out int changedIndex)
    {
        if (!inventory.TryGetSlotIndex(item.Id, out changedIndex) || (item.StackCount < amount && !removeEvenIfNotEnough))
        {
            return false;
        }

        Expend(inventory, changedIndex, item, Math.Min(amount, item.StackCount));
        return true;
    }

    public static bool CheckCanRemoveItems(RemoveItemsFromInventoryMessage message, SharedInventoryModel inventory)
    {
        return message.RemoveItemsArgs.GroupBy(item => item.ItemId).All(item => inventory.GetItemCount(item.Key) >= item.Sum(amount => amount.Amount));
    }

    /// <summary>
    /// Takes the items from their inventories; the changed slots come back as one update, or null
    /// when an inventory is missing or holds too little (after what came before was taken).
    /// </summary>
    public static UpdateInventoriesItemInstancesMessage? RemoveItemsFromInventories(IReadOnlyCollection<RemoveItemsFromInventoryMessage> messages)
    {
        var update = new UpdateInventoriesItemInstancesMessage();
        foreach (RemoveItemsFromInventoryMessage message in messages)
        {
            if (!ServerGameState.TryGetInventory(message.InventoryId, out var inventory))
            {
                return null;
            }

            var changed = new HashSet<int>();
            foreach (ItemAmount item in message.RemoveItemsArgs)
            {
                if (!ExpendItemAmount(inventory, item.ItemId, item.Amount, changed))
                {
                    return null;
                }
            }

            update.Updates.AddRange(changed.Select(slot => new UpdateInventoryItemInstanceMessage { InventoryId = inventory.Id, SlotIndex = slot, ItemInstance = inventory.InventorySlots[slot] }));
        }

        return update;
    }

    public static bool TryRenameInventory(Guid inventoryId, string newName)
    {
        if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
        {
            return false;
        }

        inventory.Name = newName;
        return true;
    }

    /// <summary>
    /// Takes the item out of its slot, to lie in the world; it stays in the game state.
    /// </summary>
    public static bool TryDetachItemFromInventory(SharedInventoryModel inventory, int slotIndex)
    {
        if (slotIndex < 0 || slotIndex >= inventory.InventorySlots.Length || inventory.InventorySlots[slotIndex] is not { } item)
        {
            return false;
        }

        inventory.InventorySlots[slotIndex] = null;
        item.InventoryId = null;
        return true;
    }

    public static bool TryRemoveMoney(SharedInventoryModel inventory, ulong amount)
    {
        if (inventory.Money is not { } money || money < amount)
        {
            return false;
        }

        inventory.Money = money - amount;
        return true;
    }

    /// <summary>
    /// Takes the inventory out of the game state, with the items in it when removeItemInstances.
    /// </summary>
    public static void RemoveInventory(Guid inventoryId, bool removeItemInstances)
    {
        if (ServerGameState.Inventories.Remove(inventoryId, out var inventory) && removeItemInstances)
        {
            ItemInstanceSController.RemoveInventoryItems(inventory);
        }
    }

    private static IEnumerable<int> Slots(SharedInventoryModel inventory, int? targetSlotIndex)
    {
        var slots = Enumerable.Range(0, inventory.InventorySlots.Length);
        return targetSlotIndex is { } slot ? [slot, ..slots.Where(other => other != slot)] : slots;
    }

    private static void Expend(SharedInventoryModel inventory, int slot, ItemInstanceModel item, int amount)
    {
        item.StackCount -= amount;
        if (item.StackCount <= 0)
        {
            inventory.InventorySlots[slot] = null;
            ItemInstanceSController.RemoveItemInstanceFromState(item);
        }
    }
}
