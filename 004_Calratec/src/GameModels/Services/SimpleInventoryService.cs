/*
 * Handles inventory traffic between client and server. Two Get wrappers fetch an inventory: one on
 * a plain route, and one on a route that also registers the client for that inventory.
 * SendStopListeningOnSimpleInventory ends that registration on the server and unregisters the
 * inventory locally at once. The remaining senders post drop, loot, rename, delta and cheat
 * requests without waiting for a reply. Server pushes for item updates, renames, desyncs and
 * listener changes are all forwarded to SimpleInventoryController, and one update variant also
 * shows floating pickup text for the local player.
 */
using Calratec.GameModels.Controllers;
using Calratec.Graphics;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Inventories;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.GameModels.Services
{
    public static class SimpleInventoryService
    {
        /// <summary>
        /// Both Get wrappers return the handler for the pending request; onError is optional and
        /// timeOut defaults to 3 seconds.
        /// </summary>
        public static GetResponseHandler GetSimpleInventory(GetSimpleInventoryMessage msg,
            Action<GetSimpleInventoryResponse> onResponse,
            Action<byte>? onError = null,
            float timeOut = 3f)
        {
            return NetworkManager.Get("inventory-get-simple-inventory", msg, onResponse, timeOut, onError);
        }

        public static void SendDropItem(DropItemMessage msg)
        {
            // The discard sound plays on the client immediately, before the request is sent and
            // regardless of how the server handles the drop.
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_item_discard");
            NetworkManager.SendMessage("inventory-drop-item", msg);
        }

        public static void SendDropMoney(DropMoneyMessage msg)
        {
            NetworkManager.SendMessage("inventory-drop-money", msg);
        }

        /// <summary>
        /// Differs from GetSimpleInventory only in its route. SendStopListeningOnSimpleInventory is
        /// the matching call that ends the registration for the same inventory.
        /// </summary>
        public static GetResponseHandler GetAndListenOnSimpleInventory(
            GetSimpleInventoryMessage msg, Action<GetSimpleInventoryResponse> onResponse, Action<byte>? onError = null,
            float timeOut = 3f)
        {
            return NetworkManager.Get(
                "inventory-get-and-register-for-simple-inventory", msg, onResponse,
                timeOut, onError);
        }

        public static void SendStopListeningOnSimpleInventory(StopListeningOnSimpleInventoryMessage msg)
        {
            NetworkManager.SendMessage("inventory-unregister-for-simple-inventory", msg);

            // Local unregistration happens right after sending, without waiting for any server
            // reply.
            SimpleInventoryController.SyncUnregisterActiveInventory(msg.InventoryId);
        }

        /// <summary>
        /// auraId is optional and is sent as null when omitted.
        /// </summary>
        public static void SendAddItemCheat(string id, int count, string? auraId = null)
        {
            NetworkManager.SendMessage("add-item-cheat", new AddItemCheatMessage
            {
                Count = count,
                ItemId = id,
                AuraId = auraId
            });
        }

        public static void SendLootAll(LootAllMessage lootAllMessage)
        {
            NetworkManager.SendMessage("inventory-loot-all", lootAllMessage);
        }

        /// <summary>
        /// The message is taken by readonly reference before being handed to NetworkManager.
        /// </summary>
        public static void Send_RenameInventory(in RenameInventoryMessage msg)
        {
            NetworkManager.SendMessage("inventory-rename-inventory", msg);
        }

        public static void Send_InventoryApplyDelta(InventoryApplyDeltaMessage msg)
        {
            NetworkManager.SendMessage("inventory-apply-delta", msg);
        }

        public static void Send_InventoryApplyManyDelta(InventoryApplyManyDeltaMessage msg)
        {
            NetworkManager.SendMessage("inventory-apply-many-delta", msg);
        }

        [EventBus("inventory-update-inventories-item-instances")]
        private static void OnReceive_UpdateInventoriesItemInstances(UpdateInventoriesItemInstancesMessage msg)
        {
            // Item and money updates arrive together and are applied through one controller call.
            SimpleInventoryController.SyncUpdateActiveInventory(msg.Updates, msg.MoneyUpdates);
        }

        [EventBus("inventory-update-inventories-item-instances-with-add-message")]
        private static void OnReceive_UpdateInventoriesItemInstancesWithAddMessage(
            UpdateInventoriesItemInstancesWithAddMessage msg)
        {
            // Updates are applied for any entity; only the floating text below is limited to the
            // local player.
            SimpleInventoryController.SyncUpdateActiveInventory(msg.Updates, msg.MoneyUpdates);

            if (msg.EntityId != GameState.LocalPlayer.EntityId)
            {
                return;
            }

            // Shows one floating text per added entry, with the item's name, a colour from its
            // tier and its amount, placed at the player's position converted to screen space. For
            // example, two added entries produce two floats.
            foreach (var addedMessage in msg.AddedMessages)
            {
                ItemData itemData = ItemDataBase.GetItemDataOrMissing(addedMessage.ItemId);
                FloatingTextSystem.AddNewFloatText(itemData.Name.GetTranslation(),
                    Globals.Game.Player.Position.ToScreenSpace(), itemData.Tier.GetItemTierColor(), itemData.Id,
                    addedMessage.Amount);
            }
        }

        [EventBus("inventory-inventory-changed")]
        private static void OnReceive_InventoryChanged(UpdateInventoryItemInstanceMessage msg)
        {
            SimpleInventoryController.SyncUpdateActiveInventory(msg);
        }

        [EventBus("inventory-rename-inventory")]
        private static void OnReceive_RenameInventory(RenameInventoryMessage msg)
        {
            SimpleInventoryController.SyncRenameInventory(msg.InventoryId, msg.NewName);
        }

        [EventBus("inventory-player-inventories-desynced")]
        private static void OnReceive_PlayerInventoriesDesynced(PlayerInventoriesDesyncedMessage msg)
        {
            // This is the same controller path that PlayerCharactersService reuses when inventory
            // space increases.
            SimpleInventoryController.Sync_PlayerInventoriesDesynced(msg);
        }

        [EventBus("inventory-inventory-listener-update")]
        private static void OnReceive_InventoryListenerUpdate(InventoryListenerUpdate msg)
        {
            SimpleInventoryController.Sync_InventoryListenerUpdate(msg);
        }
    }
}
