/*
 * Runs server-side inventory operations: crafting from ingredients, looting world items into
 * inventories or arrow equipment, adding, spending and removing items, dropping items and money
 * into the world, dumping an inventory into a new loot-only one, and renaming. Each mutating
 * method validates first, lets SimpleInventorySController change the state while collecting
 * changed slot indices in a HashSet, and then passes those indices to one of the
 * OnInventoryChanged variants. Those variants read the slots at send time, so they must run after
 * the change, and they broadcast through SimpleInventoryServerService. Two pieces of static state
 * are shared: _inventoryToIndexLookup, used by OnInventoriesChanged, and
 * InventoryHelper.BuildingChestOverrideFilter, which the add methods set for the duration of an
 * add and then reset to false.
 */
using DorleZa.Shared.Helpers;
using ObteRa.InventoryActions;
using ObteRa.Models.Quests.EventModels;
using ObteRa.MessageModels.Inventories;
using ObteRa.Models.Player;
using ObteRa.ServerControllers;
using ObteRa.Server.Network;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Helpers;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Inventory.Models;
using Shared.Messages;
using Shared.Models.Items;
using Shared.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static Shared.SharedGlobals;

namespace ObteRa.ServerManagers
{
    /// <summary>
    /// Stateless apart from the lookup field below; every public entry point looks up inventories
    /// and item instances through ServerGameState by id.
    /// </summary>
    public static class SimpleInventoryServerManager
    {
        /// <summary>
        /// Scratch map used only by OnInventoriesChanged: it maps each inventory in a batch to its
        /// position in the outgoing array and records whether its money goes out. It is cleared at
        /// the start of every call, so it only ever holds the entries of the latest batch.
        /// </summary>
        private static readonly Dictionary<Guid, (int ListenerBufferIndex, bool HadMoneyAmountChanged)> _inventoryToIndexLookup = new Dictionary<Guid, (int, bool)>();

        /// <summary>
        /// Both loot methods return Failed when the inventory, the world item's instance id or the
        /// instance itself can't be found, or when the controller add fails.
        /// </summary>
        public enum TryLootWorldItemResult
        {
            Failed, //Item couldn't be fully looted at all, because there are zero changes
            Partial, //Item is partially looted into inventory, but is still remaining in world
            Full //Item is fully looted (but possibly not fully added into inventory, if partially full)
        }
        /// <summary>
        /// Checks ownership and a non-empty stack first, then spends exactly one unit by instance
        /// id through TryExpendItem, which sends a single-slot update.
        /// </summary>
        public static bool TryExpendOneItem(ItemInstanceModel item, Guid inventoryId)
        {
            if (!CanExpendItem(item, inventoryId))
            {
                return false;
            }
            return TryExpendItem(inventoryId, item.Id, 1);
        }

        /// <summary>
        /// Only compares the item's own InventoryId and stack count; it doesn't look the inventory
        /// up, so an id with no inventory can still pass here and fail later.
        /// </summary>
        public static bool CanExpendItem(ItemInstanceModel item, Guid inventoryId)
        {
            if (item.InventoryId != inventoryId)
            {
                return false;
            }
            if (item.StackCount == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With a null sourceInventory, ingredients come from and the product goes to the same
        /// inventory. With a separate source, ingredients leave the source and the product lands in
        /// inventory. Both checks run before anything is changed.
        /// </summary>
        public static bool TryCraftItemRecipe(ItemRecipe itemRecipe, SharedInventoryModel inventory, SharedInventoryModel sourceInventory, int? slotId = null, Guid? playerCharacterId = null, bool allowPartialStack = false, int craftAmount = 1)
        {
            // Values below 1 are clamped with a warning, so a request for 0 or -3 crafts once.
            if (craftAmount < 1)
            {
                ServerWarningHelper.Warning("TryCraftItemRecipe: craftAmount was less than 1. Defaulting to 1");
                craftAmount = 1;
            }
            // Recorded before the fallback below overwrites sourceInventory, so the later branch
            // can still tell the two cases apart.
            bool sourceConnected = sourceInventory != null;
            if (sourceInventory == null)
            {
                sourceInventory = inventory;
            }

            if (!CanExpendItemIngredientsForRecipe(sourceInventory, itemRecipe, craftAmount))
            {
                return false;
            }

            // Room is checked for the full yield; for example, a recipe that gives 2 crafted 3
            // times needs room for 6.
            if (!InventoryHelper.CanAddItemAmount(inventory, itemRecipe.CraftedItemId, itemRecipe.CraftedAmount * craftAmount))
            {
                return false;
            }

            // One set gathers slots from every ingredient, so the source gets a single update
            // covering all of them.
            HashSet<int> sourceInventoryIndices = new HashSet<int>();
            foreach (var itemAmount in itemRecipe.ItemsAmounts)
            {
                // Each ingredient amount is scaled by craftAmount; 4 wood per craft times 3 crafts
                // spends 12.
                if (!SimpleInventorySController.ExpendItemAmount(sourceInventory, itemAmount.ItemId, itemAmount.Amount * craftAmount, sourceInventoryIndices))
                {
                    ServerWarningHelper.Warning("TryCraftItemRecipe: Failed expending items for " + itemAmount.ItemId);
                    return false;
                }
            }

            if (sourceConnected)
            {
                // The target gets its own index set because its slot numbers refer to a different
                // inventory.
                HashSet<int> targetInventoryIndices = new HashSet<int>();
                if (!SimpleInventorySController.TryAddItemAmount(inventory, itemRecipe.CraftedItemId, itemRecipe.CraftedAmount * craftAmount, null, allowPartialStack, slotId, targetInventoryIndices))
                {
                    ServerWarningHelper.Warning("TryCraftItemRecipe: Failed adding items in target inventory");
                    // The ingredients are already gone when the add fails, so the source update is
                    // still sent to show their removal.
                    OnInventoryChanged(sourceInventory.Id, sourceInventoryIndices);
                    return false;
                }
                OnInventoryChanged(inventory.Id, targetInventoryIndices);
                OnInventoryChanged(sourceInventory.Id, sourceInventoryIndices);
            }
            else
            {
                // Same inventory: the add writes into the set the spending already filled, so a
                // slot touched by both shows up once in one update.
                if (!SimpleInventorySController.TryAddItemAmount(inventory, itemRecipe.CraftedItemId, itemRecipe.CraftedAmount * craftAmount, null, allowPartialStack, slotId, sourceInventoryIndices))
                {
                    ServerWarningHelper.Warning("TryCraftItemRecipe: Failed adding items in inventory");
                    OnInventoryChanged(inventory.Id, sourceInventoryIndices);
                    return false;
                }
                OnInventoryChanged(inventory.Id, sourceInventoryIndices);
            }

            //event for quests
            OnPlayerCraftedItemEvent.Send(itemRecipe, playerCharacterId);

            // Reached only after the slot updates and the quest event have both gone out.
            return true;
        }
        /// <summary>
        /// Spends the ingredients and throws the product into the world at the character, as one or
        /// more world item stacks, instead of adding it to an inventory, so no capacity check is
        /// made.
        /// </summary>
        public static bool TryCraftItemRecipeAndDrop(ItemRecipe itemRecipe, SharedInventoryModel sourceInventory, Guid playerCharacterId, float throwDir, int craftAmount = 1)
        {

            if (craftAmount < 1)
            {
                ServerWarningHelper.Warning("TryCraftItemRecipe: craftAmount was less than 1. Defaulting to 1");
                craftAmount = 1;
            }
            // The item data supplies MaxStackSize for the stack split below; an unknown crafted id
            // fails before any ingredient is spent.
            ItemData itemData = ItemDataBase.GetItemDataOrNull(itemRecipe.CraftedItemId);

            if (itemData == null)
            {
                return false;
            }

            // The character supplies the throw origin, the world id and the owning player of the
            // spawned items.
            if (!ServerGameState.TryGetPlayerCharacter(playerCharacterId, out var character))
            {
                return false;
            }

            if (!CanExpendItemIngredientsForRecipe(sourceInventory, itemRecipe, craftAmount))
            {
                return false;
            }

            HashSet<int> sourceInventoryIndices = new HashSet<int>();
            foreach (var itemAmount in itemRecipe.ItemsAmounts)
            {
                if (!SimpleInventorySController.ExpendItemAmount(sourceInventory, itemAmount.ItemId, itemAmount.Amount * craftAmount, sourceInventoryIndices))
                {
                    ServerWarningHelper.Warning("TryCraftItemRecipe: Failed expending items for " + itemAmount.ItemId);
                    return false;
                }
            }

            // One update for every slot spent; it is sent before any item is spawned.
            OnInventoryChanged(sourceInventory.Id, sourceInventoryIndices);

            //event for quests. Send here because after expending the needed items
            OnPlayerCraftedItemEvent.Send(itemRecipe, playerCharacterId);


            //drop item
            void Drop(int amount)
            {
                // Skips the remainder call when the total divides evenly by the stack size.
                if (amount == 0)
                {
                    return;
                }
                // Every stack is thrown in the same direction with its own random power between
                // PlayerDropItemVelocity and 30 more than that.
                Vector3 throwVel = throwDir.DirectionToVector3();
                float throwPow = ServerGlobals.Random.NextFloat(PlayerDropItemVelocity, PlayerDropItemVelocity + 30);
                // Spawned 10 units above the character on the Z axis.
                Vector3 spawnLocation = character.Character.Position + new Vector3(0, 0, 10);
                WorldItemServerManager.SpawnNewItemAsWorldItem(itemData.Id, amount, spawnLocation, throwVel * throwPow, character.Character.WorldId, ownerPlayer: character.PlayerId);
            }

            // The total is split into full stacks plus a remainder; 25 items with MaxStackSize 10
            // gives 2 throws of 10, then one of 5.
            int throwTimes = (craftAmount * itemRecipe.CraftedAmount) / itemData.MaxStackSize;
            for (int i = 0; i < throwTimes; i++)
            {
                Drop(itemData.MaxStackSize);
            }
            // The remainder stack; it is 0 and skipped when the total is a multiple of the stack
            // size.
            Drop((craftAmount * itemRecipe.CraftedAmount) % itemData.MaxStackSize);



            return true;
        }
        /// <summary>
        /// Compares each ingredient's total count across the inventory with its amount times
        /// craftAmounts, and stops at the first shortfall. A recipe with no ingredients always
        /// passes.
        /// </summary>
        public static bool CanExpendItemIngredientsForRecipe(SharedInventoryModel inventory, ItemRecipe recipe, int craftAmounts = 1)
        {
            foreach (var itemAmount in recipe.ItemsAmounts)
            {
                var itemTotalAmount = inventory.GetItemCount(itemAmount.ItemId);
                if (itemTotalAmount < itemAmount.Amount * craftAmounts)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// First tries an all-or-nothing add of the whole world item instance, and falls back to a
        /// partial add that takes what fits. The result tells the caller which path succeeded.
        /// </summary>
        public static TryLootWorldItemResult TryLootWorldItemIntoInventory(WorldItemModel worldItem, Guid lootingEntityId, Guid inventoryId)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return TryLootWorldItemResult.Failed;
            }
            if (worldItem.ItemInstanceId == null)
            {
                return TryLootWorldItemResult.Failed;
            }
            if (!ServerGameState.TryGetItemInstance(worldItem.ItemInstanceId.Value, out var itemInstance))
            {
                return TryLootWorldItemResult.Failed;
            }

            HashSet<int> updatedIndices = new HashSet<int>();
            // The false flag asks whether the whole stack fits without splitting; only then is the
            // instance added in one go.
            if (InventoryHelper.CanAddItemInstance(inventory, itemInstance, false, out _))
            {
                if (!SimpleInventorySController.AddItemInstance(itemInstance, inventoryId, false,
                        updatedIndices, out ulong updatedMoneyAmount))
                {
                    return TryLootWorldItemResult.Failed;
                }
                // A coin item can change money without touching a slot, so a nonzero money amount
                // alone is enough to send. Passing inventory.Money makes OnInventoryChanged
                // include the current balance.
                if (updatedIndices.Count > 0 || updatedMoneyAmount != 0)
                {
                    OnInventoryChanged(inventoryId, updatedIndices, inventory.Money);
                }
                return TryLootWorldItemResult.Full;
            }
            //partial loot
            if (!SimpleInventorySController.AddItemInstance(itemInstance, inventoryId, true,
                     updatedIndices, out ulong updatedMoneyAmount2))
            {
                // The partial add failing means nothing could be taken at all.
                return TryLootWorldItemResult.Failed;
            }
            if (updatedIndices.Count > 0 || updatedMoneyAmount2 != 0)
            {
                OnInventoryChanged(inventoryId, updatedIndices, inventory.Money);
            }
            // Partial is returned whenever the partial add succeeds, even if no slot or money
            // changed.
            return TryLootWorldItemResult.Partial;
        }
        /// <summary>
        /// Arrows go to equipment first, with a full pass and then a partial pass. Whatever is left
        /// goes into the regular inventory, again full and then partial, so a Full result can
        /// follow a partial equipment pass.
        /// </summary>
        public static TryLootWorldItemResult TryLootWorldItemArrowsIntoEquipment(WorldItemModel worldItem, Guid lootingEntityId, Guid inventoryId, Guid equipmentInventoryId)
        {
            if (!ServerGameState.TryGetInventory(equipmentInventoryId, out var equipmentInventory))
            {
                return TryLootWorldItemResult.Failed;
            }
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return TryLootWorldItemResult.Failed;
            }
            if (worldItem.ItemInstanceId == null)
            {
                return TryLootWorldItemResult.Failed;
            }
            if (!ServerGameState.TryGetItemInstance(worldItem.ItemInstanceId.Value, out var itemInstance))
            {
                return TryLootWorldItemResult.Failed;
            }
            //try arrows into equipment
            HashSet<int> equipmentChangedIndices = new HashSet<int>();
            // The false flag requires the whole stack to fit in equipment; on success nothing is
            // left for the inventory.
            if (EquipmentServerManager.ArrowsWorldItem(itemInstance, equipmentInventoryId, false, equipmentChangedIndices))
            {
                if (equipmentChangedIndices.Count > 0)
                {
                    OnInventoryChanged(equipmentInventoryId, equipmentChangedIndices);
                }
                return TryLootWorldItemResult.Full;
            }

            // The partial pass leaves any remaining arrows on itemInstance for the inventory steps
            // below. Equipment slots changed by this pass are sent before the inventory steps.
            if (EquipmentServerManager.ArrowsWorldItem(itemInstance, equipmentInventoryId, true, equipmentChangedIndices))
            {
                // A partial pass that changed slots must still leave arrows behind, because an
                // emptied stack would have succeeded in the full pass above; an empty stack here
                // raises the exception.
                if (equipmentChangedIndices.Count > 0)
                {
                    // Reaching this throw means the full and partial equipment passes disagree
                    // about the same stack.
                    if (itemInstance.StackCount == 0)
                    {
                        throw new ServerSimpleInventoryException("This should've been caught in the above statement");
                    }
                    OnInventoryChanged(equipmentInventoryId, equipmentChangedIndices);
                }
            }

            //try into inventory
            HashSet<int> inventoryChangedIndices = new HashSet<int>();
            // From here on, the steps match TryLootWorldItemIntoInventory, applied to the stack
            // left after the equipment passes.
            if (InventoryHelper.CanAddItemInstance(inventory, itemInstance, false, out _))
            {
                if (!SimpleInventorySController.AddItemInstance(itemInstance, inventoryId, false,
                        inventoryChangedIndices, out ulong updatedMoneyAmount))
                {
                    return TryLootWorldItemResult.Failed;
                }
                if (inventoryChangedIndices.Count > 0 || updatedMoneyAmount != 0)
                {
                    OnInventoryChanged(inventoryId, inventoryChangedIndices, inventory.Money);
                }
                return TryLootWorldItemResult.Full;
            }
            //partial loot
            if (!SimpleInventorySController.AddItemInstance(itemInstance, inventoryId, true,
                     inventoryChangedIndices, out ulong updatedMoneyAmount2))
            {
                // Any equipment slots already sent above stay changed even when this step fails.
                return TryLootWorldItemResult.Failed;
            }
            if (inventoryChangedIndices.Count > 0 || updatedMoneyAmount2 != 0)
            {
                OnInventoryChanged(inventoryId, inventoryChangedIndices, inventory.Money);
            }
            return TryLootWorldItemResult.Partial;
        }

        /// <summary>
        /// Adds every item, partial stacks allowed, and returns true only when at least one slot
        /// or the money changed. A failed item does not stop the items after it.
        /// </summary>
        public static bool TryAddItemsToInventory(IEnumerable<(string itemId, int amount, string auraId)> items,
            Guid inventoryId, bool ignoreInventoryFilter)
        {
            // An unknown inventory returns false before the filter flag is touched.
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return false;
            }

            // Snapshot taken so the check after the loop can see money changed by added coin items
            // even when no slot changed.
            var initialMoneyAmount = inventory.Money;
            HashSet<int> updatedIndices = new HashSet<int>();
            // The static filter override applies to every add in the loop and is then set to
            // false, not back to the value it had before the call.
            InventoryHelper.BuildingChestOverrideFilter = ignoreInventoryFilter;

            foreach (var (itemId, amount, auraId) in items)
            {
                // The per-item result is ignored; only the shared index set and the money
                // comparison decide what is reported.
                SimpleInventorySController.TryAddItemAmount(inventory, itemId, amount, auraId, true, null, updatedIndices);
            }

            InventoryHelper.BuildingChestOverrideFilter = false;

            bool moneyChanged = initialMoneyAmount != inventory.Money;
            if (updatedIndices.Count == 0 && !moneyChanged)
            {
                return false;
            }
            // Money is included only when the balance actually moved; otherwise the update carries
            // null money.
            OnInventoryChanged(inventory.Id, updatedIndices, moneyChanged ? inventory.Money : null);
            return true;
        }
        /// <summary>
        /// Like TryAddItemsToInventory, but without aura ids, with the partial-stack choice left to
        /// the caller, with no result, and with no money check, so only changed slots trigger an
        /// update.
        /// </summary>
        public static void AddItemsToInventory(List<(string itemid, int amount)> items, Guid inventoryId, bool allowPartialStack, bool ignoreInventoryFilter)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return;
            }

            HashSet<int> updatedIndices = new HashSet<int>();
            InventoryHelper.BuildingChestOverrideFilter = ignoreInventoryFilter;

            foreach (var (itemId, amount) in items)
            {
                SimpleInventorySController.TryAddItemAmount(inventory, itemId, amount, null,
                    allowPartialStack, null, updatedIndices);
            }

            InventoryHelper.BuildingChestOverrideFilter = false;

            if (updatedIndices.Count == 0)
            {
                return;
            }
            OnInventoryChanged(inventory.Id, updatedIndices);
        }

        /// <summary>
        /// The controller reports the one slot it changed, and that slot alone is broadcast.
        /// </summary>
        public static bool TryExpendItem(Guid inventoryId, Guid itemInstanceId, int removeAmount, bool removeEvenIfNotEnough = false)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return false;
            }

            if (!SimpleInventorySController.TryExpendItem(inventory, itemInstanceId, removeAmount, removeEvenIfNotEnough,
                    out var updatedIndex))
            {
                return false;
            }

            OnInventoryChanged_SingleSlot(inventoryId, updatedIndex);
            return true;
        }


        /// <summary>
        /// Resolves a slot to the instance in it and delegates to the instance-id overload. An
        /// out-of-range index warns and an empty slot returns false, and neither changes anything.
        /// </summary>
        public static bool TryExpendItem(Guid inventoryId, int slotIndex, int removeAmount, bool removeEvenIfNotEnough = false)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return false;
            }

            if (slotIndex < 0 || slotIndex >= inventory.InventorySlots.Length)
            {
                ServerWarningHelper.Warning($"{nameof(TryExpendOneItem)}: Invalid slot index {slotIndex}");
                return false;
            }

            var item = inventory.InventorySlots[slotIndex];
            if (item == null)
            {
                return false;
            }

            return TryExpendItem(inventoryId, item.Id, removeAmount, removeEvenIfNotEnough);
        }

        /// <summary>
        /// Every message is checked against the current state before any removal, so one invalid
        /// message or unknown inventory rejects the whole batch with nothing changed.
        /// </summary>
        public static bool TryRemoveItemsFromInventories(IReadOnlyCollection<RemoveItemsFromInventoryMessage> messages)
        {
            // Check first
            foreach (var msg in messages)
            {
                if (!ServerGameState.TryGetInventory(msg.InventoryId, out var inventory))
                {
                    return false;
                }

                if (!SimpleInventorySController.CheckCanRemoveItems(msg, inventory))
                {
                    return false;
                }
            }

            // The controller applies all messages and returns the combined updates, which go out
            // as one batch.
            var updates = SimpleInventorySController.RemoveItemsFromInventories(messages);
            if (updates == null) // Returns null if failed
            {
                return false;
            }

            SimpleInventoryServerService.Send_InventoriesChanged(updates);
            return true;
        }
        /// <summary>
        /// Single-message form of the method above; a message with no removal arguments counts as
        /// success without calling the controller or sending anything.
        /// </summary>
        public static bool TryRemoveItems(RemoveItemsFromInventoryMessage msg)
        {
            if (!ServerGameState.TryGetInventory(msg.InventoryId, out var inventory))
            {
                return false;
            }

            if (!SimpleInventorySController.CheckCanRemoveItems(msg, inventory))
            {
                return false;
            }

            if (msg.RemoveItemsArgs.Length == 0)
            {
                return true;
            }
            var updates = SimpleInventorySController.RemoveItemsFromInventories(new[] { msg });
            if (updates == null) // Returns null if failed
            {
                return false;
            }
            SimpleInventoryServerService.Send_InventoriesChanged(updates);

            return true;
        }

        /// <summary>
        /// Resolves the inventory by id and wraps the add with the filter override, which is set to
        /// false again afterwards.
        /// </summary>
        public static bool TryAddItemAmounts(Guid inventoryId, string itemId, int amount, string auraId, bool allowPartialStack, int? targetSlotIndex, bool ignoreInventoryFilter = false)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return false;
            }

            InventoryHelper.BuildingChestOverrideFilter = ignoreInventoryFilter;
            bool result = TryAddItemAmount(inventory, itemId, amount, auraId, allowPartialStack, targetSlotIndex);
            InventoryHelper.BuildingChestOverrideFilter = false;
            return result;
        }
        /// <summary>
        /// When anything changed, the update carries inventory.Money whenever the inventory has a
        /// balance, even if only slots moved, because that value is non-null.
        /// </summary>
        public static bool TryAddItemAmount(SharedInventoryModel inventory, string itemId, int amount, string auraId, bool allowPartialStack, int? targetSlotIndex)
        {
            var initialMoneyAmount = inventory.Money;

            HashSet<int> updatedIndices = new HashSet<int>();
            if (!SimpleInventorySController.TryAddItemAmount(inventory, itemId, amount, auraId, allowPartialStack, targetSlotIndex,
                    updatedIndices))
            {
                return false;
            }

            if (updatedIndices.Count > 0 || initialMoneyAmount != inventory.Money)
            {
                OnInventoryChanged(inventory.Id, updatedIndices, inventory.Money);
            }
            return true;
        }

        /// <summary>
        /// Moves all slot items, unless onlyMoney is set, and the money, turned into coin
        /// instances, into a new LootOnly inventory that has exactly one slot per dumped item.
        /// Returns null when there is nothing to move.
        /// </summary>
        public static SharedInventoryModel DumpInventoryContentIntoNewLootOnlyInventory(bool onlyMoney, SharedInventoryModel inventory, string newInventoryName)
        {
            List<ItemInstanceModel> dumpedItems = new List<ItemInstanceModel>();
            // Each slot is emptied as its item is taken, so the source no longer holds the
            // instance.
            if (!onlyMoney)
            {
                for (int i = 0; i < inventory.InventorySlots.Length; i++)
                {
                    var item = inventory.InventorySlots[i];
                    if (item != null)
                    {
                        dumpedItems.Add(item);
                        inventory.InventorySlots[i] = null;
                    }
                }
            }

            if (inventory.Money.HasValue)
            {
                // The balance is turned into coin item instances; the balance itself is zeroed
                // only after the empty check below.
                foreach (var moneyItem in ItemInstanceSController.CreateMoneyItemInstancesFromMoney(inventory.Money.Value, null))
                {
                    dumpedItems.Add(moneyItem);
                }
            }

            // With nothing dumped, the method returns before any money is zeroed and before any
            // update is sent.
            if (dumpedItems.Count == 0)
            {
                return null;
            }

            if (inventory.Money.HasValue)
            {
                inventory.Money = 0;
            }

            Guid newInventoryId = Guid.NewGuid();
            // The new inventory has no item filter, no money field and no owner; its size equals
            // the dump, for example 3 items plus 2 coin stacks gives 5 slots.
            var newInventory = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage()
            {
                NameId = (StringId)newInventoryName,
                FilteredItemFlags = ItemFlag.None,
                InventoryType = InventoryType.LootOnly,
                InventorySize = dumpedItems.Count,
                NewId = newInventoryId,
                Money = null,
                OwnerEntityId = null
            }, false);

            // Each dumped instance is repointed at the new inventory and packed into slots 0 to
            // n-1 in dump order.
            for (int i = 0; i < dumpedItems.Count; i++)
            {
                var item = dumpedItems[i];
                item.InventoryId = newInventoryId;
                newInventory.InventorySlots[i] = item;
            }

            if (!onlyMoney)
            {
                // Every slot of the source is reported, not only the emptied ones; money is sent
                // as 0 when the inventory has a balance.
                HashSet<int> changedIndices = new HashSet<int>(inventory.InventorySlots.Length);
                for (int i = 0; i < inventory.InventorySlots.Length; i++)
                {
                    changedIndices.Add(i);
                }
                OnInventoryChanged(inventory.Id, changedIndices, inventory.Money.HasValue ? 0UL : null);
            }
            else
            {
                // Only the money was dumped, so the update is money-only with the new balance of
                // 0.
                OnInventoryChanged_Money(inventory.Id, 0);
            }

            // No update is sent for the new inventory here; the caller receives the instance.
            return newInventory;
        }

        /// <summary>
        /// Blank or whitespace-only names are ignored. Longer names are cut to their first 20
        /// characters, and the rename is broadcast only when the controller accepts it.
        /// </summary>
        public static void RenameInventory(Guid inventoryId, string newName)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                return;
            }
            if(newName.Length > 20)
            {
                newName = newName.Substring(0, 20);
            }
            if (!SimpleInventorySController.TryRenameInventory(inventoryId, newName))
            {
                return;
            }

            SimpleInventoryServerService.Send_RenameInventory(new RenameInventoryMessage(){ InventoryId = inventoryId, NewName = newName});
        }

        /// <summary>
        /// Drops a whole stack by detaching the existing instance, or part of a stack as a new
        /// instance, and spawns it as a world item with the given motion.
        /// </summary>
        public static bool TryDropItem(Guid inventoryId, Guid itemInstanceId, int? dropAmount, Vector3 startPosition, Vector3 velocity, Guid worldId, int? ownerPlayer, int? antiPriority = null)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return false;
            }

            if (!ServerGameState.TryGetItemInstance(itemInstanceId, out var itemInstance))
            {
                return false;
            }

            // The slot index is found before any change so the same slot can be reported at the
            // end in both branches.
            if (!inventory.TryGetSlotIndex(itemInstanceId, out int slotIndex))
            {
                ServerWarningHelper.Warning($"{nameof(TryDropItem)}: Item instance {itemInstanceId} is not in inventory.");
                return false;
            }

            // For a stack of 10, dropping null, 10 or 15 detaches the whole instance, while
            // dropping 4 spawns a new instance of 4 and leaves 6 in the slot.
            if (dropAmount == null || dropAmount.Value >= itemInstance.StackCount)
            {
                if (!SimpleInventorySController.TryDetachItemFromInventory(inventory, slotIndex))
                {
                    return false;
                }

                WorldItemServerManager.SpawnWorldItem(itemInstance,
                    startPosition, velocity, worldId, ownerPlayer, antiPriority);
            }
            else
            {
                // The new instance is created before the stack is reduced, so a failed creation
                // leaves the inventory untouched.
                var newItemInstance = ItemInstanceSController.CreateNewItemInstance(itemInstance.Data.Id, dropAmount.Value, Guid.NewGuid(),
                    null);
                if (newItemInstance == null)
                {
                    return false;
                }

                if (!SimpleInventorySController.TryExpendItem(inventory, itemInstance, dropAmount.Value, 
                        false, out int expendSlotIndex))
                {
                    // When spending fails, the instance that was just created is removed from the
                    // state again.
                    ItemInstanceSController.RemoveItemInstanceFromState(newItemInstance);
                    return false;
                }

                WorldItemServerManager.SpawnWorldItem(newItemInstance,
                    startPosition, velocity, worldId, ownerPlayer, antiPriority);
            }

            OnInventoryChanged_SingleSlot(inventoryId, slotIndex);

            return true;
        }
        /// <summary>
        /// Drops money as a single coin stack: the helper picks a coin type and count for the
        /// requested amount, and the value of those coins is what leaves the balance.
        /// </summary>
        public static bool TryDropMoney(Guid inventoryId, ulong dropAmount, Vector3 startPosition, Vector3 velocity, 
            Guid worldId, int? ownerPlayer, int? antiPriority = null)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return false;
            }

            if (!inventory.HasMoneyField())
            {
                ServerWarningHelper.Warning($"{nameof(TryDropMoney)}: Inventory doesn't have a money field.");
                return false;
            }

            // A drop larger than the balance is refused outright, with no partial drop.
            if (inventory.Money.Value < dropAmount)
            {
                return false;
            }

            // A zero drop reports success without spawning anything or sending an update.
            if (dropAmount == 0) // Don't spawn at all.
            {
                return true;
            }
            var (coinType, amountToSpawn) = MoneyHelper.GetCoinTypeAndStackSatisfyingMoney(dropAmount);

            var newItemInstance = ItemInstanceSController.CreateNewItemInstance(MoneyHelper.GetCoinItemId(coinType), amountToSpawn, Guid.NewGuid(),
                null);
            if (newItemInstance == null)
            {
                return false;
            }

            // The value removed is the coin count times the coin type's multiplier; for example, 3
            // coins with a multiplier of 100 remove 300.
            if (!SimpleInventorySController.TryRemoveMoney(inventory, 
                    (ulong)amountToSpawn * MoneyHelper.GetMultiplierForCoinType(coinType)))
            {
                ServerWarningHelper.Warning($"{nameof(TryDropMoney)}: Can't remove money amount from inventory.");
                return false;
            }

            WorldItemServerManager.SpawnWorldItem(newItemInstance,
                startPosition, velocity, worldId, ownerPlayer, antiPriority);

            // Sends the balance left after the removal as a money-only update.
            OnInventoryChanged_Money(inventoryId, inventory.Money.Value);
            return true;
        }

        /// <summary>
        /// Builds one batch in which every affected inventory has one entry. Inventories with slot
        /// changes come first, then money-only ones. For example, slots in A and B plus money in B
        /// and C give A at 0 without money, B at 1 with money, and C at 2 with money.
        /// </summary>
        public static void OnInventoriesChanged(Dictionary<Guid, HashSet<int>> changedInventoriesAndIndices,
            HashSet<Guid> changedInventoriesMoneyAmount
            )
        {
            //Create the dictionary that defines which inventories have been updated, and where they are in the changed inventories buffer

            _inventoryToIndexLookup.Clear();
            // The next free position in the outgoing array; it ends up equal to the number of
            // distinct inventories.
            int currArrayIndex = 0; //starting index of the lists buffer

            //iterate over each changed inventory, 
            foreach (var (changedInvGuid, _) in changedInventoriesAndIndices)
            {
                //create the entries for inventories with changed item instances
                if (_inventoryToIndexLookup.TryAdd(changedInvGuid, (currArrayIndex, changedInventoriesMoneyAmount.Contains(changedInvGuid))))
                { //if added correctly, update the array index for the next update
                    // Dictionary keys are unique, so every key of the first map gets its own
                    // position here.
                    currArrayIndex++;
                }
            }

            foreach (var changedInvGuid in changedInventoriesMoneyAmount)
            {
                // Inventories already placed by the slot pass are skipped here; their money flag
                // was set during that pass.
                if (_inventoryToIndexLookup.TryAdd(changedInvGuid, (currArrayIndex, true)))
                {
                    currArrayIndex++;
                }
            }
            // Sized to the distinct inventory count worked out above.
            var toSend = new InventoryListenerUpdate[currArrayIndex];

            foreach (var (guid, (bufferListsIndex, moneyAmountHasUpdated)) in _inventoryToIndexLookup)
            {
                // An id with no inventory on the server leaves its array element null.
                if (ServerGameState.TryGetInventory(guid, out var inventory)) //ID exists in server
                {
                    if (changedInventoriesAndIndices.TryGetValue(guid, out var indices)) //has item changes
                    {
                        // Slots are read now, after the changes, so the update carries each slot's
                        // current instance, or null for an emptied slot.
                        var invUpdates = new NEWInventorySlotUpdate[indices.Count];
                        int index = 0;
                        foreach (var changedInvIndex in indices)
                        {
                            invUpdates[index] = new NEWInventorySlotUpdate()
                            {
                                ItemInstance = inventory.InventorySlots[changedInvIndex],
                                SlotIndex = changedInvIndex
                            };
                            index++;
                        }
                        toSend[bufferListsIndex] = new InventoryListenerUpdate()
                        {
                            InventoryId = guid,
                            Updates = invUpdates,
                            Money = moneyAmountHasUpdated ? inventory.Money : null
                        };
                    }
                    else if (moneyAmountHasUpdated) //no item changes, only money amount has changed
                    {
                        // Money-only entries send null updates and the current balance.
                        toSend[bufferListsIndex] = new InventoryListenerUpdate()
                        {
                            InventoryId = guid,
                            Updates = null,
                            Money = inventory.Money
                        };
                    }
                }
            }
            // Sent as one message for the whole batch, even when the array is empty.
            SimpleInventoryServerService.Send_NEWInventoriesChanged(toSend);
        }

        /// <summary>
        /// newMoneyAmount only acts as a flag: any non-null value, including 0, sends the
        /// inventory's current Money, not the value passed in.
        /// </summary>
        public static void OnInventoryChanged(Guid inventoryId, HashSet<int> changedInventoryIndices,
            ulong? newMoneyAmount = null)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return;
            }

            // One entry per changed index; each reads its slot at send time, so an emptied slot
            // goes out as a null instance.
            NEWInventorySlotUpdate[] updatedInventorySlots = new NEWInventorySlotUpdate[changedInventoryIndices.Count];
            int index = 0;
            foreach (var changedInventoryIndex in changedInventoryIndices)
            {
                updatedInventorySlots[index] = new NEWInventorySlotUpdate()
                {
                    ItemInstance = inventory.InventorySlots[changedInventoryIndex],
                    SlotIndex = changedInventoryIndex
                };
                index++;
            }

            SimpleInventoryServerService.Send_NEWInventoryChanged(new InventoryListenerUpdate()
            {
                InventoryId = inventoryId,
                Updates = updatedInventorySlots,
                Money = newMoneyAmount == null ? null : inventory.Money
            });
        }
        /// <summary>
        /// Sends one slot with no money field; changedIndex is not checked against the slot array
        /// here.
        /// </summary>
        public static void OnInventoryChanged_SingleSlot(Guid inventoryId, int changedIndex)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return;
            }



            SimpleInventoryServerService.Send_NEWInventoryChanged(new InventoryListenerUpdate()
            {
                InventoryId = inventoryId,
                Updates = new NEWInventorySlotUpdate[] {
                    new(){
                        ItemInstance = inventory.InventorySlots[changedIndex],
                        SlotIndex = changedIndex
                    }
                },
                Money = null //no money change
            });
        }
        /// <summary>
        /// Unlike OnInventoryChanged, this sends the value passed in as the balance, not the value
        /// read from the inventory.
        /// </summary>
        private static void OnInventoryChanged_Money(Guid inventoryId, ulong inventoryMoney)
        {
            if (!ServerGameState.TryGetInventory(inventoryId, out var inventory))
            {
                return;
            }


            SimpleInventoryServerService.Send_NEWInventoryChanged(new InventoryListenerUpdate()
            {
                InventoryId = inventoryId,
                Updates = null,
                Money=inventoryMoney
            });
        }


        /// <summary>
        /// A player loots all of each source into the target (and into the priority inventory first,
        /// as the strategy says): planned by the inventory rules, applied as the player's own moves.
        /// </summary>
        public static void LootAllFromMany(List<SharedInventoryModel> sourceInventories, SharedInventoryModel targetInventory,
            SharedInventoryModel? priorityInventory, LootAllStrategy strategy, bool allowPartialStack, ConnectedPeer peer)
        {
            // Each source gets its own plan from ComplexInventoryDeltaEngine, and that plan's
            // actions are applied through the player path for this peer; a plan with no actions is
            // skipped.
            foreach (SharedInventoryModel source in sourceInventories)
            {
                var plan = ComplexInventoryDeltaEngine.LootAll(source, targetInventory, allowPartialStack, strategy, priorityInventory!);
                if (plan.Actions.Count > 0)
                {
                    ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta(plan.Actions, peer);
                }
            }
        }

        /// <summary>
        /// Spends from each item instance in its own inventory, groups changed slots by inventory
        /// and sends one batch. A failure stops the loop, but the instances already spent stay
        /// spent.
        /// </summary>
        public static bool TryExpendItemInstances(List<ExpendItemInstanceMessage> updates, bool removeEvenIfNotEnough)
        {
            // Changed slots grouped by inventory id, so several instances in one inventory produce
            // one entry.
            var changedInvsindices = new Dictionary<Guid, HashSet<int>>();
            // On a failure, the slots already spent by earlier messages are still sent.
            bool Fail()
            {
                if (changedInvsindices.Count > 0)
                {
                    OnInventoriesChanged(changedInvsindices, []);
                }
                return false;
            }

            foreach (var msg in updates)
            {
                // An instance id the server doesn't know stops the loop.
                if (!ServerGameState.TryGetItemInstance(msg.ItemInstanceId, out var itemInstance))
                {
                    return Fail();
                }
                // An instance that is not in any inventory, or whose inventory can't be found,
                // also stops the loop.
                if (!itemInstance.InventoryId.HasValue || !ServerGameState.TryGetInventory(itemInstance.InventoryId.Value, out var inventory))
                {
                    return Fail();
                }
                // The controller reports the single slot it changed for this instance.
                if (!SimpleInventorySController.TryExpendItem(inventory, itemInstance, msg.Amount, removeEvenIfNotEnough, out var changedIndex))
                {
                    return Fail();
                }
                // Repeated slots collapse in the set, so spending twice from one stack reports
                // that slot once.
                if (changedInvsindices.TryGetValue(inventory.Id, out var changedIndices))
                {
                    changedIndices.Add(changedIndex);
                }
                else
                {
                    changedInvsindices[inventory.Id] = new HashSet<int> { changedIndex };
                }
            }

            // Called even when the list was empty, which sends an empty batch.
            OnInventoriesChanged(changedInvsindices, []);

            return true;
        }
    }
}
