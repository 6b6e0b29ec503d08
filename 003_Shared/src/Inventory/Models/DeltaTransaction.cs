/*
 * Plans inventory moves on private copies of the given inventories and records them as
 * DeltaActions. Callers address the copies by their position in the constructor arguments. Each
 * operation gets actions from InventoryDeltaEngine, adds them to Actions, and applies the new ones
 * to the copies through ApplyActions, so later steps see the effects of earlier ones. Build
 * returns the actions with the last engine result. SlotsEnumerator sets the order in which source
 * slots are searched.
 */
using System.Diagnostics.CodeAnalysis;
using Shared.Data;
using Shared.Helpers;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Exceptions;
using Shared.Inventory.InventoryApplyBridge;
using Shared.Interfaces;
using Shared.Models.Items;

namespace Shared.Inventory.Models;

public class DeltaTransaction
{
    /// <summary>
    /// Every planned action in order; entries before _nextActionIndex have already been applied to
    /// Inventories.
    /// </summary>
    public readonly List<DeltaAction> Actions;
    public readonly int Length;
    /// <summary>
    /// Clones in constructor argument order; all later reads and applies use these rather than the
    /// originals.
    /// </summary>
    public readonly SharedInventoryModel[] Inventories;
    /// <summary>
    /// Outcome of the most recent engine call; Build reports it when no apply failed.
    /// </summary>
    private InventoryResult _result;
    /// <summary>
    /// Set once any recorded action fails to apply, and never cleared.
    /// </summary>
    private bool _actionsHasFailed;
    private int _nextActionIndex;

    public DeltaTransaction(params SharedInventoryModel[] inventories)
    {
        Actions = new List<DeltaAction>();
        Length = inventories.Length;
        Inventories = new SharedInventoryModel[Length];

        for(int inventoryIndex = 0; inventoryIndex < Length; inventoryIndex++)
        {
            Inventories[inventoryIndex] = CloneInventory(inventories[inventoryIndex]);
        }

    }

    /// <summary>
    /// Fails on an engine error. Otherwise it succeeds when everything moved, or when
    /// allowPartialStack is set and at least one item moved.
    /// </summary>
    public bool Move(int sourceInventoryIndex, int amount, string itemDataId, SearchStrategy sourceSearchStrategy, bool allowPartialStack, int targetInventoryIndex) 
    {
        (int restAmount, bool isValid) = Move_ReturnRest(sourceInventoryIndex, amount, itemDataId, sourceSearchStrategy, targetInventoryIndex);

        // An engine failure returns false at once, even though actions recorded for earlier stacks
        // stay in Actions.
        if(!isValid)
            return false;
        
        // Example: asked for 10 with 3 left over, this is true only with allowPartialStack; with
        // all 10 left over it is false either way.
        return restAmount == 0 || (allowPartialStack && restAmount < amount);

    }

    /// <summary>
    /// Takes matching source stacks in search order. For each one it first tops up existing target
    /// stacks through the engine, which adds its own actions, then puts what is left of that stack
    /// into one empty target slot, applying actions after each step. Example: 10 wanted and the
    /// first stack holds 6; existing stacks take 4, 2 go to an empty slot, and 4 remain for the
    /// next stack.
    /// </summary>
    public (int restAmount, bool isValid) Move_ReturnRest(int sourceInventoryIndex, int amount, string itemDataId, SearchStrategy sourceSearchStrategy, int targetInventoryIndex)
    {
        int restAmount = amount;

        SharedInventoryModel sourceInventory = Inventories[sourceInventoryIndex];
        SharedInventoryModel targetInventory = Inventories[targetInventoryIndex];


        // The do-while reads a slot before any check, so an inventory with no slots makes Index
        // throw on the first pass.
        SlotsEnumerator slotsEnumerator = new(sourceInventory, sourceSearchStrategy);
        do
        {
            int sourceSlotIndex = slotsEnumerator.Index();

            ItemInstanceModel? currentItem = sourceInventory.InventorySlots[sourceSlotIndex];

            // A continue inside the do-while still runs the loop condition, so the enumerator
            // advances past skipped slots.
            if(currentItem == null || currentItem.BaseDataId != itemDataId)
                continue;

            int currentAmount = Math.Min(restAmount, currentItem.StackCount);

            if(currentAmount == 0)
                continue;

            // Add to existing stacks

            _result = InventoryDeltaEngine.MoveAmountIntoExistingStacks(Actions, sourceInventory, sourceSlotIndex, targetInventory, currentAmount, out int amountMoved);

            // On failure the whole amount is reported as rest, though actions recorded for earlier
            // stacks stay in Actions and on the clones.
            if(_result != InventoryResult.Success)
                return (amount, false);
            
            
            if(amountMoved > 0)
            {
                currentAmount -= amountMoved;
                restAmount -= amountMoved;

                ApplyActions();
            }

            

            if (restAmount != 0 && currentAmount > 0)
            {
                bool actionsAdded = false;

                // Add to new stack

                if(targetInventory.FilterAcceptsItem(currentItem))
                {
                    // Uses the first empty slot in index order that accepts the item, and only one
                    // new slot per source stack.
                    for(int i =0; i < targetInventory.InventorySlots.Length; i++)
                    {
                        if(targetInventory.InventorySlots[i] != null)
                            continue;

                        if(!targetInventory.SlotAcceptsItem(currentItem, i))
                            continue;

                        DeltaResult deltaResult = InventoryDeltaEngine.MoveAmount(sourceInventory, sourceSlotIndex, targetInventory, i, currentAmount);

                        _result = deltaResult.Result;

                        if(_result != InventoryResult.Success)
                            return (amount, false);

                        actionsAdded = true;
                        Actions.Add(deltaResult.Action);
                        restAmount -= currentAmount;

                        break;

                    }
                }

                if(actionsAdded)
                    ApplyActions();
            }


            // continue searching if restAmount != 0
        } while (restAmount > 0 && slotsEnumerator.Increment());

        // The new-slot step moves at most what is still wanted, so a negative rest means the
        // engine reported moving more than it was asked to.
        if(restAmount < 0)
            throw new InventoryDeltaException("Move: Amount was less than 0. Something has gone wrong.");

        return (restAmount, true);
    }

    private bool VerifyNoActionsHaveBeenAdded()
    {
        return _nextActionIndex == Actions.Count;
    }

    public bool MoveMoney(int sourceInventoryIndex, ulong moneyAmount, SearchStrategy sourceSearchStrategy, bool allowPartialStack, int targetInventoryIndex)
    {
        (ulong restMoneyAmount, bool isValid) = MoveMoney_ReturnRest(sourceInventoryIndex, moneyAmount, sourceSearchStrategy, targetInventoryIndex);

        if(!isValid)
            return false;
        
        // Unlike Move, allowPartialStack returns true here even when no money moved at all.
        return restMoneyAmount == 0 || allowPartialStack;
    }

    /// <summary>
    /// Moves up to moneyAmount from the source to the target, between money fields and coin items
    /// as each inventory holds its money. Coins are moved whole, largest first, so an amount that
    /// only a larger coin could pay (50 with only a coin of 100) stays in the rest. On an engine
    /// error the full amount is reported as rest; what was recorded before stays in Actions.
    /// </summary>
    public (ulong restMoneyAmount, bool isValid) MoveMoney_ReturnRest(int sourceInventoryIndex, ulong moneyAmount, SearchStrategy sourceSearchStrategy, int targetInventoryIndex)
    {
        SharedInventoryModel sourceInventory = Inventories[sourceInventoryIndex];
        SharedInventoryModel targetInventory = Inventories[targetInventoryIndex];
        ulong restMoneyAmount = moneyAmount;

        // The source keeps money in a field: take at most its balance, then either move it field
        // to field or pay it out as coin items.
        if (sourceInventory.HasMoneyField())
        {
            ulong available = Math.Min(restMoneyAmount, sourceInventory.Money!.Value);

            if (targetInventory.HasMoneyField())
            {
                if (available > 0)
                {
                    Actions.Add(DeltaAction.MoveMoney(sourceInventory, targetInventory, available));
                    restMoneyAmount -= available;
                }
            }
            else
            {
                // Splits the available value into a count per coin type and places each type as
                // items in the target, starting with the largest type.
                Span<int> coins = stackalloc int[SharedGlobals.MaxCoinTypes];
                MoneyHelper.CreateCoinsArrayForMoney(available, coins);

                for (int coinType = SharedGlobals.MaxCoinTypes - 1; coinType >= 0; coinType--)
                {
                    if (coins[coinType] == 0)
                        continue;

                    _result = InventoryDeltaEngine.MoveCoinTypeIntoItems(Actions, sourceInventory, coinType, coins[coinType], targetInventory, out ulong movedMoneyAmount);

                    if (_result != InventoryResult.Success)
                        return (moneyAmount, false);

                    // Only what the engine reports as moved leaves the rest, so coins the target
                    // cannot hold stay counted in restMoneyAmount.
                    restMoneyAmount -= movedMoneyAmount;
                    ApplyActions();
                }
            }

            // Applies the field-to-field action; in the coin branch every action has already been
            // applied, so nothing is left to apply there.
            ApplyActions();
            return (restMoneyAmount, true);
        }

        // The source holds money only as coin items: for each type, largest first, ask for as many
        // whole coins as fit in the rest. Example: with a rest of 250 and a type worth 100,
        // coinsWanted is 2 and the other 50 is left to smaller types.
        for (int coinType = SharedGlobals.MaxCoinTypes - 1; coinType >= 0 && restMoneyAmount > 0; coinType--)
        {
            ulong multiplier = coinType.GetMultiplierForCoinType();
            ulong coinsWanted = restMoneyAmount / multiplier;

            if (coinsWanted == 0)
                continue;

            ulong movedMoneyAmount;

            if (targetInventory.HasMoneyField())
            {
                _result = InventoryDeltaEngine.MoveMoneyItemsIntoMoney_Coin(Actions, sourceInventory, sourceSearchStrategy, coinType,
                    coinsWanted * multiplier, targetInventory, out movedMoneyAmount, out _);

                if (_result != InventoryResult.Success)
                    return (moneyAmount, false);

                ApplyActions();
            }
            else
            {
                // Clamped because Move_ReturnRest counts items as int; that method applies its own
                // actions.
                int coinsToMove = (int)Math.Min(coinsWanted, int.MaxValue);
                (int restCoins, bool isValid) = Move_ReturnRest(sourceInventoryIndex, coinsToMove, coinType.GetCoinItemId(), sourceSearchStrategy, targetInventoryIndex);

                if (!isValid)
                    return (moneyAmount, false);

                // Coins actually moved times their value; for example, 2 wanted with 1 left over
                // counts one coin's value.
                movedMoneyAmount = (ulong)(coinsToMove - restCoins) * multiplier;
            }

            restMoneyAmount -= movedMoneyAmount;
        }

        return (restMoneyAmount, true);
    }

    /// <summary>
    /// Moves the whole stack in one slot: it tops up existing target stacks first, then swaps the
    /// remainder into the first empty slot that accepts it. An empty source slot counts as success,
    /// with nothing recorded.
    /// </summary>
    public bool LootItem(int sourceInventoryIndex, int sourceSlotIndex, bool allowPartialStack, int targetInventoryIndex)
    {
        SharedInventoryModel sourceInventory = Inventories[sourceInventoryIndex];
        SharedInventoryModel targetInventory = Inventories[targetInventoryIndex];

        ItemInstanceModel? sourceItem = sourceInventory.InventorySlots[sourceSlotIndex];

        if(sourceItem == null)
            return true;

        int amount = sourceItem.StackCount;
        int restAmount = amount;

        _result = InventoryDeltaEngine.MoveAmountIntoExistingStacks(Actions, sourceInventory, sourceSlotIndex, targetInventory, sourceItem.StackCount, out int amountMoved);

        if(_result != InventoryResult.Success)
            return false;
        
        
        if(amountMoved > 0)
        {
            ApplyActions();
            restAmount -= amountMoved;
        }

        

        if(restAmount != 0)
        {
            bool actionsAdded = false;

            if(targetInventory.FilterAcceptsItem(sourceItem))
            {
                // Add to new stack

                for(int targetSlotIndex = 0; targetSlotIndex < targetInventory.InventorySlots.Length; targetSlotIndex++)
                {
                    if(targetInventory.InventorySlots[targetSlotIndex] != null)
                        continue;

                    if(!targetInventory.SlotAcceptsItem(sourceItem, targetSlotIndex))
                        continue;

                    // The swap moves the entire remaining item into the empty slot, so the rest
                    // drops straight to 0.
                    DeltaResult deltaResult = InventoryDeltaEngine.SwapSlots(sourceInventory, sourceSlotIndex, targetInventory, targetSlotIndex);

                    _result = deltaResult.Result;

                    if(_result != InventoryResult.Success)
                        return false;

                    actionsAdded = true;
                    Actions.Add(deltaResult.Action);
                    restAmount = 0;

                    break;
                }
            }

            if(actionsAdded)
                ApplyActions();
        }
        

        if(restAmount < 0)
            throw new InventoryDeltaException("LootItem: Amount to move was less than 0. Something has gone wrong.");

        // Example: from a stack of 5, existing stacks took 2 and no empty slot was found; this
        // returns true only with allowPartialStack.
        if(allowPartialStack && amount - restAmount >= 1)
            return true;
        
        return restAmount == 0;
    }

    public bool Swap(int sourceInventoryIndex, int sourceSlotIndex, int targetInventoryIndex, int targetSlotIndex)
    {
        SharedInventoryModel sourceInventory = Inventories[sourceInventoryIndex];
        SharedInventoryModel targetInventory = Inventories[targetInventoryIndex];

        // On failure nothing is recorded, and _result keeps its previous value.
        DeltaResult deltaResult = InventoryDeltaEngine.SwapSlots(sourceInventory, sourceSlotIndex, targetInventory, targetSlotIndex);

        if(deltaResult.Result != InventoryResult.Success)
            return false;
        
        Actions.Add(deltaResult.Action);
        ApplyActions();

        return true;
    }

    /// <summary>
    /// Tries each target in order with the full amount and stops at the first success;
    /// allowPartialStack is read at the same index, so it needs at least as many entries as
    /// targetInventories.
    /// </summary>
    public bool Move(int sourceInventoryIndex, int amount, string itemDataId, SearchStrategy sourceSearchStrategy, ReadOnlySpan<bool> allowPartialStack, ReadOnlySpan<int> targetInventories)
    {
        if(targetInventories.Length == 0)
            return false;

        for(int i = 0; i < targetInventories.Length; i++)
        {
            int targetInventory = targetInventories[i];
            if(Move(sourceInventoryIndex, amount, itemDataId, sourceSearchStrategy, allowPartialStack[i], targetInventory))
                return true;
        }

        return false;
    }

    public bool LootItem(int sourceInventoryIndex, int slotIndex, ReadOnlySpan<bool> allowPartialStack, ReadOnlySpan<int> targetInventories)
    {
        if(targetInventories.Length == 0)
            return false;

        for(int i = 0; i < targetInventories.Length; i++)
        {
            int targetInventory = targetInventories[i];

            if(LootItem(sourceInventoryIndex, slotIndex, allowPartialStack[i], targetInventory))
                return true;
        }

        return false;
    }


    /// <summary>
    /// Applies every action from _nextActionIndex onward to the clones through the simulation
    /// bridge. The index advances even when an apply fails, so each action is tried once and a
    /// failure only sets _actionsHasFailed.
    /// </summary>
    private void ApplyActions()
    {
        while (_nextActionIndex < Actions.Count)
        {
            if(!InventoryApplyEngine.TryApplyAction(InventoryDeltaApplyBridge.GetInstance(Inventories), Actions[_nextActionIndex]))
                _actionsHasFailed = true;

            _nextActionIndex++;
        }        
    }



    /// <summary>
    /// Builds new item instances from item data looked up by id, so applying actions to the copy
    /// leaves the original item objects unchanged; the other inventory fields are assigned across
    /// as they are.
    /// </summary>
    private static SharedInventoryModel CloneInventory(SharedInventoryModel inventory)
    {
        ItemInstanceModel?[] clonedSlots = new ItemInstanceModel?[inventory.InventorySlots.Length];

        for(int slotIndex = 0; slotIndex < inventory.InventorySlots.Length; slotIndex++)
        {
            ItemInstanceModel? sourceItem = inventory.InventorySlots[slotIndex];

            if(sourceItem == null)
            {
                clonedSlots[slotIndex] = null;
                continue;
            }

            clonedSlots[slotIndex] = new ItemInstanceModel(ItemDataBase.GetItemDataOrMissing(sourceItem.BaseDataId))
            {
                Id = sourceItem.Id,
                StackCount = sourceItem.StackCount,
                InventoryId = sourceItem.InventoryId,
            };
        }

        return new SharedInventoryModel
        {
            Id = inventory.Id,
            InventorySlots = clonedSlots,
            Money = inventory.Money,
            InventoryType = inventory.InventoryType,
            SlotsFilter = inventory.SlotsFilter,
            Temporary = inventory.Temporary,
            FilterItemFlags = inventory.FilterItemFlags,
            Name = inventory.Name,
            OwnerEntityId = inventory.OwnerEntityId,
        };
    }

    /// <summary>
    /// A failed apply overrides the engine result; otherwise the last engine call's result is
    /// returned with the recorded actions.
    /// </summary>
    public DeltaComplexResult Build()
    {
        return new DeltaComplexResult()
        {
            Result = _actionsHasFailed ? InventoryResult.ActionsFailedInTransactionObject : _result,
            Actions = Actions,
        };   
    }

}



/// <summary>
/// Walks slot indices from 0 up to Length - 1, or from Length - 1 down to 0 when StartInEnd is set;
/// _iMax is the index just past the last one, either Length or -1. Example: 3 slots walked backward
/// give 2, 1, 0.
/// </summary>
public struct SlotsEnumerator
{
    private int _i;
    private readonly int _iMax;
    private readonly bool _increment;
    private readonly int _start;

    public SlotsEnumerator(SharedInventoryModel inventory, SearchStrategy searchStrategy)
    {
        _i = searchStrategy.StartInEnd ? inventory.InventorySlots.Length - 1 : 0;
        _start = _i;

        _iMax = searchStrategy.StartInEnd ? -1 : inventory.InventorySlots.Length;
        _increment = !searchStrategy.StartInEnd;
    }

    public void Reset()
    {
        if(_increment)
        {
            _i = 0;
            return;
        }

        _i = _start;
            
    }

    /// <summary>
    /// Throws once the walk has passed the end, and at once for an inventory with no slots.
    /// </summary>
    public int Index()
    {
        if((_increment && _i >= _iMax) || (!_increment && _i <= _iMax))
            throw new IndexOutOfRangeException();

        return _i;
    }

    public bool Increment()
    {
        if(_increment)
            _i++;

        else
            _i--;

        // Returns false when the step reaches the past-the-end index, so a do-while stops after
        // the last slot.
        return _i != _iMax;
    }

    public bool IsValid()
    {
        return _i != _iMax;
    }
}
