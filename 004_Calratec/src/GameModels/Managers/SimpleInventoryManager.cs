/*
 * Handles the player's inventory actions on the client. Most of them build a delta plan with
 * InventoryDeltaEngine or ComplexInventoryDeltaEngine, apply it locally through
 * ClientInventoryApplyBridge, play a sound and then send the same actions to the server. If
 * planning or local applying fails, the method returns before anything is sent. An occupied trash
 * slot is first cleared locally and then sent through PlayerCharactersService as a trash-and-apply
 * message. LootAll, DropMoney and the cheat only send requests, and the equipment inventory is
 * refused by an assertion that throws.
 */
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Inventory;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Helpers;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Models;
using Shared.Models.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calratec.GameModels.Managers;
public static class SimpleInventoryManager
{

    #region Swap And Stack

    /// <summary>
    /// Both inventories must be active. The plan moves splitAmount from the source slot into the
    /// target slot.
    /// </summary>
    public static void SplitStack(Guid sourceInventoryId, Guid targetInventoryId, int splitAmount, int sourceIndex, int targetIndex)
    {
        if (!GameState.TryGetActiveInventory(sourceInventoryId, out var sourceInventory))
        {
            return;
        }

        if (!GameState.TryGetActiveInventory(targetInventoryId, out var targetInventory))
        {
            return;
        }

        // Dropping onto an occupied trash slot replaces the item in it instead of planning a
        // normal move.
        if (targetInventory.Model.InventoryType == InventoryType.Trash && targetInventory.Model.InventorySlots[targetIndex] != null)
        {
            EmptyTrashAndSplitStack(sourceInventory, targetInventory, sourceIndex, targetIndex, splitAmount);
            return;
        }

        // construct move plan

        var result = InventoryDeltaEngine.MoveAmount(sourceInventory.Model, sourceIndex, targetInventory.Model, targetIndex, splitAmount);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(SplitStack)}: Result was {result}");
            return;
        }

        // The local apply comes before the send, so a plan that cannot be applied on the client is
        // never sent.
        if (!InventoryApplyEngine.TryApplyAction(ClientInventoryApplyBridge.Instance, result.Action))
        {
            return;
        }

        PlaySound(sourceInventory, sourceIndex, targetInventory, targetIndex);

        SimpleInventoryService.Send_InventoryApplyDelta(new InventoryApplyDeltaMessage()
        {
            Action = result.Action
        });
    }

    #endregion

    #region Move or Add item instances

    /// <summary>
    /// Only checks locally whether looting can do anything, then hands the whole loot to the
    /// server. No plan is applied on the client.
    /// </summary>
    public static void LootAll(SimpleInventory sourceInventory, SimpleInventory targetInventory, SimpleInventory equipmentInventory, LootAllStrategy lootStrategy)
    {
        ASSERT_NOT_EQUIPMENT_INVENTORY(sourceInventory.Model.Id, targetInventory.Model.Id);

        // Check if any item or money can be moved (or stacked) into the target inventory
        // in the best case send to the server and let him do the work, so we have no delay

        var somethingCanBeLooted = false;
        // The loop stops at the first empty source slot or at a money slot the target can take.
        // When an item fits, it sets the flag and keeps scanning.
        foreach (var slot in sourceInventory.Model.InventorySlots)
        {
            if (slot is null)
            {
                somethingCanBeLooted = true;
                break;
            }

            if (targetInventory.Model.AcceptsMoney() && slot.IsMoney())
            {
                somethingCanBeLooted = true;
                break;
            }

            if (InventoryHelper.CanAddItemAmount(targetInventory.Model, slot.Data, slot.StackCount, true, out var _))
            {
                somethingCanBeLooted = true;
            }
        }

        if (somethingCanBeLooted)
        {
            // No slot index is given, so PlaySound plays its loot sound for any loot source.
            PlaySound(sourceInventory, null, targetInventory, null);
            var msg = new LootAllMessage()
            {
                SourceInventoryId = sourceInventory.Model.Id,
                TargetInventoryId = targetInventory.Model.Id,
                EquipmentInventoryId = equipmentInventory?.Model.Id,
                AllowPartialStack = true,
                Strategy = lootStrategy
            };
            SimpleInventoryService.SendLootAll(msg);
        }
    }

    /// <summary>
    /// Only builds the plan and plays the sound. It neither applies nor sends the actions, and the
    /// caller receives the result even when it is not Ok.
    /// </summary>
    public static DeltaComplexResult MoveItemsFromInventoryToInventory(SimpleInventory sourceInventory, SimpleInventory targetInventory, IReadOnlyCollection<ItemAmount> moveItems, bool allowPartialStack = false, ulong? specialMoveMoneyAmount = null)
    {
        ASSERT_NOT_EQUIPMENT_INVENTORY(sourceInventory.Model.Id, targetInventory.Model.Id);

        // construct move plan

        var result = ComplexInventoryDeltaEngine.MoveItemAmountsFromInventoryToInventory(moveItems, sourceInventory.Model, targetInventory.Model, specialMoveMoneyAmount, allowPartialStack);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(MoveItemsFromInventoryToInventory)}: Result was {result}");
            return result;
        }

        PlaySound(sourceInventory, null, targetInventory, null);

        return result;
    }

    /// <summary>
    /// Loots one slot, and may use the equipment inventory if one is given. All resulting actions
    /// are applied locally as a batch before the batch is sent.
    /// </summary>
    public static bool AddItemFromSourceAction(SimpleInventory sourceInventory, int sourceIndex, SimpleInventory targetInventory, SimpleInventory equipmentInventory = null, bool allowPartialStack = true)
    {
        ASSERT_NOT_EQUIPMENT_INVENTORY(sourceInventory.Model.Id, targetInventory.Model.Id);

        // construct move plan

        var result = ComplexInventoryDeltaEngine.LootItem(sourceInventory.Model, sourceIndex, targetInventory.Model, allowPartialStack, equipmentInventory?.Model);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(AddItemFromSourceAction)}: Result was {result.Result}");
            return false;
        }

        if (!InventoryApplyEngine.TryApplyManyActions(ClientInventoryApplyBridge.Instance, result.Actions))
        {
            return false;
        }

        PlaySound(sourceInventory, null, targetInventory, null);

        SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
        {
             Actions = result.Actions
        });

        return true;
    }

    /// <summary>
    /// A null item counts as addable because there is nothing to place.
    /// </summary>
    public static bool CanAddItemInstance(SimpleInventory targetInventory, ItemInstanceModel item, bool allowPartialStack = false)
    {
        if (item is null)
        {
            return true; // done
        }

        return InventoryHelper.CanAddItemInstance(targetInventory.Model, item, allowPartialStack, out var _);
    }

    #endregion

    #region Move between same inventory 

    /// <summary>
    /// Dropping a slot onto itself returns false early. Otherwise this follows the same plan, apply
    /// locally and send path as SplitStack.
    /// </summary>
    public static bool ItemSwapAction(Guid sourceInventoryId, int sourceSlotIndex, Guid targetInventoryId, int targetSlotIndex)
    {
        if (sourceInventoryId == targetInventoryId && sourceSlotIndex == targetSlotIndex)
        {
            return false;
        }

        // Ensure active: player has access to this inventory

        if (!GameState.TryGetActiveInventory(sourceInventoryId, out var sourceInventory))
        {
            return false;
        }

        if (!GameState.TryGetActiveInventory(targetInventoryId, out var targetInventory))
        {
            return false;
        }

        // An occupied trash slot switches to the path that discards the old item.
        if (targetInventory.Model.InventoryType == InventoryType.Trash && targetInventory.Model.InventorySlots[targetSlotIndex] != null)
        {
            return EmptyTrashAndSwapInItem(sourceInventory, targetInventory, sourceSlotIndex, targetSlotIndex);
        }

        // construct move plan

        var result = InventoryDeltaEngine.SwapSlots(sourceInventory.Model, sourceSlotIndex, targetInventory.Model, targetSlotIndex);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(CanAddItemInstance)}: Result was {result}");
            return false;
        }

        if(!InventoryApplyEngine.TryApplyAction(ClientInventoryApplyBridge.Instance, result.Action))
        {
            return false;
        }

        PlaySound(sourceInventory, sourceSlotIndex, targetInventory, targetSlotIndex);

        SimpleInventoryService.Send_InventoryApplyDelta(new InventoryApplyDeltaMessage()
        {
            Action = result.Action
        });

        return true;
    }

    /// <summary>
    /// Swaps an item into an occupied trash slot. The old trash item is dropped from the slot
    /// rather than swapped back to the source.
    /// </summary>
    public static bool EmptyTrashAndSwapInItem(SimpleInventory sourceInventory, SimpleInventory trashInventory, int sourceSlotIndex, int trashSlotIndex)
    {
        // Remove old item
        var oldItem = trashInventory.Model.InventorySlots[trashSlotIndex];
        // Clearing the slot first makes SwapSlots see an empty target.
        trashInventory.Model.InventorySlots[trashSlotIndex] = null;

        // construct swap plan

        var result = InventoryDeltaEngine.SwapSlots(sourceInventory.Model, sourceSlotIndex, trashInventory.Model, trashSlotIndex);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(CanAddItemInstance)}: Result was {result}");
            // On failure the cleared item is put back, so the trash is left as it was.
            trashInventory.Model.InventorySlots[trashSlotIndex] = oldItem; // back to old
            return false;
        }

        PlaySound(sourceInventory, sourceSlotIndex, trashInventory, trashSlotIndex);

        // Sent as a trash message, with no TryApplyAction call here.
        PlayerCharactersService.Send_PlayerTrashItemAndApplyDelta(new PlayerTrashItemAndApplyDeltaMessage()
        {
            DeltaActions = [result.Action]
        });

        return true;
    }

    /// <summary>
    /// Same steps as EmptyTrashAndSwapInItem, but it moves splitAmount instead of swapping the
    /// whole slot.
    /// </summary>
    private static bool EmptyTrashAndSplitStack(SimpleInventory sourceInventory, SimpleInventory trashInventory, int sourceSlotIndex, int trashSlotIndex, int splitAmount)
    {
        // Remove old item
        var oldItem = trashInventory.Model.InventorySlots[trashSlotIndex];
        trashInventory.Model.InventorySlots[trashSlotIndex] = null;

        // construct move plan

        var result = InventoryDeltaEngine.MoveAmount(sourceInventory.Model, sourceSlotIndex, trashInventory.Model, trashSlotIndex, splitAmount);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(SplitStack)}: Result was {result}");
            trashInventory.Model.InventorySlots[trashSlotIndex] = oldItem; // back to old
            return false;
        }

        PlaySound(sourceInventory, sourceSlotIndex, trashInventory, trashSlotIndex);

        PlayerCharactersService.Send_PlayerTrashItemAndApplyDelta(new PlayerTrashItemAndApplyDeltaMessage()
        {
            DeltaActions = [result.Action]
        });

        return true;
    }

    #endregion

    #region Modifications

    /// <summary>
    /// Each requested amount is compared with the inventory's total count of that id. An empty
    /// array returns true.
    /// </summary>
    public static bool CanRemoveItems(SimpleInventory inventory, ItemAmount[] itemAmounts)
    {
        foreach (var itemAmount in itemAmounts)
        {
            if (inventory.Model.GetItemCount(itemAmount.ItemId) < itemAmount.Amount)
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    #region Helper

    /// <summary>
    /// Throws when either id is the local player's equipment inventory. Callers run it before
    /// planning anything.
    /// </summary>
    private static void ASSERT_NOT_EQUIPMENT_INVENTORY(Guid sourceInventoryId, Guid targetInventoryId)
    {
        if (GameState.LocalPlayer.Inventory.EquipmentInventoryId == sourceInventoryId
            || GameState.LocalPlayer.Inventory.EquipmentInventoryId == targetInventoryId)
        {
            throw new IxbelioDevelopmentException("Use EquipmentManager instead.");
        }
    }

    private static void ASSERT_NOT_EQUIPMENT_INVENTORY(Guid sourceInventoryId)
    {
        if (GameState.LocalPlayer.Inventory.EquipmentInventoryId == sourceInventoryId)
        {
            throw new IxbelioDevelopmentException("Use EquipmentManager instead.");
        }
    }

    #endregion

    public static void AddItemCheat(string id, int count, string auraId)
    {
        SimpleInventoryService.SendAddItemCheat(id, count, auraId);
    }

    #region Money

    /// <summary>
    /// Rejects a zero amount, a move within one inventory, inventories missing from
    /// ActiveInventories and a trash target.
    /// </summary>
    public static bool MoneySwapAction(Guid sourceInventoryId, ulong coinAmount, int coinType, Guid targetInventoryId, int slotIndex, bool allowPartialStack = true)
    {
        if (coinAmount == 0)
        {
            return false;
        }

        if (sourceInventoryId == targetInventoryId)
        {
            return false;
        }

        // Get inventory from active list

        if (!GameState.ActiveInventories.TryGetValue(sourceInventoryId, out var sourceInventory))
        {
            return false;
        }

        // Get inventory from active list

        if (!GameState.ActiveInventories.TryGetValue(targetInventoryId, out var targetInventory))
        {
            return false;
        }

        if (targetInventory.Model.InventoryType is InventoryType.Trash)
        {
            return false;
        }

        // The amount is capped at the coin type's maximum item stack. For example, if that maximum
        // is 100, then 150 coins are rejected, while 100 pass and are cast to int for the move.
        if (coinAmount > (ulong)MoneyHelper.GetMaxItemStackForCoinType(coinType))
        {
            WarningHelper.Warning("MoneySwapAction: Coin amount exceeded its item max stack");
            return false;
        }

        // move

        var result = InventoryDeltaEngine.MoveMoneyIntoItem(sourceInventory.Model, coinType, (int)coinAmount, targetInventory.Model, slotIndex, allowPartialStack);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(CanAddItemInstance)}: Result was {result}");
            return false;
        }

        if (!InventoryApplyEngine.TryApplyAction(ClientInventoryApplyBridge.Instance, result.Action))
        {
            return false;
        }

        // When the target has a money field, no slot index is passed on.
        PlaySound(sourceInventory, null, targetInventory, targetInventory.Model.HasMoneyField() ? null : slotIndex);

        SimpleInventoryService.Send_InventoryApplyDelta(new InventoryApplyDeltaMessage()
        {
            Action = result.Action
        });

        return true;
    }

    /// <summary>
    /// Requires a money value and at least droppedMoney of it. For example, holding 50 and dropping
    /// 20 sets the money to 30 locally before the drop is sent with its direction.
    /// </summary>
    public static void DropMoney(SimpleInventory inventory, ulong droppedMoney, float direction)
    {
        if (!inventory.Model.Money.HasValue)
        {
            WarningHelper.Warning("DropMoney: Inventory doesn't have any money defined");
            return;
        }

        if (droppedMoney > inventory.Model.Money.Value)
        {
            WarningHelper.Warning("DropMoney: Tried dropping more money than we have");
            return;
        }

        SimpleInventoryController.SetMoney(inventory, inventory.Model.Money.Value - droppedMoney);

        SimpleInventoryService.SendDropMoney(new DropMoneyMessage()
        {
            Direction = direction,
            DropAmount = droppedMoney,
            InventoryId = inventory.Model.Id
        });

        SoundPlayer.PlayEventOneShot("event:/items/coin_drop");
    }

    #endregion

    #region Quick Stack

    /// <summary>
    /// Moves every source stack whose item id already appears in the target. Money moves only when
    /// the target holds a money item and the source has a money field, and then the source's whole
    /// money value moves.
    /// </summary>
    public static void QuickStack(SimpleInventory sourceInventory, SimpleInventory targetInventory)
    {
        var containsMoney = false;
        var itemsInTargetInventory = new Dictionary<string, ItemAmount>(); // Collect all basedataids, so we can filter items which are already available
        foreach (var slot in targetInventory.Model.InventorySlots)
        {
            if (slot != null && !itemsInTargetInventory.ContainsKey(slot.BaseDataId))
            {
                itemsInTargetInventory.Add(slot.BaseDataId, new ItemAmount(slot.BaseDataId, 0));
                if (slot.Data.Flags.HasFlag(ItemFlag.Money))
                {
                    containsMoney = true;
                }
            }
        }

        // Add all items from source if the itemdata is available in the targetinventory

        foreach (var slot in sourceInventory.Model.InventorySlots)
        {
            if (slot != null && itemsInTargetInventory.ContainsKey(slot.BaseDataId))
            {
                // Adds up the source stacks for each id. For example, if the target holds wood and
                // the source has wood stacks of 5 and 3, wood reaches 8. Ids that are not in the
                // source stay at 0 and are filtered out below.
                itemsInTargetInventory[slot.BaseDataId] = new(slot.BaseDataId, itemsInTargetInventory[slot.BaseDataId].Amount + slot.StackCount);
            }
        }

        // Move available items from source to target inventory
        var result = MoveItemsFromInventoryToInventory(
            sourceInventory,
            targetInventory,
            itemsInTargetInventory.Values.Where(itemAmount => itemAmount.Amount > 0).ToArray(),
            allowPartialStack: true,
            specialMoveMoneyAmount: containsMoney && sourceInventory.Model.HasMoneyField() ? sourceInventory.Model.Money.Value : null);

        if (result.Result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(QuickStack)}: Result was {result.Result}");
            return;
        }

        // The planned actions go to the server in one batch.
        SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
        {
            Actions = result.Actions
        });
    }

    #endregion

    #region 

    /// <summary>
    /// Plays the loot sound only when the source is a loot inventory, and skips it when the given
    /// source slot holds money.
    /// </summary>
    private static void PlaySound(SimpleInventory sourceInventory, int? sourceIndex, SimpleInventory targetInventory, int? targetIndex)
    {
        if (sourceInventory.Model.InventoryType == InventoryType.Loot)
        {
            if (sourceIndex != null)
            {
                var item = sourceInventory.Model.InventorySlots[sourceIndex.Value];
                if (item != null && item.Data.Flags.HasFlag(ItemFlag.Money)) // money has handle its own way
                {
                    return;
                }
            }

            //hack
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_player_loot");
        }
    }

    #endregion

    #region Specific helper

    /// <summary>
    /// Moves splitValue from one slot only into stacks that already exist in the target. The engine
    /// collects the actions into the list, which is applied locally and then sent.
    /// </summary>
    public static void LootItemAmountIntoMoney(SimpleInventory sourceInventory, int sourceSlotIndex, SimpleInventory targetInventory, int splitValue)
    {
        // construct move plan

        List<DeltaAction> actions = [];
        var result = InventoryDeltaEngine.MoveAmountIntoExistingStacks(
            actions, 
            sourceInventory.Model, 
            sourceSlotIndex, 
            targetInventory.Model,
            splitValue, 
            out var _);

        if (result != InventoryResult.Ok)
        {
            WarningHelper.Warning($"{nameof(QuickStack)}: Result was {result}");
            return;
        }

        if (!InventoryApplyEngine.TryApplyManyActions(ClientInventoryApplyBridge.Instance, actions))
        {
            return;
        }

        SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
        {
            Actions = actions
        });

        SoundPlayer.PlayEventOneShot("event:/items/coin_pickup");
    }

    #endregion

    #region Sort

    /// <summary>
    /// The inventory must be active. When the sort helper returns null, nothing is sent, and
    /// otherwise its actions are sent as one batch.
    /// </summary>
    public static void SortInventory(Guid inventoryId)
    {
        if (!GameState.TryGetActiveInventory(inventoryId, out var inventory))
        {
            return;
        }

        var actions = InventorySortHelper.SortInventory(inventory.Model);
        if (actions == null)
        {
            return;
        }

        SimpleInventoryService.Send_InventoryApplyManyDelta(new InventoryApplyManyDeltaMessage()
        {
            Actions = actions
        });
    }

    #endregion
}
