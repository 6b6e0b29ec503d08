/*
 * Interface for looking up inventories by Guid, creating and deleting item instances, logging slot
 * and money changes, and reporting errors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Shared.Models.Items;

namespace Shared.Inventory.InventoryApplyBridge;

public interface IInventoryApplyBridge
{
    /// <summary>
    /// Both Try methods follow the Try pattern: [MaybeNullWhen(false)] means the out value may be
    /// null when they return false.
    /// </summary>
    bool TryGetInventory(Guid id, [MaybeNullWhen(false)] out SharedInventoryModel inventory);
    void CriticalError(string msg);
    void DeleteItemInstance(SharedInventoryModel inventory, int slotIndex);
    void LogSlotChanged(SharedInventoryModel inventory, int slotIndex);
    void LogMoneyChanged(SharedInventoryModel inventory);
    bool TryCreateNewItemInstance(string itemId, int stack, [MaybeNullWhen(false)] out ItemInstanceModel itemInstanceModel);
    void DeleteErrorItemInstance(ItemInstanceModel itemInstanceModel);
    void SanityError(string msg, ItemInstanceModel item, SharedInventoryModel ownerInventory);
}
