/*
 * Answers inventory requests, keeps a set of listeners for each inventory, and hands item changes
 * on to the inventory managers. Listeners live in ServerRunState.InventoriesPlayerListeners, keyed
 * by inventory id. The get-and-register handler creates an entry on first use, and unregister
 * removes only the peer. Drops start 10 units up on Z from the character, with a velocity taken
 * from the message's direction. Single and batched delta actions share the
 * Player_InventoryApplyManyDelta path, and outgoing updates go to all players.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.EventBus;
using ObteRa.Models.Quests.EventModels;
using ObteRa.InventoryActions;
using ObteRa.MessageModels.Inventories;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared;
using Shared.Inventory;
using Shared.Inventory.DeltaModels;
using Shared.Models.Items;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players ask of inventories (to see them, move items in and between them, drop, rename)
/// and what they are told of their changes.
/// </summary>
public static class SimpleInventoryServerService
{
    public static void Send_NEWInventoryChanged(InventoryListenerUpdate update)
    {
        // Every update goes to all players; who is listening is not looked at here.
        BaseServer.Instance.SendHostMessage("inventory-inventory-listener-update", update, SyncStrategy.SendToAll);
    }

    public static void Send_NEWInventoriesChanged(InventoryListenerUpdate[] updates)
    {
        // Each update that passes the check is sent as its own message, so N updates make up to N
        // sends.
        foreach (InventoryListenerUpdate update in updates)
        {
            if (update.InventoryId != Guid.Empty)
            {
                Send_NEWInventoryChanged(update);
            }
        }
    }

    public static void Send_InventoriesChanged(UpdateInventoriesItemInstancesMessage message)
    {
        BaseServer.Instance.SendHostMessage("inventory-update-inventories-item-instances", message, SyncStrategy.SendToAll);
    }

    public static void Send_RenameInventory(RenameInventoryMessage message)
    {
        BaseServer.Instance.SendHostMessage("inventory-rename-inventory", message, SyncStrategy.SendToAll);
    }

    [EventBus("inventory-get-simple-inventory")]
    public static void OnReceive_GetSimpleInventory(GetSimpleInventoryMessage message, EventBusArgs args)
    {
        // Sends the stored model without registering a listener; an unknown id gets error code 1.
        if (ServerGameState.TryGetInventory(message.InventoryId, out var inventory))
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GetSimpleInventoryResponse { Model = inventory });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    /// <summary>
    /// As a get, and the player hears of the inventory's changes until it stops listening. A loot
    /// chest's inventory that is not made yet is made as the chest is so opened.
    /// </summary>
    [EventBus("inventory-get-and-register-for-simple-inventory")]
    public static void OnReceive_GetAndRegisterForSimpleInventory(GetSimpleInventoryMessage message, EventBusArgs args)
    {
        // The assignment inside the condition falls back to OpenLootChest only when the inventory
        // is missing from the game state. Only a null from that call ends in an error.
        if (!ServerGameState.Inventories.TryGetValue(message.InventoryId, out var inventory) && (inventory = ServerChestController.OpenLootChest(message.InventoryId)) == null)
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        // The listener collection is created on the first registration and reused after that.
        if (!ServerRunState.InventoriesPlayerListeners.TryGetValue(message.InventoryId, out var listeners))
        {
            ServerRunState.InventoriesPlayerListeners[message.InventoryId] = listeners = new();
        }

        // The peer is added before the response goes out, so any change sent after the reply
        // already reaches it.
        listeners.Add(args.Peer);
        BaseServer.Instance.SendGetResponseMessage(args, new GetSimpleInventoryResponse { Model = inventory });
    }

    [EventBus("inventory-unregister-for-simple-inventory")]
    public static void OnReceive_UnregisterForSimpleInventory(StopListeningOnSimpleInventoryMessage message, EventBusArgs args)
    {
        if (ServerRunState.InventoriesPlayerListeners.TryGetValue(message.InventoryId, out var listeners))
        {
            // Only the peer is removed and the entry stays even when it becomes empty. An
            // inventory that was never listened to is ignored.
            listeners.Remove(args.Peer);
        }
    }

    /// <summary>
    /// A player drops an item (or part of its stack) in front of its character.
    /// </summary>
    [EventBus("inventory-drop-item")]
    public static void OnReceive_DropItem(DropItemMessage message)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            // A DropAmount of zero or less becomes null for TryDropItem. The item starts 10 higher
            // on Z than the character and moves along Direction turned into a vector, multiplied
            // by PlayerDropItemVelocity. The player id is passed last.
            SimpleInventoryServerManager.TryDropItem(message.InventoryId, message.ItemInstanceId, message.DropAmount > 0 ? message.DropAmount : null,
                player.Character.Position + new Vector3(0, 0, 10), message.Direction.DirectionToVector3() * SharedGlobals.PlayerDropItemVelocity,
                player.Character.WorldId, null, player.PlayerId);
        }
    }

    [EventBus("inventory-drop-money")]
    public static void OnReceive_DropMoney(DropMoneyMessage message)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            // Money uses the same starting point and velocity, but DropAmount is passed on
            // unchanged, even when it is zero or negative.
            SimpleInventoryServerManager.TryDropMoney(message.InventoryId, message.DropAmount, player.Character.Position + new Vector3(0, 0, 10),
                message.Direction.DirectionToVector3() * SharedGlobals.PlayerDropItemVelocity, player.Character.WorldId, null, player.PlayerId);
        }
    }

    [EventBus("inventory-rename-inventory")]
    public static void OnReceive_RenameInventory(RenameInventoryMessage message)
    {
        // Only the inventory id and the new name reach the manager; this handler sends nothing
        // itself.
        SimpleInventoryServerManager.RenameInventory(message.InventoryId, message.NewName);
    }

    [EventBus("add-item-cheat")]
    public static void OnReceive_AddItemCheat(AddItemCheatMessage message)
    {
        // The player inventory event fires only when cheats are on, a character exists and
        // TryAddItemAmounts reports success. The arguments true and null are passed through
        // unchanged.
        if (ServerGameState.Config.CheatsEnabled && ServerGlobals.CurrentPlayerCharacter is { } player
            && SimpleInventoryServerManager.TryAddItemAmounts(player.Character.CharacterInventoryModel.InventoryId, message.ItemId, message.Count, message.AuraId!, true, null))
        {
            OnPlayerInventoryChangedEvent.Send(player);
        }
    }

    /// <summary>
    /// A player takes all that an inventory holds into its own (equipment first, when it names it);
    /// a grave so emptied goes.
    /// </summary>
    [EventBus("inventory-loot-all")]
    public static void OnReceive_LootAll(LootAllMessage message, EventBusArgs args)
    {
        // Both inventories must exist. The equipment inventory is looked up only when the message
        // names one, and even then it may come back null.
        if (ServerGameState.TryGetInventory(message.SourceInventoryId, out var source) && ServerGameState.TryGetInventory(message.TargetInventoryId, out var target))
        {
            SimpleInventoryServerManager.LootAllFromMany([source], target, message.EquipmentInventoryId is { } equipmentId ? ServerGameState.Inventories.GetValueOrDefault(equipmentId) : null,
                message.Strategy, message.AllowPartialStack, args.Peer);
            // This runs after LootAllFromMany, so it sees the source inventory as the loot left
            // it.
            PlayerServerManager.RemoveGraveIfEmptied(source);
        }
    }

    [EventBus("inventory-apply-delta")]
    public static void OnReceive_InventoryApplyDelta(InventoryApplyDeltaMessage message, EventBusArgs args)
    {
        // A single action is wrapped in a one-element array, so both delta messages share one code
        // path along with the sender's peer.
        ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta([message.Action], args.Peer);
    }

    [EventBus("inventory-apply-many-delta")]
    public static void OnReceive_InventoryApplyManyDelta(InventoryApplyManyDeltaMessage message, EventBusArgs args)
    {
        // The batch is passed on as it is, in the order the client sent it.
        ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta(message.Actions, args.Peer);
    }
}
