/*
 * Validates inventory moves and turns them into DeltaAction descriptions without changing any
 * inventory itself. SwapSlots, MoveAmount and MoveMoneyIntoItem each check slot indexes, amounts
 * and acceptance rules, then wrap one action in a DeltaResult or return a DeltaResult code. The
 * other three append zero or more actions to a caller-supplied list, report how much they covered
 * through out parameters, and return an InventoryResult. Money is handled first in most paths:
 * when the target has a money field, a coin item becomes money instead of occupying a slot.
 */
using Shared.Data;
using Shared.Helpers;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Exceptions;
using Shared.Inventory.Models;
using Shared.Models.Items;

namespace Shared.Inventory;

public static class InventoryDeltaEngine
{
    /// <summary>
    /// Bad indexes come back as result codes, but swapping a slot with itself or swapping two empty
    /// slots throws. Money checks run before the acceptance checks. If the target item can take the
    /// source item onto its stack, a stack move is returned and the target item stays where it is.
    /// Only a true swap requires the source slot to accept the target item.
    /// </summary>
    public static DeltaResult SwapSlots(
        SharedInventoryModel sourceInventory, int sourceSlotIndex,
        SharedInventoryModel targetInventory, int targetSlotIndex)
    {
        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return DeltaResult.InvalidSourceSlotIndex;
        }

        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return DeltaResult.InvalidTargetSlotIndex;
        }

        if (ReferenceEquals(sourceInventory, targetInventory) && sourceSlotIndex == targetSlotIndex)
        {
            throw new InventoryDeltaException("Tried to swap same item on itself");
        }

        var sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        var targetItem = targetInventory.InventorySlots[targetSlotIndex];

        if (sourceItem == null && targetItem == null)
        {
            throw new InventoryDeltaException("Don't do unnecessary swaps");
        }

        // IsMoney returns false for a null item, so an empty source slot falls through here
        // without a null check.
        if (sourceItem.IsMoney() && targetInventory.HasMoneyField())
        {
            if (!targetInventory.AcceptsMoney())
            {
                return DeltaResult.TargetRejectsItem;
            }

            return new DeltaResult(DeltaAction.TurnMoneyItemIntoMoney(
                sourceInventory, sourceSlotIndex,
                targetInventory));
        }

        if (targetItem.IsMoney() && sourceInventory.HasMoneyField())
        {
            if (!sourceInventory.AcceptsMoney())
            {
                return DeltaResult.SourceRejectsItem;
            }

            return new DeltaResult(DeltaAction.TurnMoneyItemIntoMoney(
                targetInventory, targetSlotIndex, sourceInventory));
        }

        if (!targetInventory.AcceptsItem(sourceItem, targetSlotIndex))
        {
            return DeltaResult.TargetRejectsItem;
        }

        int remainingStackSize;
        // CanStack reports through remainingStackSize how much the target stack has room for, and
        // that value is passed as the amount to move.
        if (targetItem != null && sourceItem != null && targetItem.CanStack(sourceItem, out remainingStackSize))
        {
            return new DeltaResult(DeltaAction.MoveStackAmount(sourceInventory, sourceSlotIndex, targetInventory,
                targetSlotIndex,
                remainingStackSize));
        }

        // Checked only after the stacking case, because only a swap puts the target item into the
        // source slot.
        if (!sourceInventory.AcceptsItem(targetItem, sourceSlotIndex))
        {
            return DeltaResult.SourceRejectsItem;
        }

        return new DeltaResult(DeltaAction.SwapItemPositions(sourceInventory, sourceSlotIndex, targetInventory,
            targetSlotIndex));
    }

    /// <summary>
    /// Moves part or all of one stack. An empty target with the full amount becomes a plain
    /// position swap. An empty target with less becomes a stack move. An occupied target accepts
    /// only what its stack has room for. For example, amount 5 onto a stack with room for 3 moves
    /// 3.
    /// </summary>
    public static DeltaResult MoveAmount(
        SharedInventoryModel sourceInventory, int sourceSlotIndex,
        SharedInventoryModel targetInventory, int targetSlotIndex,
        int amount)
    {
        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return DeltaResult.InvalidSourceSlotIndex;
        }

        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return DeltaResult.InvalidTargetSlotIndex;
        }

        var sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];
        var targetItem = targetInventory.InventorySlots[targetSlotIndex];

        if (sourceItem == null)
        {
            return DeltaResult.SourceItemCantBeNull;
        }

        // Zero is rejected here, while MoveAmountIntoExistingStacks accepts it.
        if (amount <= 0 || amount > sourceItem.StackCount)
        {
            return DeltaResult.AmountExceedsStackCount;
        }


        if (sourceItem.IsMoney() && targetInventory.HasMoneyField())
        {
            if (!targetInventory.AcceptsMoney())
            {
                return DeltaResult.TargetRejectsItem;
            }

            return new DeltaResult(DeltaAction.TurnMoneyItemAmountIntoMoney(
                sourceInventory, sourceSlotIndex,
                targetInventory, amount));
        }

        if (!targetInventory.AcceptsItem(sourceItem, targetSlotIndex))
        {
            return DeltaResult.TargetRejectsItem;
        }

        if (targetItem == null)
        {
            // That's just a normal move
            if (amount >= sourceItem.StackCount)
            {
                return new DeltaResult(DeltaAction.SwapItemPositions(sourceInventory, sourceSlotIndex,
                    targetInventory, targetSlotIndex));
            }

            return new DeltaResult(DeltaAction.MoveStackAmount(sourceInventory, sourceSlotIndex, targetInventory,
                targetSlotIndex, amount));
        }

        int remainingStackSize;
        if (targetItem.CanStack(sourceItem, out remainingStackSize))
        {
            return new DeltaResult(DeltaAction.MoveStackAmount(sourceInventory, sourceSlotIndex, targetInventory,
                targetSlotIndex, Math.Min(amount, remainingStackSize)));
        }

        return DeltaResult.TargetRejectsItem;
    }

    /// <summary>
    /// Spreads up to amount from one source slot over the target's existing stacks in slot order
    /// and never uses empty slots. It returns Success even when part of the amount could not be
    /// placed, so callers must read movedAmount. Every action it appends refers to the same source
    /// slot, so they depend on being applied in list order.
    /// </summary>
    public static InventoryResult MoveAmountIntoExistingStacks(
        List<DeltaAction> actions,
        SharedInventoryModel sourceInventory, int sourceSlotIndex,
        SharedInventoryModel targetInventory, int amount,
        out int movedAmount)
    {
        movedAmount = 0;

        if (sourceSlotIndex < 0 || sourceSlotIndex >= sourceInventory.InventorySlots.Length)
        {
            return InventoryResult.InvalidSourceSlotIndex;
        }

        var sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];

        if (sourceItem == null)
        {
            return InventoryResult.SourceItemCantBeNull;
        }

        if (amount < 0 || amount > sourceItem.StackCount)
        {
            return InventoryResult.AmountExceedsStackCount;
        }

        if (sourceItem.IsMoney() && targetInventory.HasMoneyField())
        {
            if (!targetInventory.AcceptsMoney())
            {
                return InventoryResult.TargetRejectsItem;
            }

            actions.Add(DeltaAction.TurnMoneyItemAmountIntoMoney(
                sourceInventory, sourceSlotIndex,
                targetInventory, amount));
            movedAmount = amount;
            return InventoryResult.Success;
        }

        // The inventory-wide filter is checked once here. Per-slot rules are checked inside the
        // loop through SlotAcceptsItem.
        if (!targetInventory.FilterAcceptsItem(sourceItem))
        {
            return InventoryResult.TargetRejectsItem;
        }

        for (int targetSlotIndex = 0; targetSlotIndex < targetInventory.InventorySlots.Length; targetSlotIndex++)
        {
            // An amount of 0 that passed validation ends here on the first iteration, with no
            // actions and Success.
            if (amount == 0)
            {
                break;
            }

            var targetItem = targetInventory.InventorySlots[targetSlotIndex];

            if (targetItem == null)
            {
                continue;
            }

            if (targetItem.CanStack(sourceItem, out var remainingStackSize) &&
                targetInventory.SlotAcceptsItem(sourceItem, targetSlotIndex))
            {
                int moveAmount = Math.Min(amount, remainingStackSize);
                actions.Add(DeltaAction.MoveStackAmount(sourceInventory, sourceSlotIndex, targetInventory,
                    targetSlotIndex, moveAmount));
                movedAmount += moveAmount;
                amount -= moveAmount;
            }
        }

        return InventoryResult.Success;
    }

    /// <summary>
    /// Withdraws amount coins of coinType from the source's money and places them as items. Partial
    /// stacks are filled first, then whatever is left goes into the first empty slot. For example,
    /// with a multiplier of 100 and amount 30, a stack with room for 10 gets 1000, the rest goes to
    /// an empty slot as 2000, and movedMoneyAmount is 3000. If no empty slot exists, leftover coins
    /// stay as money and are left out of movedMoneyAmount.
    /// </summary>
    public static InventoryResult MoveCoinTypeIntoItems(
        List<DeltaAction> actions,
        SharedInventoryModel sourceInventory, int coinType, int amount,
        SharedInventoryModel targetInventory, out UInt64 movedMoneyAmount)
    {
        movedMoneyAmount = 0;

        if (amount < 0)
        {
            return InventoryResult.AmountExceedsStackCount;
        }

        var itemData = ItemDataBase.GetItemDataOrNull(coinType.GetCoinItemId());

        if (itemData == null)
        {
            return InventoryResult.UnknownItemId;
        }

        if (!targetInventory.FilterAcceptsItemData(itemData))
        {
            return InventoryResult.TargetRejectsItem;
        }

        ulong multiplier = coinType.GetMultiplierForCoinType();

        // The whole requested value is checked against the source balance before any action is
        // created, so partial placement never asks for more than was verified.
        if (sourceInventory.Money.Value < multiplier * (ulong)amount)
        {
            return InventoryResult.InsufficientMoneyInSource;
        }

        // First, try to fill up partial stacks
        for (int slotIndex = 0; slotIndex < targetInventory.InventorySlots.Length; slotIndex++)
        {
            var targetItem = targetInventory.InventorySlots[slotIndex];
            if (targetItem == null)
            {
                continue;
            }

            // CanStack reports in remainingAmount how many of the requested coins this stack
            // takes, and that number is moved.
            if (!targetItem.CanStack(itemData, amount, out int remainingAmount))
            {
                continue;
            }

            var moneyAmount = ((ulong)remainingAmount) * multiplier;
            movedMoneyAmount += moneyAmount;
            amount -= remainingAmount;
            actions.Add(DeltaAction.TurnMoneyIntoItemStackAmount(sourceInventory, targetInventory, slotIndex,
                moneyAmount));

            if (amount == 0)
            {
                break;
            }
        }

        if (amount == 0)
        {
            return InventoryResult.Success;
        }

        // Put any remaining stuff into an empty slot
        for (int slotIndex = 0; slotIndex < targetInventory.InventorySlots.Length; slotIndex++)
        {
            var targetItem = targetInventory.InventorySlots[slotIndex];
            if (targetItem != null)
            {
                continue;
            }

            // All remaining coins go into this single empty slot and the loop stops.
            var moneyAmount = ((ulong)amount) * multiplier;
            movedMoneyAmount += moneyAmount;
            amount = 0;
            actions.Add(DeltaAction.TurnMoneyIntoItem(sourceInventory, targetInventory, slotIndex, moneyAmount));
            break;
        }

        return InventoryResult.Success;
    }

    /// <summary>
    /// Converts coin items of one type from the source into money in the target until moneyAmount
    /// is covered. Slots are visited in the order the SlotsEnumerator gives for the search
    /// strategy. The enumerator's current index is read before the first Increment call, and
    /// continue jumps to the Increment condition. Non-money or empty slots and other coin ids are
    /// skipped.
    /// </summary>
    public static InventoryResult MoveMoneyItemsIntoMoney_Coin(
        List<DeltaAction> actions,
        SharedInventoryModel sourceInventory,
        SearchStrategy sourceSearchStrategy,
        int coinType,
        UInt64 moneyAmount, SharedInventoryModel targetInventory,
        out UInt64 movedMoneyAmount, out UInt64 changeToPutBack)
    {
        movedMoneyAmount = 0;
        changeToPutBack = 0;

        if (moneyAmount == 0)
        {
            return InventoryResult.Success;
        }

        var searchSlotEnumerator = new SlotsEnumerator(sourceInventory, sourceSearchStrategy);

        do
        {
            var multiplier = coinType.GetMultiplierForCoinType();
            var index = searchSlotEnumerator.Index();
            var itemInstance = sourceInventory.InventorySlots[index];

            if (!itemInstance.IsMoney() || itemInstance.BaseDataId != coinType.GetCoinItemId())
            {
                continue;
            }

            ulong totalChangeValue = ((ulong)itemInstance.StackCount) * multiplier;

            // The stack is worth more than still needed, so only part of it is converted. For
            // example, with a multiplier of 100, moneyAmount 250 and a stack of 5 (500):
            // changeToPutBack is 50, 2 coins are converted, and movedMoneyAmount grows by 250.
            if (totalChangeValue > moneyAmount)
            {
                changeToPutBack = moneyAmount % multiplier;
                var convertedAmount = (int)(moneyAmount / multiplier);
                movedMoneyAmount += moneyAmount;
                moneyAmount = 0;
                actions.Add(DeltaAction.TurnMoneyItemAmountIntoMoney(sourceInventory, index, targetInventory,
                    convertedAmount));
            }
            else
            {
                // The whole stack is worth no more than what is still needed, so all of it is
                // converted and the remainder shrinks by its full value.
                movedMoneyAmount += totalChangeValue;
                moneyAmount -= totalChangeValue;
                actions.Add(DeltaAction.TurnMoneyItemIntoMoney(sourceInventory, index, targetInventory));
            }

            if (moneyAmount == 0)
            {
                break;
            }
        } while (searchSlotEnumerator.Increment());

        return InventoryResult.Success;
    }

    /// <summary>
    /// Pays coinAmount coins of coinType out of the source's money into one target slot. If the
    /// target has a money field, the slot is ignored and plain money moves, although the index is
    /// still validated first. Otherwise, an empty slot gets a new coin item and an occupied slot
    /// must stack with it.
    /// </summary>
    public static DeltaResult MoveMoneyIntoItem(
        SharedInventoryModel sourceInventory,
        int coinType, int coinAmount,
        SharedInventoryModel targetInventory, int targetSlotIndex, bool allowPartialStack)
    {
        if (targetSlotIndex < 0 || targetSlotIndex >= targetInventory.InventorySlots.Length)
        {
            return DeltaResult.InvalidTargetSlotIndex;
        }

        if (coinAmount <= 0)
        {
            return DeltaResult.AmountExceedsStackCount;
        }

        // Example: 10 coins at a multiplier of 100 give a moneyAmount of 1000, which must not
        // exceed the source's Money.
        UInt64 moneyAmount = (ulong)coinAmount * coinType.GetMultiplierForCoinType();

        if (moneyAmount > sourceInventory.Money)
        {
            return DeltaResult.InsufficientMoneyInSource;
        }

        if (targetInventory.IsLootOnly)
        {
            return DeltaResult.TargetRejectsItem;
        }

        if (targetInventory.HasMoneyField())
        {
            return new DeltaResult(DeltaAction.MoveMoney(sourceInventory,
                targetInventory, moneyAmount));
        }

        var targetItem = targetInventory.InventorySlots[targetSlotIndex];
        var itemData = ItemDataBase.GetItemDataOrNull(coinType.GetCoinItemId());

        if (itemData == null)
        {
            return DeltaResult.UnknownItemId;
        }

        if (!targetInventory.AcceptsItemData(itemData, targetSlotIndex))
        {
            return DeltaResult.TargetRejectsItem;
        }

        if (targetItem == null)
        {
            return new DeltaResult(DeltaAction.TurnMoneyIntoItem(sourceInventory, targetInventory, targetSlotIndex,
                moneyAmount));
        }
        else
        {
            if (!targetItem.CanStack(itemData, coinAmount, out int remainingAmount))
            {
                return DeltaResult.TargetRejectsItem;
            }

            // If the stack only has room for part of the coins, this refuses unless
            // allowPartialStack is set. When it is set, only the part that fits is charged: room
            // for 4 of 10 coins at a multiplier of 100 moves 400.
            if (remainingAmount < coinAmount && !allowPartialStack)
            {
                // It's very finicky stuff and it's a lot easier to just prevent it than to try to manage it properly
                return DeltaResult.AmountExceedsStackCount;
            }

            return new DeltaResult(DeltaAction.TurnMoneyIntoItemStackAmount(sourceInventory, targetInventory,
                targetSlotIndex,
                ((ulong)remainingAmount) * coinType.GetMultiplierForCoinType()));
        }
    }
}
