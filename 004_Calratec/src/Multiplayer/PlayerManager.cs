/*
 * Builds and updates the client's view of player characters. CreatePlayerEntity turns a character
 * model into an on-screen body bound to a controller; SpawnLocalPlayer and the per-frame player
 * loop both use it. Login, respawn, death, health, grave-marker and view-size messages change the
 * shared GameState. Player models live in GameState.PlayerCharacters keyed by player id, and
 * GameState.LocalPlayerId picks out the local one. Auras can arrive before a body exists, so they
 * wait on the model (DynamicEntityAuraList) or on GameState.LocalPlayer.Auras until a body is
 * created to take them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Calratec.Combat;

using Calratec.Database;
using Calratec.Database.Doodad;
using Calratec.Entities.PlayerState;
using Calratec.Graphics;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.PlayerMode;
using Calratec.World;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.PlayerCharacters;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Steam;
using Shared.Text;
using Steamworks;

namespace Calratec.Multiplayer
{
    public static class PlayerManager
    {
        /// <summary>
        /// Spawns the player base doodad and makes it a player body driven by the given controller,
        /// or returns null when the spawn fails. Callers treat null as a failed or skipped spawn.
        /// Position and direction come from the character before the controller initialises the
        /// entity. The body is registered under its id before auras are reapplied, since that
        /// reapply is addressed by id alone.
        /// </summary>
        public static EntityWrapper CreatePlayerEntity(ClientPlayerCharacter model, PlayerAnimationController controller)
        {
            var system = GameState.EntitySystem;
            var newEntity = DoodadDatabaseManager.SpawnDoodad(EntityIds.PlayerBaseEntityGuid, system, false, true);

            if (newEntity == null)
            {
                WarningHelper.Warning("CreatePlayerEntity: System is full, can't load player :(");
                return null;
            }

            // The body takes the character's entity id, which registration, aura lookups and
            // TryGetPlayerFromEntity all match against.
            newEntity.Id = model.Character.EntityId;
            newEntity.Stats.OnLoad();

            newEntity.MaskRef.SetFlag(Component.Network);
            // The body holds the character's inventory, as constructing a site asks of who does it.
            newEntity.MaskRef.SetFlag(Component.Inventory);
            // It is a player's body, which the shield and the renderer tell by its flag.
            newEntity.MaskRef.SetFlag(Component.Player);

            // The body's doodad names no controller of its own: it takes the player's, and is updated
            // through it.
            newEntity.MaskRef.SetFlag(Component.Controller);
            newEntity.Controller = controller;
            controller.AttachEntity(newEntity);
            newEntity.Position = model.Character.Position;
            newEntity.Direction = model.Character.Direction;
            controller.EntityInitialize();

            EntityManager.SyncRegister(newEntity.Id, newEntity);
            
            // Auras fetched while no body existed were parked on the model. The field is cleared
            // before they are reapplied, so a later spawn does not apply the same list again.
            if (model.DynamicEntityAuraList != null)
            {
                var auraList = model.DynamicEntityAuraList;
                model.DynamicEntityAuraList = null;
                AuraManager.SyncReapplyEntityAuras(newEntity.Id, auraList);
            }

            // State is recalculated whether or not parked auras were applied, so the body starts
            // from its current aura set.
            SharedEntityAuraManager.CalculateState(newEntity);

            // Zero or negative health, such as the -1 that RespawnPlayer writes, leaves the
            // freshly spawned body's own health in place.
            if (model.CurrentHealth > 0)
            {
                newEntity.Health = model.CurrentHealth;
            }

            // The skin includes worn equipment only when the equipment inventory is already loaded
            // on the client; otherwise it uses appearance alone.
            if (GameState.TryGetActiveInventory(model.Character.CharacterInventoryModel.EquipmentInventoryId, out var inventory))
            {
                PlayerSkinManager.ApplySkin(controller, model.Character.Appearance, inventory);
            }
            else
            {
                PlayerSkinManager.ApplySkin(controller, model.Character.Appearance);
            }

            // Only remote players ask the server for their current action and fetch their auras
            // here; the local player's auras come from the login response instead.
            if (!model.IsLocalPlayer)
            {
                NetworkManager.SendMessage("request-player-action", model.Character.PlayerId);

                AuraService.TryGetEntityAuras(model.Character.EntityId, auras =>
                {
                    // The callback may run when the model has no entity. In that case the list
                    // waits on the model, and the next CreatePlayerEntity call applies it.
                    if (model.Entity is { } entity)
                    {
                        AuraManager.ReapplyEntityAuras(entity, auras);
                        model.DynamicEntityAuraList = null;
                    }
                    else
                    {
                        model.DynamicEntityAuraList = auras;
                    }
                });
            }

            return newEntity;
        }

        /// <summary>
        /// Sets up the local player from the login response: it finds its own entry in the full
        /// game state, creates its model, rebuilds saved auras, moves it to its saved world and
        /// position, then subscribes to its inventory. Failing to find its entry, or failing to
        /// load the inventory, disconnects with a login connection error.
        /// </summary>
        public static void ClientLoggedIn(LoginResponseMessage message)
        {
            // When this client also started the server, the hosting player id is recorded as this
            // player's id.
            if (LocalHostServerManager.StartedServer)
            {
                ServerGlobals.HostingPlayerId = message.PlayerId;
            }

            var playerId = message.PlayerId;
            ServerPlayerMessage playerData = null;

            // Linear search over all players in the state; the first matching id wins.
            foreach (var p in message.FullGameState.Players)
            {
                if (p.PlayerId == playerId)
                {
                    playerData = p;
                    break;
                }
            }

            if (playerData == null)
            {
                ConnectService.ErrorDisconnect(DisconnectReason.ConnectionError,
                    StringDefinitions.GetFormatString("ConnectionError_Login", "0x1"));
                return;
            }

            // Rich presence groups friends by game id. The group size counts every player in the
            // full state, the local player included.
            if (SteamManager.Initialized)
            {
                SteamFriends.SetRichPresence("steam_player_group", $"game{message.FullGameState.GameDescription.GameId}");
                SteamFriends.SetRichPresence("steam_player_group_size", message.FullGameState.Players.Length.ToString(CultureInfo.InvariantCulture));
            }

            var clientPlayer = PlayerDataController.AddPlayerModel(playerData);
            
            Globals.Game.PlayerController.PlayerId = clientPlayer.Character.PlayerId;

            GameState.LocalPlayer.Id = playerData.PlayerId;
            GameState.LocalPlayer.Character = clientPlayer;
            // Cleared first so auras from an earlier session do not carry over; it stays null when
            // the response has no saved auras.
            GameState.LocalPlayer.Auras = null;
            
            if (message.SavedAuras is { } auras)
            {
                GameState.LocalPlayer.Auras = new ();
                foreach (var saveData in auras)
                {
                    var (auraId, state) = saveData;
                    var data = AuraDataBase.GetAuraOrMissing(auraId);
                    // Each saved aura is rebuilt by the factory registered for its aura type id,
                    // and its saved state is then loaded over the new instance. The list waits on
                    // LocalPlayer.Auras until SpawnLocalPlayer puts it on a body.
                    var aura = EntityAuraTypesDataBase.EntityAuraTypeDataMap[data.AuraTypeId](
                        data,
                        new ApplyAuraContext() { OwnerEntityId = state.CurrentArgs.OwnerEntityId, SpellBridge = ClientSpellManagerBridge.Instance },
                        state.CurrentArgs);
                    aura.BaseState.LoadState(state);

                    GameState.LocalPlayer.Auras.Add(aura);
                }
            }

            // The old body is deleted before the move. If the move fails, the client switches to
            // the outside world and spawns the player at a fixed point instead.
            Globals.Game.Player.Delete();
            if (!WorldManager.MovePlayerToWorldAndPosition(playerData.Model.Character.WorldId, playerData.Model.Character.Position))
            {
                WorldManager.SwitchWorld(GameState.OutsideWorldId);
                SpawnLocalPlayer(new Vector3(2048f, 2048f, 0));
            }

            // The camera targets Globals.Game.Player as it stands after the move or the fallback
            // spawn.
            Globals.Game.Camera.Target = Globals.Game.Player;
            PlayerCharacterManager.Setup();
            CaldemexPlayerDebuggerHelper.Client_Initialize(clientPlayer.Character.EntityId);
            
            // Inventory updates keep flowing to SyncUpdatePlayerCharacterInventory after the first
            // load; an error at any point disconnects the client.
            PlayerCharactersService.GetAndListenCharacterInventory(new GetCharacterInventoryMessage()
                {
                    PlayerCharacterId = GameState.LocalPlayer.EntityId
                },
                PlayerCharacterManager.SyncUpdatePlayerCharacterInventory,
                errorType =>
                {
                    ConnectService.ErrorDisconnect(DisconnectReason.ConnectionError,
                        StringDefinitions.GetFormatString("ConnectionError_Login", "0x2"));
                });

            QuestsController.SyncFullLocalPlayerCharacter(playerData);
        }

        /// <summary>
        /// Marks a known player alive at a new world and position and ignores unknown ids. Remote
        /// players change only on the model, and PlayerSystem.Update spawns their body once it is
        /// in range. The -1 health tells CreatePlayerEntity to keep the new body's full health.
        /// </summary>
        public static void RespawnPlayer(int playerId, Guid worldId, Vector3 position)
        {
            if (!GameState.PlayerCharacters.TryGetValue(playerId, out var playerModel))
            {
                return;
            }

            playerModel.Dead = false;
            playerModel.Character.WorldId = worldId;
            playerModel.Character.Position = position;
            playerModel.CurrentHealth = -1;
            if (playerModel.IsLocalPlayer)
            {
                // Parked auras are dropped so that a respawned local body starts without them.
                GameState.LocalPlayer.Auras = null;
                if (!WorldManager.MovePlayerToWorldAndPosition(worldId, position))
                {
                    ConnectService.ErrorDisconnect(DisconnectReason.Desync, StringDefinitions.GetString("ConnectionError_ClientError"));
                    return;
                }

                Globals.Game.Camera.Fix();
            }
        }

        /// <summary>
        /// Replaces the local body with a new one at the given position and carries over direction,
        /// velocity and acceleration from the current body. Returns false when the local player has
        /// no model or no entity could be spawned. On success the new body becomes
        /// Globals.Game.Player and the camera snaps to it.
        /// </summary>
        public static bool SpawnLocalPlayer(Vector3 position)
        {
            if (!GameState.PlayerCharacters.TryGetValue(GameState.LocalPlayerId, out var player))
            {
                return false;
            }

            // The controller is reset before CreatePlayerEntity attaches it to the new body.
            Globals.Game.PlayerController.Reset();

            EntityWrapper wrapper = Globals.Game.Player;
            player.Character.Position = position;
            player.Character.Direction = wrapper.Direction;
            player.Velocity = wrapper.Velocity;
            player.Acceleration = wrapper.Acceleration;
 
            // A full entity system yields no wrapper, and the spawn then fails.
            wrapper = CreatePlayerEntity(player, Globals.Game.PlayerController);
            if (wrapper == null)
            {
                return false;
            }

            // Auras kept from login overwrite the new body's aura list, then the field is cleared
            // so they are applied only once.
            if (GameState.LocalPlayer.Auras != null)
            {
                wrapper.System.General[wrapper.Eid].Auras = GameState.LocalPlayer.Auras;
                SharedEntityAuraManager.CalculateState(wrapper);
                GameState.LocalPlayer.Auras = null;
            }
            
            Globals.Game.Player = wrapper;
            Globals.Game.Camera.Target = wrapper;
            Globals.Game.Camera.Following = true;
            Globals.Game.Camera.JumpToTarget();
            wrapper.Position = position;
            // Energy starts at the body's Energy stat value.
            wrapper.Energy = wrapper.Stats.Get("Energy");
            return true;
        }

        public static void StartClient()
        {
            GameState.PlayerCharacters.Clear();
        }

        /// <summary>
        /// On disconnect every player model is dropped and both local id fields are set to -1.
        /// </summary>
        [EventBus("we-disconnected", true, "client-bus")]
        public static void Disconnected(DisconnectReason reason)
        {
            GameState.PlayerCharacters.Clear();
            GameState.LocalPlayerId = -1;
            GameState.LocalPlayer.Id = -1;
        }

        /// <summary>
        /// Runs once per death: if the model is already marked dead, nothing happens. Otherwise it
        /// reports the death locally and to the server, switches to the standard mode, stops the
        /// camera following, and queues a save.
        /// </summary>
        public static void LocalPlayerDied()
        {
            if (GameState.PlayerCharacters[GameState.LocalPlayerId].Dead)
            {
                return;
            }
            
            PlayerDataController.LocalPlayerDied();
            PlayerService.SendLocalPlayerDied();
            Globals.Game.SetModeManager(StandardModeManager.Instance);
            Globals.Game.Camera.FollowTarget(null);
            SaveSystem.QueueSave();
        }

        /// <summary>
        /// Changes only the model's position, not the body's.
        /// </summary>
        public static void MovePlayer(Vector3 position)
        {
            GameState.PlayerCharacters[GameState.LocalPlayerId].Character.Position = position;
        }

        /// <summary>
        /// Viewport size in tiles at the current zoom, truncated. For example, a 1920 by 1080
        /// viewport at scale 2 with 16-pixel tiles gives 60 by 33.
        /// </summary>
        public static Point CalculateViewArea()
        {
            return new Point(
                (int)(Globals.GraphicsDevice.Viewport.Width / Globals.CameraScale / SharedGlobals.TileSize),
                (int)(Globals.GraphicsDevice.Viewport.Height / Globals.CameraScale / SharedGlobals.TileSize)
            );
        }

        /// <summary>
        /// Sets the view size either from the viewport plus a margin (the 60 by 33 example becomes
        /// 68 by 47) or to a fixed 42 by 36. An unchanged size returns early, so the chunked world
        /// is not rebuilt on every call.
        /// </summary>
        public static void UpdatePlayerViewArea(bool allowAnySize)
        {
            Point newViewSize;
            if (allowAnySize)
            {
                newViewSize = CalculateViewArea();
                newViewSize += new Point(8, 14);
            }
            else
            {
                newViewSize = new Point(42, 36);
            }

            if (newViewSize == GameState.Config.PlayerViewSize)
            {
                return;
            }

            GameState.Config.PlayerViewSize = newViewSize;


            // While ChunkSize.X is 0, the new size is stored, but the world is not rebuilt and the
            // server is not told.
            if (GameState.Config.ChunkSize.X != 0)
            {
                ExteriorWorldHandler.World?.Dispose();
                ExteriorWorldHandler.World = new ChunkedWorld(GameState.Config.WorldSize, GameState.Config.ChunkSize,
                    GameState.Config.PlayerViewSize, GameState.Config.TileSize);

                PlayerService.SendSetPlayerViewArea(GameState.Config.PlayerViewSize);
            }
        }

        /// <summary>
        /// Grave markers are keyed by grave entity id: a new id adds a gravestone marker and a
        /// known id moves the existing one.
        /// </summary>
        public static void UpdatePlayersGrave(UpdatePlayersGraveMessage message)
        {
            var  id = message.GraveEntityId;
            if (!GameState.WorldMapMarkers.TryGetValue(id, out var marker))
            {
                GameState.WorldMapMarkers[id] = new ClientWorldMapMarker()
                {
                    Id = id,
                    // the position UpdatePlayersGraveMessage contains is after the offset already added, so its fine to ToScreenSpace
                    Position = message.Position.ToScreenSpace(),
                    WorldId = message.WorldId,
                    IconId = "map_marker:gravestone",
                    Name = null
                };
            }
            else
            {
                marker.Position =  message.Position.ToScreenSpace();
                marker.WorldId = message.WorldId;
            }
        }

        public static void RemovePlayersGrave(RemovePlayersGraveMessage message)
        {
            GameState.WorldMapMarkers.Remove(message.GraveEntityId);
        }

        /// <summary>
        /// SetHealth writes an absolute value; otherwise Value is a delta. For example, 80 health
        /// with Value -15 becomes 65. The model always changes, but the body changes only if it
        /// exists and is not removed.
        /// </summary>
        public static void ChangePlayerHealth(ChangePlayerHealthMessage message)
        {
            if (message.SetHealth)
            {
                GameState.PlayerCharacters[GameState.LocalPlayerId].CurrentHealth = message.Value;
                if (Globals.Game.Player is { Removed: false, } me)
                {
                    me.Health = message.Value;
                }
            }
            else
            {
                GameState.PlayerCharacters[GameState.LocalPlayerId].CurrentHealth += message.Value;
                if (Globals.Game.Player is { Removed: false, } me)
                {
                    me.Health += message.Value;
                }
            }
        }

        /// <summary>
        /// Linear scan matching the entity's id against each character's entity id; a null entity
        /// or no match returns false with a null result.
        /// </summary>
        public static bool TryGetPlayerFromEntity(EntityWrapper entity, [NotNullWhen(true)] out ClientPlayerCharacter playerCharacter)
        {
            playerCharacter = null;

            if (entity == null) return false;

            foreach (var pc in GameState.PlayerCharacters.Values)
            {
                if (entity.Id != pc.Character.EntityId) continue;

                playerCharacter = pc;
                return true;
            }

            return false;
        }
    }
}
