/*
 * Applies a batch of a player's inventory delta actions through the shared apply engine. A private
 * bridge reads inventories from the server game state and records each changed slot and money
 * total. After the engine runs, the recorded changes are announced and graves among the touched
 * inventories are checked for removal. Then, if there is a current player character, a quest event
 * is sent on success; on failure, a desync message with the current inventories goes to the
 * requesting peer.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Inventories;
using ObteRa.Models.Quests.EventModels;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;

namespace ObteRa.InventoryActions;

/// <summary>
/// The moves of items that a player makes in its inventories.
/// </summary>
public static class ServerSimpleInventoryManager_Player
{
    /// <summary>
    /// A player moved items (or money) in or between inventories, as it shows them already; the
    /// change is applied and told (a quest event), and a grave so emptied goes. When it cannot be,
    /// the player is sent its inventories as they are.
    /// </summary>
    public static void Player_InventoryApplyManyDelta(IReadOnlyCollection<DeltaAction> actions, ConnectedPeer peer)
    {
        var bridge = new ServerInventoryApplyBridge();
        bool applied = InventoryApplyEngine.TryApplyManyActions(bridge, actions);
        // Runs whether or not the batch applied, so any slots and money the bridge logged are
        // announced either way.
        SimpleInventoryServerManager.OnInventoriesChanged(bridge.ChangedSlots, bridge.ChangedMoney);
        // Ids that no longer resolve to an inventory give null and are dropped by OfType.
        foreach (var inventory in bridge.ChangedSlots.Keys.Select(ServerGameState.Inventories.GetValueOrDefault).OfType<SharedInventoryModel>())
        {
            PlayerServerManager.RemoveGraveIfEmptied(inventory);
        }
        // The player is taken from ServerGlobals, not from the peer. With no current player,
        // neither the event nor the resync is sent.
        if (ServerGlobals.CurrentPlayerCharacter is not { } player)
        {
            return;
        }

        if (applied)
        {
            OnPlayerInventoryChangedEvent.Send(player);
            return;
        }

        var inventories = player.Character.CharacterInventoryModel;
        // Collects the player's four inventories plus every action's source and target, once each,
        // dropping ids that are not found. For example, two actions that both move from the main
        // inventory into one chest give five inventories.
        var message = new PlayerInventoriesDesyncedMessage
        {
            Inventories = new[] { inventories.InventoryId, inventories.EquipmentInventoryId, inventories.SecondaryEquipmentInventoryId, inventories.TrashId }
                .Concat(actions.SelectMany(action => new[] { action.SourceInventoryId, action.TargetInventoryId }))
                .Distinct()
                .Select(id => ServerGameState.Inventories.GetValueOrDefault(id))
                .OfType<SharedInventoryModel>()
                .ToArray(),
        };
        BaseServer.Instance.SendHostMessageToPeer("inventory-player-inventories-desynced", message, peer);
    }

    /// <summary>
    /// How the inventory rules change the game state's inventories, and which slots and money they
    /// changed.
    /// </summary>
    private sealed class ServerInventoryApplyBridge : Shared.Inventory.InventoryApplyBridge.IInventoryApplyBridge
    {
        /// <summary>
        /// Holds slot indices per inventory id; the set keeps a single entry for a slot that is
        /// logged many times.
        /// </summary>
        public readonly Dictionary<Guid, HashSet<int>> ChangedSlots = new();
        public readonly HashSet<Guid> ChangedMoney = new();

        public bool TryGetInventory(Guid id, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out SharedInventoryModel inventory)
        {
            return ServerGameState.TryGetInventory(id, out inventory);
        }

        public void CriticalError(string msg) => ServerWarningHelper.Warning(msg);

        public void DeleteItemInstance(SharedInventoryModel inventory, int slotIndex)
        {
            // The item is removed from the state before its slot is cleared and logged. An already
            // empty slot is just logged.
            if (inventory.InventorySlots[slotIndex] is { } item)
            {
                ItemInstanceSController.RemoveItemInstanceFromState(item);
            }

            inventory.InventorySlots[slotIndex] = null;
            LogSlotChanged(inventory, slotIndex);
        }

        public void LogSlotChanged(SharedInventoryModel inventory, int slotIndex)
        {
            if (!ChangedSlots.TryGetValue(inventory.Id, out var slots))
            {
                ChangedSlots[inventory.Id] = slots = new HashSet<int>();
            }

            slots.Add(slotIndex);
        }

        public void LogMoneyChanged(SharedInventoryModel inventory) => ChangedMoney.Add(inventory.Id);

        public bool TryCreateNewItemInstance(string itemId, int stack, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out ItemInstanceModel itemInstanceModel)
        {
            // Each created instance gets a fresh Guid, and a null result from the controller means
            // failure.
            itemInstanceModel = ItemInstanceSController.CreateNewItemInstance(itemId, stack, Guid.NewGuid(), null);
            return itemInstanceModel != null;
        }

        public void DeleteErrorItemInstance(ItemInstanceModel itemInstanceModel) => ItemInstanceSController.RemoveItemInstanceFromState(itemInstanceModel);

        /// <summary>
        /// Only the message is logged; the item and the owner inventory are not used.
        /// </summary>
        public void SanityError(string msg, ItemInstanceModel item, SharedInventoryModel ownerInventory) => ServerWarningHelper.Warning(msg);
    }
}
