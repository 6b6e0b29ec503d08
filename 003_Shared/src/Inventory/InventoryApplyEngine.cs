using System;
using System.Collections.Generic;
using Shared.Data;
using Shared.Helpers;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Exceptions;
using Shared.Inventory.InventoryApplyBridge;
using Shared.Models.Items;

namespace Shared.Inventory;

/// <summary>
/// Implements the apply algorithm required in order to apply delta actions to inventories.
/// This engine doesn't actually apply any changes but instead reports the changes made through the bridge.
/// </summary>
public static class InventoryApplyEngine
{
    /// <summary>
    /// Applies multiple actions.
    /// If at any point an action fails, this method will stop and return false.
    /// Supports empty collections.
    /// </summary>
    /// <param name="bridge">The bridge to use when sending the state changes.</param>
    /// <param name="actions">The actions to apply.</param>
    /// <returns>True or false depending on if the actions all were successfully applied.</returns>
    public static bool TryApplyManyActions(IInventoryApplyBridge bridge, IReadOnlyCollection<DeltaAction> actions)
    {
        // Actions run in order and earlier changes are not rolled back. A failure partway leaves
        // the previous actions applied and the rest unrun. An empty collection returns true.
        foreach (DeltaAction action in actions)
        {
            if (!TryApplyAction(bridge, action)) return false;
        }

        return true;
    }

    /// <summary>
    /// Tries applying a single delta action and returns true or false depending on if it succeeded.
    /// </summary>
    /// <param name="bridge">The bridge to allow state changes.</param>
    /// <param name="action">The action to try.</param>
    /// <returns>Returns true or false depending on if the action succeeded.</returns>
    /// <exception cref="InventoryApplyException">If the action type was empty.</exception>
    /// <exception cref="ArgumentOutOfRangeException">If the action type was not recognized.</exception>
    public static bool TryApplyAction(IInventoryApplyBridge bridge, DeltaAction action)
    {
        // Each case forwards only the fields its operation uses. The other fields on the action
        // are ignored.
        switch (action.Type)
        {
            case DeltaActionType.Empty:
                throw new InventoryApplyException(
                    "Empty Delta Action type signifies something has gone wrong when generating the delta actions. Should have already been handled when the error occured.");

            case DeltaActionType.MoveStackAmount:
                return MoveStackAmount(bridge, action.SourceInventoryId, action.SourceSlotIndex,
                    action.TargetInventoryId, action.TargetSlotIndex, action.Amount);
            
            case DeltaActionType.SwapItemPositions:
                return SwapItemPositions(bridge, action.SourceInventoryId, action.SourceSlotIndex,
                    action.TargetInventoryId, action.TargetSlotIndex);

            case DeltaActionType.TurnMoneyItemIntoMoney:
                return TurnMoneyItemIntoMoney(bridge, action.SourceInventoryId, action.SourceSlotIndex,
                    action.TargetInventoryId);

            case DeltaActionType.TurnMoneyItemAmountIntoMoney:
                return TurnMoneyItemAmountIntoMoney(bridge, action.SourceInventoryId, action.SourceSlotIndex,
                    action.TargetInventoryId, action.Amount);

            case DeltaActionType.MoveMoney:
                return MoveMoney(bridge, action.SourceInventoryId, action.TargetInventoryId, action.Money);

            case DeltaActionType.TurnMoneyIntoItem:
                return TurnMoneyIntoItem(bridge, action.SourceInventoryId, action.TargetInventoryId,
                    action.TargetSlotIndex, action.Money);

            case DeltaActionType.TurnMoneyIntoItemStackAmount:
                return TurnMoneyIntoItemStackAmount(bridge, action.SourceInventoryId, action.TargetInventoryId,
                    action.TargetSlotIndex, action.Money);

            case DeltaActionType.SplitMoneyItemIntoNewMoneyItem:
                return SplitMoneyItemIntoNewMoneyItem(bridge, action.SourceInventoryId, action.SourceSlotIndex,
                    action.TargetInventoryId, action.TargetSlotIndex, action.Amount);
            
            default:
                throw new ArgumentOutOfRangeException();
        }
    }


    /// <summary>
    /// Splits one money item stack into a new money item stack (of lower coin type) into the provided targetInventory and targetSlot.
    /// Used when an inventory doesn't have the money field.
    /// </summary>
    /// <returns>True if the operations succeeded.</returns>
    private static bool SplitMoneyItemIntoNewMoneyItem(IInventoryApplyBridge bridge, Guid sourceInventoryId,
        int sourceSlotIndex, Guid targetInventoryId, int targetSlotIndex, int amount)
    {
        const string ERROR_PREFIX = nameof(SplitMoneyItemIntoNewMoneyItem);

        // A failed lookup returns false without calling ERROR again, because the bridge lookup is
        // expected to report the error itself.
        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory)) return false;
        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory)) return false;

        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source slot index out of range [{sourceSlotIndex}]");
        }

        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Target slot index out of range [{targetSlotIndex}]");
        }

        // Zero and negative amounts are rejected, unlike the money methods, which treat zero as a
        // successful no-op.
        if (amount <= 0) return ERROR(bridge, $"{ERROR_PREFIX}: Invalid amount {amount}");


        //Check that the source item is Money
        ItemInstanceModel? sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        ItemInstanceModel? targetItem = targetInventory.InventorySlots[targetSlotIndex];

        if (sourceItem == null) return ERROR(bridge, $"{ERROR_PREFIX}: Source item was null");
        if (!sourceItem.IsMoney()) return ERROR(bridge, $"{ERROR_PREFIX}: Source item is not money. {sourceItem.BaseDataId}");

        //Check that the target item is null
        if (targetItem != null) return ERROR(bridge, $"{ERROR_PREFIX}: Target item is not null");

        //Check sanity for source
        if (!SanityCheckItem(bridge, sourceItem, sourceInventory)) return false;


        //Gets the next lower coin type than the source item's coin type
        int sourceCoinType = MoneyHelper.GetCoinType(sourceItem.BaseDataId);
        // Coin type 0 is treated as the lowest tier, so there is no smaller tier to split into.
        if (sourceCoinType == 0) return ERROR(bridge, $"{ERROR_PREFIX}: Source coin was lowest coin value and therefore we can't split it.");
        
        // A split always goes exactly one tier down, never several.
        int newCoinType = sourceCoinType - 1;
        // Ratio between adjacent coin tiers. For example, multipliers of 100 for the source tier
        // and 1 for the tier below give 100, so one source coin splits into at most 100 lower
        // coins.
        int conversionRequiredToBuyCurrentCoinType =
            (int)MoneyHelper.GetMultiplierForCoinType(sourceCoinType) / (int)MoneyHelper.GetMultiplierForCoinType(newCoinType); //How many coin types left to get one coin of the current type.

        // The new stack may be smaller than the ratio but never larger, so a split can't create
        // more value than the single source coin it consumes.
        if (amount > conversionRequiredToBuyCurrentCoinType)
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: Tried splitting coin type {sourceCoinType} into an amount that's larger than the conversion into coin type {newCoinType}. Amount {amount} and conversion was {conversionRequiredToBuyCurrentCoinType}");
        }
        
        string newCoinItemId = MoneyHelper.GetCoinItemId(newCoinType);
        if (!bridge.TryCreateNewItemInstance(newCoinItemId, amount, out ItemInstanceModel? newCoinItem)) return ERROR(bridge, $"{ERROR_PREFIX}: Bridge failed creating item {newCoinItemId},{amount}");

        //Make sure the target inventory accepts this new item in the slot instead (could be container enclosures for example)
        if (!targetInventory.AcceptsItem(newCoinItem, targetSlotIndex))
        {
            // The new instance was created through the bridge before the acceptance check, so it
            // has to be handed back here or it would be left without a slot.
            bridge.DeleteErrorItemInstance(newCoinItem);
            return ERROR(bridge, $"{ERROR_PREFIX}: Target item {newCoinItem.BaseDataId} is not accepted by the target inventory.");
        }

        // Set the owner ID before placing the item, or the next sanity check on this slot would
        // report a mismatched inventory ID.
        newCoinItem.InventoryId = targetInventoryId;
        targetInventory.InventorySlots[targetSlotIndex] = newCoinItem;

        //We successfully created the new coin type and put it into the target. Now decrease the source item's stack.
        sourceItem.StackCount--; //Should be the same as if we removed this item from its stack. Don't want a clone + destroy to trigger another event (delete inventory if empty).
        if (sourceItem.StackCount == 0)
        {
            bridge.DeleteItemInstance(sourceInventory, sourceSlotIndex);
            sourceInventory.InventorySlots[sourceSlotIndex] = null;
        }

        if (!SanityCheckItem(bridge, targetItem, targetInventory)) return false;

        LogSlotChanged(bridge, sourceInventory, sourceSlotIndex);
        LogSlotChanged(bridge, targetInventory, targetSlotIndex);
        return true;
    }


    /// <summary>
    /// Given a sufficient money amount, we turn it into coins and stack them onto the item in the target inventory target slot.
    /// Used only to turn money into actual money items, which only is required when the targetInventory doesn't have a money field.
    /// Also subtracts money from that sourceInventory.
    /// </summary>
    private static bool TurnMoneyIntoItemStackAmount(IInventoryApplyBridge bridge, Guid sourceInventoryId,
        Guid targetInventoryId,
        int targetSlotIndex, ulong moneyAmount)
    {
        const string ERROR_PREFIX = nameof(TurnMoneyIntoItemStackAmount);

        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory)) return false;

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory)) return false;

        if (!sourceInventory.HasMoneyField()) return ERROR(bridge, $"{ERROR_PREFIX}: SourceInventory doesn't have money value");
        if (targetInventory.HasMoneyField()) return ERROR(bridge, $"{ERROR_PREFIX}: TargetInventory has a money field but we're trying to move money items into it.");
 

        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Target slot index out of range [{targetSlotIndex}]");
        }
        
        // Amounts above MaxMoney are rejected before the balance check.
        if (moneyAmount > SharedGlobals.MaxMoney)
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: Money amount exceeds the MaxMoney");
        }
        
        // A zero amount succeeds without any change and reports no slot or money change to the
        // bridge.
        if (moneyAmount == 0) return true;


        //Check money.
        if (moneyAmount > sourceInventory.Money!.Value)
        {
            return ERROR(bridge,
                      $"{ERROR_PREFIX}: SourceInventory doesn't have enough money {sourceInventory.Money.Value} vs {moneyAmount}");
        }

        ItemInstanceModel? targetItem = targetInventory.InventorySlots[targetSlotIndex];
        
        if (targetItem == null) return ERROR(bridge, $"{ERROR_PREFIX}: Target item was null");

        //Check sanity for the target
        if (!SanityCheckItem(bridge, targetItem, targetInventory)) return false;
        
        
        //Gets the highest coin type possible so that the amount still fits into a single stack meaning coin type of highest coin type and amount of how many of those we can fit inside it.
        (int coinType, int stackAmount) = MoneyHelper.GetCoinTypeAndStackSatisfyingMoney(moneyAmount);
        if (coinType == -1 || stackAmount == -1) return ERROR(bridge, $"{ERROR_PREFIX}: Failed getting coin type and coin amount");


        string coinItemId = MoneyHelper.GetCoinItemId(coinType);
        ItemData? coinItemData = ItemDataBase.GetItemDataOrNull(coinItemId);

        if (coinItemData == null) return ERROR(bridge, $"{ERROR_PREFIX}: Unknown item ID {coinItemId}.");
        
        //Check if the rest of the amount (also known as the stackAmount) can be added to the target inventory's stack.
        if (!targetItem.CanStack(coinItemData, stackAmount, out int stackableAmount) || stackableAmount < stackAmount)
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: Can't add coins amount to target inventory's stack. Coin type {coinItemId}, amount {stackAmount},  stackable amount {stackableAmount}.");
        }

        //We can stack this amount, so just stack it on the target item!
        targetItem.StackCount += stackAmount;
        sourceInventory.Money -= moneyAmount;
        

        LogSlotChanged(bridge, targetInventory, targetSlotIndex);
        LogMoneyChanged(bridge, sourceInventory);
        return true;
    }

    /// <summary>
    /// Given a sufficient money amount, we turn it into an item instance and put it in the target inventory target slot.
    /// Used only to turn money into actual money items, which only is required when the targetInventory doesn't have a money field.
    /// Also subtracts money from that sourceInventory.
    /// </summary>
    private static bool TurnMoneyIntoItem(IInventoryApplyBridge bridge, Guid sourceInventoryId, Guid targetInventoryId,
        int targetSlotIndex, ulong moneyAmount)
    {
        const string ERROR_PREFIX = nameof(TurnMoneyIntoItem);

        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory)) return false;

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory)) return false;

        if (!sourceInventory.HasMoneyField()) return ERROR(bridge, $"{ERROR_PREFIX}: SourceInventory doesn't have money value");
        if (targetInventory.HasMoneyField()) return ERROR(bridge, $"{ERROR_PREFIX}: TargetInventory has a money field but we're trying to move money items into it.");
        
        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Target slot index out of range [{targetSlotIndex}]");
        }
        
        if (moneyAmount > SharedGlobals.MaxMoney)
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: Money amount exceeds the MaxMoney");
        }
        
        // A zero amount succeeds without any change and reports nothing to the bridge.
        if (moneyAmount == 0) return true;
        
        //Check money.
        if (moneyAmount > sourceInventory.Money!.Value)
        {
            return ERROR(bridge,
                      $"{ERROR_PREFIX}: SourceInventory doesn't have enough money {sourceInventory.Money.Value} vs {moneyAmount}");
        }
        
        //Gets the highest coin type possible so that the amount still fits into a single stack meaning coin type of highest coin type and amount of how many of those we can fit inside it.
        (int coinType, int stackAmount) = MoneyHelper.GetCoinTypeAndStackSatisfyingMoney(moneyAmount);
        if (coinType == -1 || stackAmount == -1) return ERROR(bridge, $"{ERROR_PREFIX}: Failed getting coin type and coin amount");


        if (targetInventory.InventorySlots[targetSlotIndex] != null) return ERROR(bridge, $"{ERROR_PREFIX}: Target item is not null");

        string coinItemId = MoneyHelper.GetCoinItemId(coinType);
        if (!bridge.TryCreateNewItemInstance(coinItemId, stackAmount, out ItemInstanceModel? coinItem)) return ERROR(bridge, $"{ERROR_PREFIX}: Bridge failed creating item {coinItemId},{stackAmount}");

        //Make sure the target inventory accepts this new item in the slot instead (could be container enclosures for example)
        if (!targetInventory.AcceptsItem(coinItem, targetSlotIndex))
        {
            // The new coin item was already created by the bridge, so a rejected placement must
            // delete it again.
            bridge.DeleteErrorItemInstance(coinItem);
            return ERROR(bridge, $"{ERROR_PREFIX}: Target item {coinItem.BaseDataId} is not accepted by the target inventory.");
        }

        coinItem.InventoryId = targetInventoryId;
        targetInventory.InventorySlots[targetSlotIndex] = coinItem;
        // Money is only debited once the coin item is in its slot.
        sourceInventory.Money -= moneyAmount;
        
        SanityCheckItem(bridge, coinItem, targetInventory);

        LogMoneyChanged(bridge, sourceInventory);
        LogSlotChanged(bridge, targetInventory, targetSlotIndex);
        return true;
    }


    /// <summary>
    /// Moves money between two inventories as long as the source contains the amount the target requested to receive.
    /// </summary>
    /// <returns>True or false depending on if the operation succeeded. Could fail if we fail getting an inventory or of one or more of the two inventories doesn't have money field/value.</returns>
    private static bool MoveMoney(IInventoryApplyBridge bridge, Guid sourceInventoryId, Guid targetInventoryId,
        ulong moneyAmount)
    {
        const string ERROR_PREFIX = nameof(MoveMoney);

        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory))
            return false; //Out method called critical error already.

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory))
            return false; //Out method called critical error already.

        //One of the two inventories doesn't have a money field... Shouldn't happen?
        if (!(sourceInventory.HasMoneyField()))
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: SourceInventory doesn't have money value");
        }

        if (!(targetInventory.HasMoneyField()))
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: TargetInventory doesn't have money value");
        }

        // A zero transfer succeeds without touching either balance and reports nothing.
        if (moneyAmount == 0) return true;

        
        //Check money.
        if (moneyAmount > sourceInventory.Money!.Value)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: SourceInventory doesn't have enough money {sourceInventory.Money.Value} vs {moneyAmount}");
        }


        // Both balances change only after the sufficiency check, so the source can never go
        // negative here.
        sourceInventory.Money -= moneyAmount;
        targetInventory.Money += moneyAmount;
        
        LogMoneyChanged(bridge, sourceInventory);
        LogMoneyChanged(bridge, targetInventory);
        return true;
    }


    private static bool MoveStackAmount(IInventoryApplyBridge bridge, Guid sourceInventoryId, int sourceSlotIndex,
        Guid targetInventoryId, int targetSlotIndex, int amount)
    {
        const string ERROR_PREFIX = nameof(MoveStackAmount);

        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory)) return false;

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory)) return false;

        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source slot index out of range [{sourceSlotIndex}]");
        }

        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Target slot index out of range [{targetSlotIndex}]");
        }

        if (amount <= 0) return ERROR(bridge, $"{ERROR_PREFIX}: Invalid amount {amount}");
        

        //Some basic checks before running the actual code.
        ItemInstanceModel? sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        ItemInstanceModel? targetItem = targetInventory.InventorySlots[targetSlotIndex];

        if (sourceItem == null) return ERROR(bridge, $"{ERROR_PREFIX}: Source item was null");

        //Check sanity for both source and target just to make sure we're not running this with corrupted data.
        if (!SanityCheckItem(bridge, sourceItem, sourceInventory)) return false;
        if (!SanityCheckItem(bridge, targetItem, targetInventory)) return false;
        // This checks the source item itself against the target slot. A newly created target
        // instance is checked again further down.
        if (!targetInventory.AcceptsItem(sourceItem, targetSlotIndex))
            return ERROR(bridge, $"{ERROR_PREFIX}: Source item {sourceItem.BaseDataId} is not accepted by the target inventory.");


        //If the target item is not null, then the target item has to match against the source item.
        //Note that target item doesn't need to have a matching stack (if the amount works out it'll be 0 when we fill it with the source's stack).
        string? itemId = null; //Only used when we need to create a new item instance for the target inventory (if targetItem were to be null).
        // Stacking limits only apply when the target slot is occupied. An empty target slot takes
        // the whole amount as a new instance.
        if (targetItem != null)
        {
            if (!targetItem.CanStack(sourceItem, out int stackable))
            {
                return ERROR(bridge,
                    $"{ERROR_PREFIX}: Target item {targetItem.BaseDataId} can't stack {sourceItem.BaseDataId}. Auras on targetItem {targetItem.Auras.Count}, Auras on sourceItem {sourceItem.Auras.Count}");
            }

            // The stackable value is the room left on the target stack. For example, a target at
            // 15 with a max of 20 gives 5, so moving 6 fails.
            if (stackable < amount)
            {
                return ERROR(bridge,
                    $"{ERROR_PREFIX}: Target item {targetItem.BaseDataId} can't stack the amount we expect. Stackable {stackable}, amount {amount}");
            }
        }

        // This is checked before any mutation so that a rejected move leaves the source stack
        // untouched.
        if (amount > sourceItem.StackCount)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source item's stack {sourceItem.BaseDataId} is {sourceItem.StackCount} and amount is {amount}.");
        }


        //Preform the operations
        itemId = sourceItem.BaseDataId;

        sourceItem.StackCount -= amount;
        // A stack emptied to zero is deleted and its slot cleared. Sanity checks treat a
        // zero-count item that still occupies a slot as corrupted.
        if (sourceItem.StackCount == 0)
        {
            bridge.DeleteItemInstance(sourceInventory, sourceSlotIndex);
            sourceInventory.InventorySlots
                [sourceSlotIndex] = null; //No need to set inventoryID to null on the item instance since it's deleted.
        }

        // When the target slot was empty, an identical item is created with the moved amount
        // instead of moving the source instance itself.
        if (targetItem == null)
        {
            //In this case we have to create one identical in the target slot.
            if (!bridge.TryCreateNewItemInstance(itemId, amount, out ItemInstanceModel? newTargetItem))
                return ERROR(bridge, $"{ERROR_PREFIX}: Bridge failed creating item {itemId},{amount}");

            //Make sure the target inventory accepts this new item in the slot instead (could be container enclosures for example)
            if (!targetInventory.AcceptsItem(newTargetItem, targetSlotIndex))
            {
                bridge.DeleteErrorItemInstance(newTargetItem);
                return ERROR(bridge,
                    $"{ERROR_PREFIX}: Target item {newTargetItem.BaseDataId} is not accepted by the target inventory.");
            }

            // The new instance must carry the target inventory's ID to pass later sanity checks.
            newTargetItem.InventoryId = targetInventory.Id;
            targetInventory.InventorySlots[targetSlotIndex] = newTargetItem;

            SanityCheckItem(bridge, newTargetItem, targetInventory);
        }
        else
        {
            //Target item was not null, stack directly.
            targetItem.StackCount += amount;

            SanityCheckItem(bridge, targetItem, targetInventory);
        }

        //Send back the state changes
        LogSlotChanged(bridge, sourceInventory, sourceSlotIndex);
        LogSlotChanged(bridge, targetInventory, targetSlotIndex);
        return true;
    }


    private static bool SwapItemPositions(IInventoryApplyBridge bridge, Guid sourceInventoryId, int sourceSlotIndex,
        Guid targetInventoryId, int targetSlotIndex)
    {
        const string ERROR_PREFIX = nameof(SwapItemPositions);


        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory))
            return false; //Out method called critical error already.

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory))
            return false; //Out method called critical error already.

        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: Source slot index out of range [{sourceSlotIndex}]");
        }

        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return ERROR(bridge, $"{ERROR_PREFIX}: Target slot index out of range [{targetSlotIndex}]");
        }

        ItemInstanceModel? sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        ItemInstanceModel? targetItem = targetInventory.InventorySlots[targetSlotIndex];

        // Swapping two empty slots is reported as an error rather than treated as a no-op.
        if (sourceItem == null && targetItem == null)
            return ERROR(bridge, $"{ERROR_PREFIX}: SourceItem and TargetItem was null?");

        //Check sanity for the items in the slots. Doesn't remove anything.
        if (!SanityCheckItem(bridge, sourceItem, sourceInventory)) return false;
        if (!SanityCheckItem(bridge, targetItem, targetInventory)) return false;

        //We know that the items exist in theory in their designated slots
        //Items I swap, need to confirm that the target inventory accepts swapped items since we're doing swapping instead of slot movement.

        if (!sourceInventory.AcceptsItem(targetItem, sourceSlotIndex))
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Target item {targetItem?.BaseDataId} is not accepted by the source inventory.");
        }

        if (!targetInventory.AcceptsItem(sourceItem, targetSlotIndex))
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source item {sourceItem?.BaseDataId} is not accepted by the target inventory.");
        }


        //Swap positions
        (targetInventory.InventorySlots[targetSlotIndex], sourceInventory.InventorySlots[sourceSlotIndex]) =
            (sourceInventory.InventorySlots[sourceSlotIndex], targetInventory.InventorySlots[targetSlotIndex]);


        //Update the inventory Ids of the moved items.
        if (targetInventory.InventorySlots[targetSlotIndex] != null)
        {
            targetInventory.InventorySlots[targetSlotIndex]!.InventoryId = targetInventory.Id;
        }

        if (sourceInventory.InventorySlots[sourceSlotIndex] != null)
        {
            sourceInventory.InventorySlots[sourceSlotIndex]!.InventoryId = sourceInventory.Id;
        }


        //Send back the state changes
        LogSlotChanged(bridge, sourceInventory, sourceSlotIndex);
        LogSlotChanged(bridge, targetInventory, targetSlotIndex);
        return true;
    }

    /// <summary>
    /// Turns a money item into a money amount equal to its value and then deletes the item.
    /// </summary>
    private static bool TurnMoneyItemIntoMoney(IInventoryApplyBridge bridge, Guid sourceInventoryId,
        int sourceSlotIndex,
        Guid targetInventoryId)
    {
        const string ERROR_PREFIX = nameof(TurnMoneyItemIntoMoney);

        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory)) return false;

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory)) return false;

        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source slot index out of range [{sourceSlotIndex}]");
        }

        ItemInstanceModel? sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        if (sourceItem == null) return ERROR(bridge, $"{ERROR_PREFIX}: Source item was null");
        if (!sourceItem.IsMoney()) return ERROR(bridge, $"{ERROR_PREFIX}: Source item is not money. {sourceItem.BaseDataId}");

        //Check sanity for source
        if (!SanityCheckItem(bridge, sourceItem, sourceInventory)) return false;

        if (!targetInventory.HasMoneyField()) return ERROR(bridge, $"{ERROR_PREFIX}: Target inventory has no money field");
        if (!targetInventory.AcceptsMoney()) return ERROR(bridge, $"{ERROR_PREFIX}: Target inventory doesn't accept money. Type is {targetInventory.InventoryType}");

        // The whole stack's value is converted here, not just the stack count.
        ulong amount = sourceItem.GetMoneyValue();
        ulong existingMoney = targetInventory.Money!.Value;
        // The balance is clamped at MaxMoney. Any value above the cap is discarded, but the item
        // is still deleted in full.
        if (existingMoney + amount > SharedGlobals.MaxMoney)
        {
            targetInventory.Money = SharedGlobals.MaxMoney;
        }
        else
        {
            //Safe to add it all.
            targetInventory.Money = existingMoney + amount;
        }

        //We're done, so remove the slot from the source inventory.
        bridge.DeleteItemInstance(sourceInventory, sourceSlotIndex);
        sourceInventory.InventorySlots[sourceSlotIndex] = null;

        //Send back the state changes
        LogSlotChanged(bridge, sourceInventory, sourceSlotIndex);
        LogMoneyChanged(bridge, targetInventory);
        return true;
    }

    /// <summary>
    /// Amount is the item's internal value (could be larger than the stack count itself!). For coins this is amount of coins. Stack could of course also be 5 while amount is 25,987. So we support stack amounts and coin values.
    /// </summary>
    private static bool TurnMoneyItemAmountIntoMoney(IInventoryApplyBridge bridge, Guid sourceInventoryId,
        int sourceSlotIndex,
        Guid targetInventoryId, int amount)
    {
        const string ERROR_PREFIX = nameof(TurnMoneyItemAmountIntoMoney);

        if (!bridge.TryGetInventory(sourceInventoryId, out var sourceInventory)) return false;

        if (!bridge.TryGetInventory(targetInventoryId, out var targetInventory)) return false;

        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source slot index out of range [{sourceSlotIndex}]");
        }

        // Zero passes this check. The stack then stays unchanged, and slot and money changes are
        // still reported.
        if (amount < 0) return ERROR(bridge, $"{ERROR_PREFIX}: Invalid amount {amount}");

        ItemInstanceModel? sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        if (sourceItem == null) return ERROR(bridge, $"{ERROR_PREFIX}: Source item was null");
        if (!sourceItem.IsMoney()) return ERROR(bridge, $"{ERROR_PREFIX}: Source item is not money. {sourceItem.BaseDataId}");

        //Check sanity for source
        if (!SanityCheckItem(bridge, sourceItem, sourceInventory)) return false;

        if (!targetInventory.HasMoneyField()) return ERROR(bridge, $"{ERROR_PREFIX}: Target inventory has no money field");
        if (!targetInventory.AcceptsMoney()) return ERROR(bridge, $"{ERROR_PREFIX}: Target inventory doesn't accept money. Type is {targetInventory.InventoryType}");


        // The amount is compared against the stack count, so it is a count of items in the stack,
        // not a coin value.
        if (amount > sourceItem.StackCount)
        {
            return ERROR(bridge,
                $"{ERROR_PREFIX}: Source item's stack {sourceItem.BaseDataId} is {sourceItem.StackCount} and amount is {amount}.");
        }

        // The money value of the given number of items from this stack.
        ulong moneyAmount = sourceItem.GetMoneyValue(amount);
        ulong existingMoney = targetInventory.Money!.Value;
        // The balance is clamped at MaxMoney just like in the full conversion. The whole amount is
        // still removed from the stack.
        if (existingMoney + moneyAmount > SharedGlobals.MaxMoney)
        {
            targetInventory.Money = SharedGlobals.MaxMoney;
        }
        else
        {
            //Safe to add it all.
            targetInventory.Money = existingMoney + moneyAmount;
        }


        //Money amount was actually added to the target. Remove the amount from the stack.
        sourceItem.StackCount -= amount;

        //Check if we removed it all, in that case we delete the source item instance.
        if (sourceItem.StackCount == 0)
        {
            //We're done, so remove the slot from the source inventory.
            bridge.DeleteItemInstance(sourceInventory, sourceSlotIndex);
            sourceInventory.InventorySlots[sourceSlotIndex] = null;
        }


        //Send back the state changes
        LogSlotChanged(bridge, sourceInventory, sourceSlotIndex);
        LogMoneyChanged(bridge, targetInventory);
        return true;
    }

    #region Helpers

    /// <summary>
    /// Returns false if sanity error causes the system to terminate (damaged items). We don't do any repairs in the server at the moment.
    /// </summary>
    private static bool SanityCheckItem(IInventoryApplyBridge bridge, ItemInstanceModel? item,
        SharedInventoryModel ownerInventory)
    {
        // An empty slot is valid, so callers can pass slot contents straight in without checking
        // for null first.
        if (item == null) return true; //The slot is empty, all is OK.

        //Check that the item is assigned the same InventoryID as the inventory holding it, just to make sure we don't have ghost items.
        if (item.InventoryId != ownerInventory.Id)
        {
            return SANITY_ERROR(bridge, item, ownerInventory, $"Item {item.BaseDataId} doesn't have matching inventory ID with its owner inventory. Inventory on the item is set to {item.InventoryId}");
        }

        if (item.StackCount == 0)
        {
            return SANITY_ERROR(bridge, item, ownerInventory,
                $"Item {item.BaseDataId} has a 0 stack count but is not deleted");
        }

        if (item.StackCount < 0)
        {
            return SANITY_ERROR(bridge, item, ownerInventory,
                      $"Item {item.BaseDataId} has negative stack count {item.StackCount}");
        }

        // The stack count must stay within 1..MaxStackSize. Only an exact zero is reported as "not
        // deleted".
        if (item.StackCount > item.Data.MaxStackSize)
        {
            return SANITY_ERROR(bridge, item, ownerInventory,
                $"Item {item.BaseDataId} has a stack count of {item.StackCount}, exceeding its max stack size of {item.Data.MaxStackSize}");
        }


        return true;
    }


    /// <summary>
    /// Uses the Critical error method and supports short-circuits e.g return ERROR(...);
    /// Doesn't actually return an error! It returns the bool so that we can quickly short-circuit when reporting a critical error.
    /// </summary>
    /// <returns>Always returns false</returns>
    private static bool ERROR(IInventoryApplyBridge bridge, string msg)
    {
        bridge.CriticalError(msg);
        return false;
    }

    /// <summary>
    /// Same short-circuit pattern as ERROR, but the item and inventory are routed to the bridge's
    /// sanity channel.
    /// </summary>
    private static bool SANITY_ERROR(IInventoryApplyBridge bridge, ItemInstanceModel? item,
        SharedInventoryModel ownerInventory, string msg)
    {
        bridge.SanityError(msg, item, ownerInventory);
        return false;
    }

    private static void LogSlotChanged(IInventoryApplyBridge bridge, SharedInventoryModel inventory, int slotIndex)
        => bridge.LogSlotChanged(inventory, slotIndex);

    private static void LogMoneyChanged(IInventoryApplyBridge bridge, SharedInventoryModel inventory)
        => bridge.LogMoneyChanged(inventory);

    #endregion
}
