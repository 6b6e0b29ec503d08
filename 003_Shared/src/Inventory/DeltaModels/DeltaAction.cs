/*
 * Describes one inventory change as a flat value: a type, source and target inventory ids with
 * slot indices, an item count and a money amount. Each static factory copies ids from the given
 * inventories and fills only the fields its type uses, leaving the rest at zero or Guid.Empty.
 * DeltaResult carries these values, and DeltaTransaction collects them in a list and applies them
 * in order.
 */
using Shared.Models.Items;

namespace Shared.Inventory.DeltaModels;

/// <summary>
/// As a record struct, two actions with equal fields compare equal, and each assignment copies the
/// whole value.
/// </summary>
public record struct DeltaAction
{
    public DeltaActionType Type;
    public Guid TargetInventoryId;
    public int TargetSlotIndex;

    public Guid SourceInventoryId;
    public int SourceSlotIndex;

    /// <summary>
    /// Amount counts items in a stack, while Money holds a money value; every factory sets at most
    /// one of the two.
    /// </summary>
    public int Amount;
    public ulong Money;

    /// <summary>
    /// Sentinel with only its type set, used as the action of every ready-made failure in
    /// DeltaResult.
    /// </summary>
    public static readonly DeltaAction Empty = new()
    {
        Type = DeltaActionType.Empty
    };

    /// <summary>
    /// Sets no amount or target slot, so only the source slot and the target inventory identify the
    /// change, unlike TurnMoneyItemAmountIntoMoney below, which also carries an item count.
    /// </summary>
    public static DeltaAction TurnMoneyItemIntoMoney(SharedInventoryModel sourceInventory, int sourceSlotIndex, SharedInventoryModel targetInventory)
    {
        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            SourceSlotIndex = sourceSlotIndex,

            TargetInventoryId = targetInventory.Id,


            Type = DeltaActionType.TurnMoneyItemIntoMoney
        };
    }

    public static DeltaAction TurnMoneyItemAmountIntoMoney(SharedInventoryModel sourceInventory, int sourceSlotIndex, SharedInventoryModel targetInventory, int amount)
    {
        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            SourceSlotIndex = sourceSlotIndex,
            TargetInventoryId = targetInventory.Id,

            Type = DeltaActionType.TurnMoneyItemAmountIntoMoney,
            Amount = amount,
        };
    }


    public static DeltaAction SwapItemPositions(SharedInventoryModel sourceInventory, int sourceSlotIndex, SharedInventoryModel targetInventory, int targetSlotIndex)
    {

        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            SourceSlotIndex = sourceSlotIndex,
            TargetInventoryId = targetInventory.Id,
            TargetSlotIndex = targetSlotIndex,

            Type = DeltaActionType.SwapItemPositions
        };
    }


    public static DeltaAction MoveStackAmount(SharedInventoryModel sourceInventory, int sourceSlotIndex, SharedInventoryModel targetInventory, int targetSlotIndex, int amount)
    {
        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            SourceSlotIndex = sourceSlotIndex,
            TargetInventoryId = targetInventory.Id,
            TargetSlotIndex = targetSlotIndex,

            Type = DeltaActionType.MoveStackAmount,
            Amount = amount
        };
    }

    

    /// <summary>
    /// Works between inventories alone, so both slot indices stay 0 and the value travels in Money.
    /// </summary>
    public static DeltaAction MoveMoney(SharedInventoryModel sourceInventory, SharedInventoryModel targetInventory, ulong moneyAmount)
    {
        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            TargetInventoryId = targetInventory.Id,
            Type = DeltaActionType.MoveMoney,
            Money = moneyAmount,
        };
    }
    /// <summary>
    /// Money-to-item actions set only the target slot; the source is identified by its inventory
    /// alone, and the value goes in Money rather than Amount.
    /// </summary>
    public static DeltaAction TurnMoneyIntoItemStackAmount(SharedInventoryModel sourceInventory, SharedInventoryModel targetInventory, int targetIndex, ulong moneyAmount)
    {
        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            TargetInventoryId = targetInventory.Id,
            TargetSlotIndex = targetIndex,
            Type = DeltaActionType.TurnMoneyIntoItemStackAmount,
            Money = moneyAmount,
        };
    }

    public static DeltaAction TurnMoneyIntoItem(SharedInventoryModel sourceInventory, SharedInventoryModel targetInventory, int targetIndex, ulong moneyAmount)
    {
        return new DeltaAction()
        {
            SourceInventoryId = sourceInventory.Id,
            TargetInventoryId = targetInventory.Id,
            TargetSlotIndex = targetIndex,
            Type = DeltaActionType.TurnMoneyIntoItem,
            Money = moneyAmount,
        };
    }

    /// <summary>
    /// Unlike the other money-item factories, this one fills both slot indices and an item count.
    /// </summary>
    public static DeltaAction SplitMoneyItemIntoNewMoneyItem(
        SharedInventoryModel sourceInventory,
        int sourceSlotIndex,
        SharedInventoryModel targetInventory,
        int targetSlotIndex,
        int amount)
    {
        return new DeltaAction
        {
            SourceInventoryId = sourceInventory.Id,
            TargetInventoryId = targetInventory.Id,
            SourceSlotIndex = sourceSlotIndex,
            TargetSlotIndex = targetSlotIndex,
            Type = DeltaActionType.SplitMoneyItemIntoNewMoneyItem,
            Amount = amount
        };
    }
}
