/*
 * Bridges the client and server for player-character traffic. The Send and Get methods hand typed
 * messages to NetworkManager under fixed route names. The EventBus-tagged methods receive server
 * pushes and route them to PlayerCharacterManager, SimpleInventoryController, the player UI and
 * the player controller. The inventory request returns a GetResponseHandler for the pending
 * request; its response arrives through onResponse, and failures arrive as a byte code through the
 * optional onError. Receivers check their lookups first, and when a character, entity or
 * controller is missing they log a warning and stop.
 */
using Calratec.CalratecUI;
using Calratec.CalratecUI.Windows;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.ServerServices;
using Shared.Entity;
using static DorleZa.Shared.Helpers.WarningHelper;
using Calratec.CandideUI;

namespace Calratec.GameModels.Services
{
    public static class PlayerCharactersService
    {
        /// <summary>
        /// Wraps NetworkManager.Get. onError is optional and timeOut defaults to 3 seconds, and the
        /// returned handler is the caller's reference to this request.
        /// </summary>
        public static GetResponseHandler GetAndListenCharacterInventory(
            GetCharacterInventoryMessage msg,
            Action<GetCharacterInventoryResponse> onResponse,
            Action<byte>? onError = null,
            float timeOut = 3f)
        {
            return NetworkManager.Get("player-characters-get-character-inventory", msg, onResponse, timeOut, onError);
        }

        public static void SendCraftItem(CraftItemMessage msg)
        {
            NetworkManager.SendMessage("player-craft-item", msg);
        }

        public static void SendSetFlag(SetPlayerFlagMessage msg)
        {
            NetworkManager.SendMessage("player-set-flag", msg);
        }

        public static void SendCraftItemAndEquip(CraftItemAndEquipMessage msg)
        {
            NetworkManager.SendMessage("player-craft-item-and-equip", msg);
        }

        public static void Send_PlayerTrashItemAndApplyDelta(PlayerTrashItemAndApplyDeltaMessage msg)
        {
            NetworkManager.SendMessage("player-trash-item-and-apply-delta", msg);
        }

        [EventBus("move-player")]
        public static void OnReceive_MovePlayer(MovePlayerMessage msg)
        {
            PlayerCharacterManager.SyncMovePlayer(msg);
        }

        /// <summary>
        /// Listens on the same route name that SendSetFlag sends on. The message carries its own
        /// character id, so the flag may belong to any character, not only the local one.
        /// </summary>
        [EventBus("player-set-flag")]
        public static void OnReceive_SetDynamicPlayerFlag(SetPlayerFlagMessage msg, EventBusArgs args)
        {
            PlayerCharacterManager.SetDynamicFlag(msg.PlayerCharacterId, msg.FlagId, msg.FlagValue1, msg.FlagValue2);
        }

        [EventBus("player-inventory-space-increased")]
        public static void OnReceive_PlayerInventorySpaceIncreased(PlayerInventorySpaceIncreasedMessage msg,
            EventBusArgs args)
        {
            // The flag is always applied to the local player's character rather than to an id
            // taken from the message, so this event is treated as concerning this client's own
            // character.
            PlayerCharacterManager.SetDynamicFlag(GameState.LocalPlayer.Character.Character.EntityId,
                msg.FlagName, msg.NewFlagValue);

            // The single new inventory is wrapped in a one-element desync message so that it goes
            // through the same controller path as a server inventory-desync push.
            SimpleInventoryController.Sync_PlayerInventoriesDesynced(new PlayerInventoriesDesyncedMessage
            {
                Inventories = new[] { msg.NewInventory }
            });

            // The UI refresh comes after the flag and inventory updates so the windows read the
            // new slot state.
            PlayerUi.InventoryWindow.OnInventorySlotsChanged();

            // Only the console stats-details window has its own slot display to refresh; other
            // stats window types are left untouched.
            if (PlayerUi.StatsWindow is StatsDetailsWindow_Console consoleWindow)
            {
                consoleWindow.OnInventorySlotsChanged();
            }
        }

        [EventBus("player-force-player-lifting")]
        public static void OnReceive_ForcePlayerLifting(ForcePlayerLiftingMessage msg, EventBusArgs args)
        {
            if (!GameState.TryGetPlayerFromCharacterId(msg.CharacterId, out ClientPlayerCharacter? player))
            {
                Warning("OnReceive_ForcePlayerLifting: Failed finding character");
                return;
            }

            if (!GameState.TryGetEntity(msg.CarryingId, out EntityWrapper entity,
                    nameof(OnReceive_ForcePlayerLifting)))
            {
                Warning("OnReceive_ForcePlayerLifting: Failed finding carried entity");
                return;
            }

            // Local and remote players take different paths. The local one enters the lifting
            // state through the game's player controller with the entity attached. A remote one
            // only has its animation controller told which entity id it carries.
            if (player.IsLocalPlayer)
            {
                if (player.Entity == null)
                {
                    Warning("OnReceive_ForcePlayerLifting: Local player character entity does not exist");
                    return;
                }

                Globals.Game.PlayerController.Server_ForceEnterLiftingStateAndAttach(entity);
            }
            else
            {
                if (player.Controller == null)
                {
                    Warning("OnReceive_ForcePlayerLifting: Player animation controller is null");
                    return;
                }

                player.Controller.OnLifting(msg.CarryingId);
            }
        }
    }
}
