/*
 * Implements IInventoryApplyBridge for applying actions to cloned inventories: it finds
 * inventories by id in an array handed over through GetInstance, creates item instances directly,
 * and does nothing for logging, deletion or error reports. A single static instance is shared, and
 * each GetInstance call replaces its array, so lookups use the array from the latest call.
 */
using System.Diagnostics.CodeAnalysis;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Exceptions;
using Shared.Interfaces;
using Shared.Models.Items;

namespace Shared.Inventory.InventoryApplyBridge;

internal class InventoryDeltaApplyBridge : IInventoryApplyBridge
{
    private static readonly InventoryDeltaApplyBridge Instance = new();
    private SharedInventoryModel[] Inventories;

    private InventoryDeltaApplyBridge()
    {
    }

    public static InventoryDeltaApplyBridge GetInstance(SharedInventoryModel[] inventories)
    {
        Instance.Inventories = inventories;
        return Instance;
    }

    /// <summary>
    /// Linear search by id; when no inventory matches it throws InventoryDeltaException instead of
    /// returning false, so true is its only return value.
    /// </summary>
    public bool TryGetInventory(Guid id, [MaybeNullWhen(false)] out SharedInventoryModel inventory)
    {

        foreach (var item in Inventories)
        {
            if(item.Id == id)
            {
                inventory = item;
                return true;
            }
        }
        throw new InventoryDeltaException("InventoryDeltaApplyBridge: Failed to get inventory in simulation.");
    }

    public void CriticalError(string msg)
    {
    }
    

    public void DeleteItemInstance(SharedInventoryModel inventory, int slotIndex)
    {
    }


    public void LogSlotChanged(SharedInventoryModel inventory, int slotIndex)
    {
    }

    public void LogMoneyChanged(SharedInventoryModel inventory)
    {
    }

    /// <summary>
    /// Always succeeds, building an instance from the item id and setting its stack count.
    /// </summary>
    public bool TryCreateNewItemInstance(string itemId, int stack, [MaybeNullWhen(false)] out ItemInstanceModel itemInstanceModel)
    {
        itemInstanceModel = new ItemInstanceModel(itemId);
        itemInstanceModel.StackCount = stack;
        
        return true;
    }


    public void DeleteErrorItemInstance(ItemInstanceModel itemInstanceModel)
    {
    }

    public void SanityError(string msg, ItemInstanceModel item, SharedInventoryModel ownerInventory)
    {
    }
}
