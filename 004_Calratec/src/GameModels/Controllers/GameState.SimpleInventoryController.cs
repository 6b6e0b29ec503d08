/*
 * Keeps the client's active inventories in GameState.ActiveInventories in step with server
 * messages and reports changes through InventoriesChanged. Most paths end in
 * InvokeInventoriesChanged, which also refreshes EquipmentManager when the local player's
 * equipment inventory changes. Slot updates keep the existing item object when the incoming item
 * has the same id, copying stack, usage info and auras onto it and recalculating stats, so
 * references held elsewhere stay valid; a different id or a null replaces the slot. A null
 * inventory in the event signals that the id is no longer active.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.Multiplayer;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Models.Items;
using EquipmentManager = Calratec.GameModels.Managers.EquipmentManager;

namespace Calratec.GameModels.Controllers;

public static class SimpleInventoryController
{
    public delegate void GameStateActiveInventoriesChanged(GameStateActiveInventoriesArgs args);

    /// <summary>
    /// Whether to ignore sending off the change event (useful for restoring a game for background world)
    /// </summary>
    public static bool IgnoreEvents = false;

    public static event GameStateActiveInventoriesChanged InventoriesChanged;

    /// <summary>
    /// Returns before anything when IgnoreEvents is set, so the equipment refresh is skipped as
    /// well. The equipment hook needs a non-null inventory, so unregistering the equipment
    /// inventory notifies listeners but not EquipmentManager.
    /// </summary>
    public static void InvokeInventoriesChanged(Guid id, SimpleInventory inventory)
    {
        if (IgnoreEvents)
        {
            return;
        }

        if (id == GameState.LocalPlayer.Inventory.EquipmentInventoryId && inventory != null)
        {
            EquipmentManager.OnEquipmentInventorySynced(inventory);
        }

        InventoriesChanged?.Invoke(new GameStateActiveInventoriesArgs(id, inventory));
    }

    /// <summary>
    /// Shorthand that takes the id from the inventory's model, so the inventory must not be null.
    /// </summary>
    public static void InvokeInventoriesChanged(SimpleInventory inventory)
    {
        InvokeInventoriesChanged(inventory.Model.Id, inventory);
    }


    /// <summary>
    /// Dictionary.Add throws when the id is already registered; SyncRegisterOrUpdateActiveInventory
    /// is the path that accepts an existing id.
    /// </summary>
    public static SimpleInventory SyncRegisterActiveInventory(SharedInventoryModel model)
    {
        var inventory = new SimpleInventory()
        {
            Model = model
        };
        GameState.ActiveInventories.Add(model.Id, inventory);
        InvokeInventoriesChanged(inventory);
        return inventory;
    }

    public static SimpleInventory SyncRegisterOrUpdateActiveInventory(SharedInventoryModel model)
    {
        SimpleInventory inventory;
        // For a known id the existing SimpleInventory object is updated from the model, so
        // anything holding it keeps seeing current data; a new id gets a fresh wrapper around the
        // given model.
        if (!GameState.ActiveInventories.ContainsKey(model.Id))
        {
            inventory = new SimpleInventory()
            {
                Model = model
            };
            GameState.ActiveInventories[model.Id] = inventory;
        }
        else
        {
            GameState.ActiveInventories[model.Id].UpdateFromInventoryModel(model);
            inventory = GameState.ActiveInventories[model.Id];
        }

        InvokeInventoriesChanged(inventory);
        return inventory;
    }

    public static void SyncUpdateActiveInventory(UpdateInventoryItemInstanceMessage update)
    {
        // Unknown inventory ids are warned about and dropped without an event.
        if (!GameState.ActiveInventories.TryGetValue(update.InventoryId, out var inventory))
        {
            WarningHelper.Warning($"Couldn't find inventory with ID {update.InventoryId}");
            return;
        }

        // In-place update only when both incoming and stored items exist and share an id; a null
        // incoming item, an empty slot or a different id takes the replace branch. SlotIndex is
        // used unchecked, so it must lie within InventorySlots.
        if (update.ItemInstance != null &&
            inventory.Model.InventorySlots[update.SlotIndex]?.Id == update.ItemInstance?.Id)
        {
            //Item IDs are the same, so update in place
            var slotItem = inventory.Model.InventorySlots[update.SlotIndex];
            //update properties but dont change the instance so we dont lose the reference
            slotItem.StackCount = update.ItemInstance.StackCount;
            slotItem.UsableInfo = update.ItemInstance.UsableInfo;
            // InventoryId comes from the message here, while Sync_InventoryListenerUpdate takes it
            // from the incoming item.
            slotItem.InventoryId = update.InventoryId;
            slotItem.Auras.Clear();
            foreach (var aura in update.ItemInstance.Auras)
            {
                slotItem.Auras.Add(aura);
            }

            // Called last, once every copied field is in place.
            slotItem.CalculateStats();
        }
        else
        {
            inventory.Model.InventorySlots[update.SlotIndex] = update.ItemInstance;
        }

        if (update.Highlight)
        {
            // Highlighted indices only accumulate here; nothing in this code clears them.
            inventory.HighlightedIndices.Add(update.SlotIndex);
        }

        InvokeInventoriesChanged(inventory);
    }

    /// <summary>
    /// Applies every item and money update first, then raises one event per changed inventory, so
    /// no listener sees a half-applied batch. Example: three slot updates and one money update to
    /// the same inventory give one event; updates to two inventories give two, in the order each
    /// was first touched.
    /// </summary>
    public static void SyncUpdateActiveInventory(IEnumerable<UpdateInventoryItemInstanceMessage> updates,
        IEnumerable<UpdateInventoryMoneyMessage> moneyUpdates)
    {
        // find what inventories have changed:
        List<SimpleInventory> changedInventories = [];
        foreach (var update in updates)
        {
            if (!GameState.ActiveInventories.TryGetValue(update.InventoryId,
                    out var inventory))
            {
                WarningHelper.Warning($"Couldn't find inventory with ID {update.InventoryId}");
                continue;
            }

            // Contains keeps each inventory in the list once, so it gets a single event.
            if (!changedInventories.Contains(inventory))
            {
                changedInventories.Add(inventory);
            }

            if (update.ItemInstance != null &&
                inventory.Model.InventorySlots[update.SlotIndex]?.Id == update.ItemInstance?.Id)
            {
                //Item IDs are the same, so update in place
                var slotItem = inventory.Model.InventorySlots[update.SlotIndex];
                //update properties but dont change the instance so we dont lose the reference
                slotItem.StackCount = update.ItemInstance.StackCount;
                slotItem.UsableInfo = update.ItemInstance.UsableInfo;
                slotItem.InventoryId = update.InventoryId;
                slotItem.Auras.Clear();
                foreach (var aura in update.ItemInstance.Auras)
                {
                    slotItem.Auras.Add(aura);
                }

                slotItem.CalculateStats();
            }
            else
            {
                inventory.Model.InventorySlots[update.SlotIndex] = update.ItemInstance;
            }

            if (update.Highlight)
            {
                inventory.HighlightedIndices.Add(update.SlotIndex);
            }
        }

        foreach (var update in moneyUpdates)
        {
            if (!GameState.ActiveInventories.TryGetValue(update.InventoryId,
                    out var activeInventory))
            {
                // A money update for an unknown inventory is warned about and skipped without
                // stopping the batch.
                WarningHelper.Warning($"Couldn't find inventory with ID {update.InventoryId}");
                continue;
            }

            if (!changedInventories.Contains(activeInventory))
            {
                changedInventories.Add(activeInventory);
            }

            activeInventory.Model.Money = update.Money;
        }

        // send events
        foreach (var changedInventory in changedInventories)
        {
            InvokeInventoriesChanged(changedInventory);
        }
    }

    public static void SyncUnregisterActiveInventory(Guid id)
    {
        // Removes first and then notifies with null, so listeners already find the id gone.
        GameState.ActiveInventories.Remove(id);
        InvokeInventoriesChanged(id, null);
    }

    public static void ClearActiveInventories()
    {
        // Events are raised before clearing while the dictionary is still whole; a listener that
        // adds or removes active inventories during this loop would make the enumeration throw.
        foreach (var activeInventory in GameState.ActiveInventories)
        {
            InvokeInventoriesChanged(activeInventory.Value.Model.Id, null);
        }

        GameState.ActiveInventories.Clear();
    }

    /// <summary>
    /// Does nothing for an unknown inventory or an item not found in it. Example: a stack of 5
    /// expended by 3 leaves 2; expended by 5 or more, the count falls to 0 or below and the slot is
    /// set to null.
    /// </summary>
    public static void ExpendItem(Guid inventoryId, ItemInstanceModel item, int amount)
    {
        if (!GameState.TryGetActiveInventory(inventoryId, out var inventory))
        {
            return;
        }

        if (!inventory.Model.TryGetSlotIndex(item.Id, out var slotIndex))
        {
            return;
        }

        inventory.Model.InventorySlots[slotIndex].StackCount -= amount;
        //Remove instance if 0 or lower
        if (inventory.Model.InventorySlots[slotIndex].StackCount <= 0)
        {
            inventory.Model.InventorySlots[slotIndex] = null;
        }

        InvokeInventoriesChanged(inventory);
    }

    /// <summary>
    /// No check that the inventory is registered; the event is raised either way.
    /// </summary>
    public static void SetMoney(SimpleInventory inventory, ulong money)
    {
        inventory.Model.Money = money;
        InvokeInventoriesChanged(inventory);
    }

    //Used when a new definition is loaded from disk, so we can apply the updated values
    public static void ReloadItemInstances()
    {
        // Only recomputes stats on every stored item and raises no change event.
        foreach (var (_, inventory) in GameState.ActiveInventories)
        {
            foreach (var itemInstance in inventory.Model.InventorySlots)
            {
                itemInstance?.CalculateStats();
            }
        }
    }

    public static void SyncRenameInventory(Guid inventoryId, string newName)
    {
        // Unknown ids are ignored without a warning.
        if (!GameState.TryGetActiveInventory(inventoryId, out var activeInventory))
        {
            return;
        }

        activeInventory.Model.Name = newName;
        InvokeInventoriesChanged(activeInventory);
    }

    /// <summary>
    /// Only inventories already active are refreshed; others in the message are ignored rather than
    /// registered.
    /// </summary>
    public static void Sync_PlayerInventoriesDesynced(PlayerInventoriesDesyncedMessage msg)
    {
        foreach (var updatedInventory in msg.Inventories)
        {
            if (GameState.TryGetActiveInventory(updatedInventory.Id, out var activeInventory))
            {
                activeInventory.UpdateFromInventoryModel(updatedInventory);
                InvokeInventoriesChanged(updatedInventory.Id, activeInventory);
            }
        }
    }

    public static void Sync_InventoryListenerUpdate(InventoryListenerUpdate msg)
    {
        if (!GameState.TryGetActiveInventory(msg.InventoryId, out var inventory))
        {
            //Occurs if we move an item from our inventory into a chest
            //because the message can get sent in the meantime, it doesnt get fully processed on receive
            //this also happens when trying to open an inventory that is already open for whatever reason
            return;
        }

        //Update shared properties
        if (msg.Updates != null)
        {
            // Updates and Money are both optional; a message with neither still raises a change
            // event.
            foreach (var update in msg.Updates)
            {
                // Highlight is recorded before the slot change, so a slot that is being cleared
                // can still be highlighted.
                if (update.Highlight)
                {
                    inventory.HighlightedIndices.Add(update.SlotIndex);
                }

                //Clear the item
                if (update.ItemInstance is null)
                {
                    inventory.Model.InventorySlots[update.SlotIndex] = null;
                    continue;
                }

                //Get currently stored item, if different IDs, then replace the reference
                var storedItem = inventory.Model.InventorySlots[update.SlotIndex];
                if (storedItem is null)
                {
                    inventory.Model.InventorySlots[update.SlotIndex] = update.ItemInstance;
                    continue;
                }

                if (storedItem.Id != update.ItemInstance.Id)
                {
                    inventory.Model.InventorySlots[update.SlotIndex] = update.ItemInstance;
                    continue;
                }

                //same item ID, so we update it in place
                //update properties but dont change the instance so we dont lose the reference
                storedItem.StackCount = update.ItemInstance.StackCount;
                storedItem.UsableInfo = update.ItemInstance.UsableInfo;
                // Here InventoryId comes from the incoming item, not from the message.
                storedItem.InventoryId = update.ItemInstance.InventoryId;
                storedItem.Auras.Clear();
                foreach (var aura in update.ItemInstance.Auras)
                {
                    storedItem.Auras.Add(aura);
                }

                storedItem.CalculateStats();
            }
        }

        //Update money if sent
        if (msg.Money is not null)
        {
            inventory.Model.Money = msg.Money;
        }

        InvokeInventoriesChanged(inventory);
    }
}

public class GameStateActiveInventoriesArgs
{
    public Guid InventoryId;
    public SimpleInventory? Inventory;

    public GameStateActiveInventoriesArgs(Guid inventoryId, SimpleInventory? inventory)
    {
        InventoryId = inventoryId;
        Inventory = inventory;
    }
}
