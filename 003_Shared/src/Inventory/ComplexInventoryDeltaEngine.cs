/*
 * Builds inventory deltas for compound operations: moving listed amounts, looting one slot or all
 * slots, pulling from several inventories into one, and swapping equipment slots. Each public
 * method creates a DeltaTransaction over the inventories it is given, records moves, loots and
 * swaps on it by inventory index, and returns transaction.Build(). The index arguments follow the
 * order in which the inventories were passed to the transaction, so 0 is the first inventory, 1
 * the second and 2 the priority inventory when one is given. A failing step usually ends the
 * method early with the Build of what was recorded so far, while a few paths instead return a
 * fresh result that holds only an error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Models;
using Shared.Models.Items;

namespace Shared.Inventory;

public static class ComplexInventoryDeltaEngine
{
    public static DeltaComplexResult MoveItemAmountsFromInventoryToInventory(IReadOnlyCollection<ItemAmount> itemAmounts, SharedInventoryModel sourceInventory,
            SharedInventoryModel targetInventory, ulong? moveMoney, bool allowPartialStack)
    {
        DeltaTransaction transaction = new(sourceInventory, targetInventory);

        // Each amount is moved from inventory 0 to inventory 1, searching from the end of the
        // source. The first move that fails stops the loop, so later amounts and the money are not
        // attempted.
        foreach (ItemAmount itemAmount in itemAmounts)
        {
            if (!transaction.Move(0, itemAmount.Amount, itemAmount.ItemId, new SearchStrategy { StartInEnd = true }, allowPartialStack,
                    1))
            {
                return transaction.Build();
            }
        }

        if (moveMoney.HasValue)
        {
            // The bool returned by MoveMoney is not checked, so Build reports whatever the
            // transaction recorded for the money step.
            transaction.MoveMoney(0, moveMoney.Value, new SearchStrategy { StartInEnd = true }, allowPartialStack, 1);
        }

        return transaction.Build();
    }

   public static DeltaComplexResult LootAll(SharedInventoryModel sourceInventory,
            SharedInventoryModel targetInventory, bool allowPartialStack, LootAllStrategy strategy,
            SharedInventoryModel priorityInventory = null,
            bool allowPartialStackInPriority = false)
    {
        DeltaTransaction transaction;

        if (priorityInventory is not null)
        {
            transaction = new DeltaTransaction(sourceInventory, targetInventory, priorityInventory);
            
            // Empty source slots are skipped, so LootItem is only called for occupied slots.
            for (int i = 0; i < sourceInventory.InventorySlots.Length; i++)
            {
                ItemInstanceModel item = sourceInventory.InventorySlots[i];
                
                if (item is null)
                {
                    continue;
                }
                
                switch (strategy)
                {
                    case LootAllStrategy.Normal:
                        // The priority inventory (2) is listed ahead of the target (1) in the
                        // target list, and each gets its own partial-stack flag at the matching
                        // array position.
                        transaction.LootItem(0, i, [allowPartialStackInPriority, allowPartialStack], [2, 1]);
                        break;
                    case LootAllStrategy.OnlyPutAmmunitionInPriorityInventory:
                        // Under this strategy, only items whose equippable data marks them as
                        // Ammunition are offered to the priority inventory. Items with no
                        // Equippable data compare as null and go only to the target.
                        if (item.Data.Equippable?.EquipmentType == EquipmentType.Ammunition)
                        {
                            transaction.LootItem(0, i, [allowPartialStackInPriority, allowPartialStack], [2, 1]);
                        }
                        else
                        {
                            transaction.LootItem(0, i, allowPartialStack, 1);
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(strategy), strategy, null);
                }
            }
        }
        else
        {
            transaction = new DeltaTransaction(sourceInventory, targetInventory);
            
            // With no priority inventory, each occupied slot is looted into the target alone, and
            // a failed loot does not stop the loop.
            for (int i = 0; i < sourceInventory.InventorySlots.Length; i++)
            {
                if (sourceInventory.InventorySlots[i] is not null)
                {
                    transaction.LootItem(0, i, allowPartialStack, 1);
                }
            }
        }

        return transaction.Build();
    }
    
    public static DeltaComplexResult LootItem(SharedInventoryModel sourceInventory, int sourceSlotIndex, SharedInventoryModel targetInventory,
            bool allowPartialStack, SharedInventoryModel priorityInventory = null, bool allowPartialStackInPriority = false)
    {
        DeltaTransaction transaction;
        
        if (priorityInventory is not null)
        {
            transaction = new DeltaTransaction(sourceInventory, targetInventory, priorityInventory);
            // The flag and target arrays pair by position: priority (2) is given
            // allowPartialStackInPriority, and the target (1) is given allowPartialStack.
            transaction.LootItem(0, sourceSlotIndex, [allowPartialStackInPriority, allowPartialStack], [2, 1]);
        }
        else
        {
            transaction = new DeltaTransaction(sourceInventory, targetInventory);
            transaction.LootItem(0, sourceSlotIndex, allowPartialStack, 1);
        }

        return transaction.Build();
    }
    
    public static DeltaComplexResult Player_LootItemEquipment(SharedInventoryModel sourceInventory, int sourceSlotIndex, SharedInventoryModel targetInventory, int targetSlotIndex, int? extraEquipmentSlot)
    {
        //Player: target must have equipment applied if extra + is set!
        DeltaTransaction transaction = new(sourceInventory, targetInventory);
        
        // An empty source slot gives a Build with nothing recorded, and no swap is attempted.
        if (sourceInventory.InventorySlots[sourceSlotIndex] is null)
        {
            return transaction.Build();
        }
        
        if (extraEquipmentSlot.HasValue)
        {
            // The item in the target's extra equipment slot is first looted back into the source
            // without partial stacking. If that fails, the method returns before the swap.
            if (!transaction.LootItem(1, extraEquipmentSlot.Value, false, 0))
            {
                return transaction.Build();
            }
        }
        
        // The Swap result is not checked, so Build carries the swap's outcome.
        transaction.Swap(0, sourceSlotIndex, 1, targetSlotIndex);
        
        return transaction.Build();
    }

    public static DeltaComplexResult LootAllIntoMany(SharedInventoryModel[] allInventories, int sourceInventoryIndex, bool allowPartialStack)
    {
        // Only index 0 is accepted as the source, because the target list below is built as every
        // index after 0.
        if (sourceInventoryIndex != 0)
        {
            throw new NotImplementedException("I am lazy, please use source inventory index 0 /Robin");
        }
        
        DeltaTransaction transaction = new(allInventories);
        
        bool[] allowPartialStackForEach = new bool[allInventories.Length - 1];
        int[] targetIndices = new int[allInventories.Length - 1];
        
        // Every inventory after the source becomes a target, all with the same partial-stack flag.
        // For example, 4 inventories give targetIndices [1, 2, 3].
        for (int i = 0; i < allInventories.Length - 1; i++)
        {
            allowPartialStackForEach[i] = allowPartialStack;
            targetIndices[i] = i + 1;
        }
        
        bool hadSuccess = false;
        
        SharedInventoryModel sourceInventory = allInventories[sourceInventoryIndex];
        
        // Every source slot is passed to LootItem, including empty ones.
        for (int i = 0; i < sourceInventory.InventorySlots.Length; i++)
        {
            // Without partial stacking, the first failed slot ends the operation. With partial
            // stacking, failures are passed over and the loop continues.
            if (!transaction.LootItem(0, i, allowPartialStackForEach, targetIndices) && !allowPartialStack)
            {
                return transaction.Build();
            }
            
            hadSuccess = true;
        }
        
        DeltaComplexResult result = transaction.Build();
        
        // Because the early return only fires without partial stacking, hadSuccess is true here
        // whenever the source has at least one slot. With partial stacking, the built result is
        // therefore replaced by Success.
        if (hadSuccess && allowPartialStack)
        {
            result.Result = InventoryResult.Success;
        }
        
        return result;
    }
    
    public static DeltaComplexResult FulfillAmountsFromInventoriesToInventory(IReadOnlyCollection<ItemAmount> itemAmounts, SharedInventoryModel[] allInventories,
            int targetInventoryIndex, ulong? moveMoney, bool deductAmountsFromTarget, bool allowPartialStack)
    {
        // The target must be index 0, so its own count is handled before any source is visited in
        // the loops below.
        if (targetInventoryIndex != 0)
        {
            throw new NotImplementedException("I am lazy, please use target inventory index as the first index of the inventory array /Robin");
        }
        
        DeltaTransaction transaction = new(allInventories);

        foreach (ItemAmount itemAmount in itemAmounts)
        {
            // remainingAmount starts at the requested amount and shrinks as sources supply items.
            int remainingAmount = itemAmount.Amount;
            
            for (int i = 0; i < allInventories.Length; i++)
            {
                //Deduct amounts already in target from total amount
                if (i == targetInventoryIndex)
                {
                    if (deductAmountsFromTarget)
                    {
                        // When deducting, items already in the target count toward the request.
                        // For example, a request of 10 with 3 in the target leaves 7 to pull from
                        // sources. A request of 5 with 7 in the target breaks out with nothing
                        // moved.
                        int cntInTarget = allInventories[targetInventoryIndex].GetItemCount(itemAmount.ItemId);
                        
                        if (cntInTarget >= remainingAmount)
                        {
                            remainingAmount = 0;
                            break;
                        }
                        
                        remainingAmount -= cntInTarget;
                    }
                    
                    continue;
                }
                
                (int restAmount, bool success) = transaction.Move_ReturnRest(i, remainingAmount, itemAmount.ItemId, new SearchStrategy { StartInEnd = true }, targetInventoryIndex);
                
                if (!success)
                {
                    return transaction.Build();
                }
                
                // This leaves remainingAmount equal to restAmount. For example, with 10 remaining
                // and a rest of 4: 10 - (10 - 4) = 4.
                remainingAmount -= remainingAmount - restAmount;
                
                if (remainingAmount == 0)
                {
                    break;
                }
            }
            
            // A shortfall after all sources are tried gives a bare InsufficientItemsInSources
            // result without the transaction's recorded moves. With partial stacking, the method
            // continues with the next item instead.
            if (remainingAmount > 0 && !allowPartialStack)
            {
                return new DeltaComplexResult { Result = InventoryResult.InsufficientItemsInSources };
            }
        }
        
        if (moveMoney.HasValue)
        {
            ulong remainingMoney = moveMoney.Value;
            
            for (int i = 0; i < allInventories.Length; i++)
            {
                // Unlike the item loop, this branch checks the flag first and skips the target
                // entirely when deduction is off.
                if (i == targetInventoryIndex)
                {
                    if (!deductAmountsFromTarget)
                    {
                        continue;
                    }
                    
                    ulong cntInTarget = allInventories[targetInventoryIndex].GetMoneyCount();
                    
                    if (cntInTarget >= remainingMoney)
                    {
                        remainingMoney = 0;
                        break;
                    }
                    
                    remainingMoney -= cntInTarget;
                    
                    continue;
                }
                
                (ulong restAmount, bool success) = transaction.MoveMoney_ReturnRest(i, remainingMoney, new SearchStrategy { StartInEnd = true }, targetInventoryIndex);
                
                if (!success)
                {
                    return transaction.Build();
                }
                
                // MoveMoney_ReturnRest returns what is still missing, so it replaces the remaining
                // money directly.
                remainingMoney = restAmount;
                
                if (remainingMoney == 0)
                {
                    break;
                }
            }
            
            if (remainingMoney > 0 && !allowPartialStack)
            {
                return new DeltaComplexResult { Result = InventoryResult.InsufficientMoneyInSources };
            }
        }

        return transaction.Build();
    }
    
    public static DeltaComplexResult LootAllFromMany(SharedInventoryModel[] allInventories, int targetInventoryIndex, bool allowPartialStack)
    {
        // The target must be the last inventory, so every earlier index is treated as a source.
        if (targetInventoryIndex != allInventories.Length - 1)
        {
            throw new NotImplementedException("I am lazy, please use target inventory index as the last index of the inventory array /Robin");
        }
        
        // ToArray gives the transaction its own array of the same inventory references.
        DeltaTransaction transaction = new(allInventories.ToArray());

        for (int i = 0; i < allInventories.Length - 1; i++)
        {
            SharedInventoryModel inventory = allInventories[i];
            
            for (int j = 0; j < inventory.InventorySlots.Length; j++)
            {
                // Each slot of each source, empty or not, is looted into the target, and the first
                // failure ends the whole operation.
                if (!transaction.LootItem(i, j,  allowPartialStack, targetInventoryIndex))
                {
                    return transaction.Build();
                }
            }
        }

        return transaction.Build();
    }
    
    public static DeltaComplexResult Equipment_SimultaneousSwap(
            SharedInventoryModel sourceInventory, SharedInventoryModel targetInventory,
            int[] sourceIndices, int[] targetIndices)
    {
        DeltaTransaction transaction = new(sourceInventory, targetInventory);
        
        // Holds the source indices whose pair is settled, either swapped or both slots empty.
        HashSet<int> masterSwaps = new(sourceIndices.Length);
        
        // Pairs are retried in up to sourceIndices.Length passes, so a swap that fails because of
        // another slot's contents can succeed after that pair is done. For example, with 3 pairs,
        // pass one may settle two and pass two the third. Looping stops early once every pair is
        // settled.
        for (int i = 0; masterSwaps.Count != sourceIndices.Length && i < sourceIndices.Length; i++)
        {
            for (int j = 0; j < sourceIndices.Length; j++)
            {
                int sourceIndex = sourceIndices[j];
                int targetIndex = targetIndices[j];
                
                if (masterSwaps.Contains(sourceIndex))
                {
                    continue;
                }
                
                // A pair where both slots are empty is counted as settled without recording a
                // swap.
                if ((sourceInventory.InventorySlots[sourceIndex] is null && targetInventory.InventorySlots[targetIndex] is null)
                    || transaction.Swap(0, sourceIndex, 1, targetIndex))
                {
                    masterSwaps.Add(sourceIndex);
                }
            }
        }
        
        // If any pair is still unsettled, the result is a bare TargetRejectsItem. Repeated source
        // indices are counted once in the set, so they also end here because Count cannot reach
        // the array length.
        if (masterSwaps.Count != sourceIndices.Length)
        {
            return new DeltaComplexResult { Result = InventoryResult.TargetRejectsItem };
        }
        
        return transaction.Build();
    }
}
