using Shared.Inventory.Models;

namespace Shared.Inventory.DeltaModels;

/// <summary>
/// Stored as a byte; Empty is 0 so a default value means no action.
/// </summary>
public enum DeltaActionType : byte
{
    Empty = 0,
    MoveStackAmount,
    SwapItemPositions,
    TurnMoneyItemIntoMoney,
    TurnMoneyItemAmountIntoMoney,
    MoveMoney,
    TurnMoneyIntoItem,
    TurnMoneyIntoItemStackAmount,
    /// <summary>
    /// Moves money from one item instance into a new money item in another slot, optionally by a
    /// given amount.
    /// </summary>
    SplitMoneyItemIntoNewMoneyItem // Moves money from one item instance to a new money item instance in another slot (optionally by specified amount)
}

/// <summary>
/// Actions making up a complex inventory change, plus the overall result.
/// </summary>
public struct DeltaComplexResult
{
    public List<DeltaAction> Actions;
    /// <summary>
    /// Required, so every result states success or the reason it failed.
    /// </summary>
    public required InventoryResult Result;
}

/// <summary>
/// Success is 0; any other value names why the inventory operation failed.
/// </summary>
public enum InventoryResult
{
    Success = 0,
    InvalidSourceSlotIndex = 1,
    InvalidTargetSlotIndex = 2,
    SourceRejectsItem = 3,
    TargetRejectsItem = 4,
    SourceItemCantBeNull = 5,
    AmountExceedsStackCount = 6,
    InsufficientMoneyInSource = 7,
    InvalidSourceMoneyAmount = 8,
    TargetHasInsufficientSpace = 9,
    ActionsFailedInTransactionObject = 10,
    UnknownItemId = 11,
    InsufficientItemsInSources = 12,
    InsufficientMoneyInSources = 13,
    // The same values under the names that the client uses.
    Ok = Success,
    DisallowedFullTargetInventory = TargetHasInsufficientSpace,
    // Loot results that let an equip go on to a free slot.
    ActionReplacedThatAlreadyModified = 14,
    NoMergeEmptySlots = 15
}
