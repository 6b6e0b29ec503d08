/*
 * Routes server updates about player characters into client state, and keeps each character's skin
 * and auras matched to the contents of its equipment inventory. Setup subscribes to
 * SimpleInventoryController.InventoriesChanged and announces the local character on the client
 * event bus, and Disconnected removes that subscription. Each Setup therefore needs a matching
 * disconnect, or the handler runs more than once per change. The remaining methods apply single
 * server messages: inventory snapshots, dynamic flags and moves of the local player. Each one
 * first looks the character up in GameState.
 */
using System;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels.PlayerCharacters;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Services;
using Calratec.PlayerMode;
using Calratec.Sound;
using Shared;
using Shared.Entity;
using Vector2 = System.Numerics.Vector2;

namespace Calratec.GameModels.Managers
{
    public static class PlayerCharacterManager
    {
        /// <summary>
        /// Only the first character whose entity id matches gets its four inventories (main,
        /// equipment, secondary equipment, trash) registered; if none matches, a warning is logged.
        /// </summary>
        public static void SyncUpdatePlayerCharacterInventory(GetCharacterInventoryResponse msg)
        {
            foreach (var kvp in GameState.PlayerCharacters)
            {
                var player = kvp.Value;
                if (player.Character.EntityId != msg.EntityId)
                    continue;
                SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(msg.InventoryModel);
                SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(msg.EquipmentInventoryModel);
                SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(msg.SecondaryEquipmentInventoryModel);
                SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(msg.TrashInventoryModel);
                return;
            }
            WarningHelper.Warning($"Couldn't find player character with ID {msg.EntityId}");
        }

        static void OnLocalPlayerCharacterLoaded()
        {
            Globals.Game.ClientEventBusManager.SendEvent("player-character-loaded",string.Empty,true);
        }

        public static void Setup()
        {
            SimpleInventoryController.InventoriesChanged += OnSimpleInventoryManagerOnInventoriesChanged;
            OnLocalPlayerCharacterLoaded();
        }

        [EventBus("we-disconnected",true,"client-bus")]
        public static void Disconnected(DisconnectReason reason)
        {
            SimpleInventoryController.InventoriesChanged -= OnSimpleInventoryManagerOnInventoriesChanged;
        }
        
        /// <summary>
        /// Only characters whose equipment inventory is the one that changed are updated. The skin
        /// goes to the character's own controller, or, for the local player without one, to the
        /// global PlayerController.
        /// </summary>
        static void OnSimpleInventoryManagerOnInventoriesChanged(GameStateActiveInventoriesArgs args)
        {
            foreach (var kvp in GameState.PlayerCharacters)
            {
                var character = kvp.Value;

                if (character.Character.CharacterInventoryModel.EquipmentInventoryId != args.InventoryId)
                    continue;
                if (character.Controller != null) 
                    PlayerSkinManager.ApplySkin(character.Controller,character.Character.Appearance,args.Inventory);
                else if(character.IsLocalPlayer)
                    PlayerSkinManager.ApplySkin(Globals.Game.PlayerController,character.Character.Appearance,args.Inventory);
                // Auras are recalculated after the skin, and only when the character has a spawned
                // entity.
                if(character.Entity != null)
                    SharedEntityAuraManager.CalculateState(character.Entity);
            }
        }
        /// <summary>
        /// The flag is always set locally first; it is sent to the server only when sync is true,
        /// and an unknown playerId does nothing.
        /// </summary>
        public static void SetDynamicFlag(Guid playerId, string flagId, float flagValue1, float flagValue2 = 0f, bool sync = false)
        {
            if (!GameState.TryGetPlayerFromCharacterId(playerId, out var player)) return;
            PlayerCharacterController.SetFlag(player, flagId, flagValue1, flagValue2,false);
            if (sync)
            {
                PlayerCharactersService.SendSetFlag(new()
                {
                    PlayerCharacterId = playerId,
                    FlagId = flagId,
                    FlagValue1 = flagValue1,
                    FlagValue2 = flagValue2
                });
            }
        }

        public static void SyncMovePlayer(MovePlayerMessage msg)
        {
            // Move messages are accepted only for the local player's own character; any other id
            // is logged and ignored.
            if (msg.PlayerCharacterId != GameState.LocalPlayer.Character.Character.EntityId) //If not sent to self
            {
                WarningHelper.Warning($"Tried to move player character with ID {msg.PlayerCharacterId} but character was not the local player.");
                return;
            }
            if (!GameState.TryGetPlayerFromCharacterId(msg.PlayerCharacterId, out var player)) return;
            if (player.Entity == null) return;
            // When this matches, the move goes through WorldManager, which takes both the world
            // and the position. Otherwise only the entity and the stored world and position of the
            // character are updated.
            if (player.Character.EntityId == GameState.LocalPlayer.EntityId)
            {
                WorldManager.MovePlayerToWorldAndPosition(msg.WorldId, msg.Position);
            }
            else
            {
                EntityController.MoveEntity(player.Character.EntityId, msg.Position);
                player.Character.WorldId = msg.WorldId;
                player.Character.Position = msg.Position;
            }
        }

        public static void SwitchWeapons()
        {
            // LastAttack is set on the player controller before EquipmentManager switches the
            // weapons.
            Globals.Game.PlayerController.LastAttack = 3;
            EquipmentManager.SwitchWeapons();
        }
    }
}
