/*
 * Pairs an inventory action with its outcome code. The static fields are ready-made failures, each
 * carrying DeltaAction.Empty with its own InventoryResult, and the constructor wraps a real action
 * as a success, so callers check Result before reading Action.
 */
namespace Shared.Inventory.DeltaModels;

public struct DeltaResult
{
    public DeltaAction Action;
    public InventoryResult Result;


    /// <summary>
    /// Reading one of these fields copies the struct, so editing the copy leaves the shared value
    /// unchanged.
    /// </summary>
    public static readonly DeltaResult InvalidSourceSlotIndex = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.InvalidSourceSlotIndex
    };

    public static readonly DeltaResult InvalidTargetSlotIndex = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.InvalidTargetSlotIndex
    };

    public static readonly DeltaResult SourceRejectsItem = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.SourceRejectsItem
    };

    public static readonly DeltaResult TargetRejectsItem = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.TargetRejectsItem
    };


    public static readonly DeltaResult SourceItemCantBeNull = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.SourceItemCantBeNull
    };

    public static readonly DeltaResult AmountExceedsStackCount = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.AmountExceedsStackCount
    };

    public static DeltaResult InsufficientMoneyInSource = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.InsufficientMoneyInSource
    };

    public static DeltaResult UnknownItemId = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.UnknownItemId,
    };

    public static DeltaResult TargetHasInsufficientSpace = new()
    {
        Action = DeltaAction.Empty,
        Result = InventoryResult.TargetHasInsufficientSpace,
    };


    /// <summary>
    /// Builds a success result; Result is Success whatever the action holds, including
    /// DeltaAction.Empty.
    /// </summary>
    public DeltaResult(DeltaAction action)
    {
        Action = action;
        Result = InventoryResult.Success;
    }
}
