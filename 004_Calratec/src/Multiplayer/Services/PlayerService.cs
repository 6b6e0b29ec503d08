/*
 * Handles server messages about players on the client, and sends the local player's actions to the
 * server. Receive methods are bound by their EventBus names. They update
 * GameState.PlayerCharacters, entities, the chat log and Steam rich presence, or hand the work to
 * PlayerManager and WorldManager. Handlers that look a player up return quietly when the id is
 * unknown. Send methods wrap NetworkManager.SendMessage with a route name and the Event message
 * type.
 */
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Equipment;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.Models;
using ObteRa.Server;
using ObteRa.Server.Network;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Text;
using System.Globalization;
using Shared.Steam;
using Steamworks;

namespace Calratec.Multiplayer.Services;

public static class PlayerService
{
    #region Receive

    /// <summary>
    /// The rich presence group size is the count of GameState.PlayerCharacters at the moment after
    /// the model is added.
    /// </summary>
    [EventBus("player-joined")]
    public static void PlayerJoined(ServerPlayerMessage player)
    {
        PlayerDataController.AddPlayerModel(player);

        ChatLogManager.SendLocalChatMessage(StringDefinitions.GetFormatString("Player_Chat_JoinedServer", player.Model.Character.Name), ChatMessageType.Basic);

        if (SteamManager.Initialized)
        {
            SteamFriends.SetRichPresence("steam_player_group_size", GameState.PlayerCharacters.Count.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// A player took a new name (the server tells everyone, this player too): its name tag, the map and
    /// the chat show it from now on; the local player's loaded character takes it too, so that leaving
    /// saves the character under it.
    /// </summary>
    [EventBus("player-changed-name")]
    public static void OnReceive_PlayerChangedName((int PlayerId, string Name) message)
    {
        // An unknown id skips the name tag update but still lets the local character update below
        // run.
        if (GameState.PlayerCharacters.TryGetValue(message.PlayerId, out ClientPlayerCharacter player))
        {
            player.Character.Name = message.Name;
        }
        // The pattern match skips the update when ConnectService.State holds no loaded character.
        if (message.PlayerId == GameState.LocalPlayerId && ConnectService.State.Character is { } loaded)
        {
            loaded.CharacterModel.Name = message.Name;
        }
    }

    /// <summary>
    /// Removing by id makes a repeated disconnect for the same id return early. After removal, the
    /// entity is detached if present, removed by id anyway, and the equipment inventory is
    /// unregistered. The chat line and group size come last, so the count no longer includes this
    /// player.
    /// </summary>
    [EventBus("player-disconnected")]
    public static void PlayerDisconnected(int playerId)
    {
        if (!GameState.PlayerCharacters.Remove(playerId, out ClientPlayerCharacter player))
        {
            return;
        }

        // Get rid of the entity that represented this player in this world
        if (GameState.TryGetEntity(player.Character.EntityId, out EntityWrapper entityWrapper))
        {
            EntityManager.Detach(entityWrapper);
        }

        // Remove the old entity, in case it was detached already but still exists.
        EntityManager.SyncRemoveEntity(player.Character.EntityId, new EntityRemoveInfo { RemoveType = EntityRemoveType.WentOffline });

        // Stops tracking the departed player's equipment inventory by its id.
        SimpleInventoryController.SyncUnregisterActiveInventory(player.Character.CharacterInventoryModel.EquipmentInventoryId);

        ChatLogManager.SendLocalChatMessage(StringDefinitions.GetFormatString("Player_Chat_LeftServer", player.Character.Name), ChatMessageType.Basic);

        if (SteamManager.Initialized)
        {
            SteamFriends.SetRichPresence("steam_player_group_size", GameState.PlayerCharacters.Count.ToString(CultureInfo.InvariantCulture));
        }
    }

    [EventBus("player-updates")]
    public static void PlayerUpdates(PlayerUpdatesMessage message)
    {
        PlayerDataController.UpdatePlayers(message.Messages, message.UpdateTime);
    }

    #region Map

    /// <summary>
    /// WorldId always takes the new id. LastKnownWorldId only does so when the id is a known world
    /// or dungeon location, so an id in neither keeps the previous value.
    /// </summary>
    [EventBus("player-switched-world")]
    public static void OnReceive_PlayerSwitchedWorld(PlayerSwitchedWorldMessage message)
    {
        if (!GameState.PlayerCharacters.TryGetValue(message.PlayerId, out var player))
        {
            return;
        }
        if (GameState.Worlds.ContainsKey(message.NewWorldId) || GameState.DungeonLocations.ContainsKey(message.NewWorldId))
        {
            player.LastKnownWorldId = message.NewWorldId;
        }
        player.Character.WorldId = message.NewWorldId;
    }

    #endregion

    /// <summary>
    /// The Dead flag makes a repeated death message a no-op. PlayerManager.LocalPlayerDied runs
    /// before Dead is set. The entity is forgotten as Died, and the controller is cleared.
    /// </summary>
    [EventBus("player-died")]
    public static void OnReceive_PlayerDied(PlayerDiedMessage message)
    {
        if (!GameState.PlayerCharacters.TryGetValue(message.PlayerId, out ClientPlayerCharacter player))
        {
            return;
        }

        if (player.Dead)
        {
            return;
        }

        if (player.IsLocalPlayer)
        {
            PlayerManager.LocalPlayerDied();
        }

        player.Dead = true;

        EntityWrapper entity = player.Entity;
        if (entity != null)
        {
            EntityController.ForgetEntity(entity, new EntityRemoveInfo { RemoveType = EntityRemoveType.Died }, false);
        }

        // Once the controller is null, OnReceive_PlayerSwitchedWeapons skips the attack lock for
        // this player.
        player.Controller = null;
    }

    [EventBus("respawn-player")]
    public static void OnReceive_RespawnPlayer(RespawnPlayerMessage message)
    {
        PlayerManager.RespawnPlayer(message.PlayerId, message.WorldId, message.Position);
    }

    #region Interactions

    [EventBus("enter-dungeon")]
    public static void OnReceive_EnterDungeon(EnterDungeonMessage message)
    {
        WorldManager.EnterInteriorWithDungeonIntro(message.NewWorldId, message.Position);
    }

    [EventBus("enter-room")]
    public static void OnReceive_EnterRoom(EnterRoomMessage message)
    {
        WorldManager.EnterInterior(message.NewWorldId, message.Position);
    }

    #endregion

    [EventBus("update-players-grave")]
    public static void OnReceive_UpdatePlayersGrave(UpdatePlayersGraveMessage message)
    {
        PlayerManager.UpdatePlayersGrave(message);
    }

    [EventBus("remove-players-grave")]
    public static void OnReceive_RemovePlayersGrave(RemovePlayersGraveMessage message)
    {
        PlayerManager.RemovePlayersGrave(message);
    }

    [EventBus("change-player-health")]
    public static void OnReceive_ChangePlayerHealth(ChangePlayerHealthMessage message)
    {
        PlayerManager.ChangePlayerHealth(message);
    }

    #region Equipment

    /// <summary>
    /// The local player's own controller takes the lock right away and needs no lookup. A remote
    /// player has to be known and still have a controller. Both branches set LastAttack to 3.
    /// </summary>
    [EventBus("equipment-players-switched-weapons")]
    public static void OnReceive_PlayerSwitchedWeapons(PlayerSwitchedWeaponsMessage msg)
    {
        if (msg.PlayerId == GameState.LocalPlayerId)
        {
            Globals.Game.PlayerController.LastAttack = 3f;
            return;
        }

        if (!GameState.PlayerCharacters.TryGetValue(msg.PlayerId, out ClientPlayerCharacter player))
        {
            WarningHelper.Warning($"{nameof(OnReceive_PlayerSwitchedWeapons)}: Failed getting character for player id {msg.PlayerId}");
            return;
        }

        // Lock attacking for the standard cool down when a player switches tools / weapons
        if (player.Controller != null)
        {
            player.Controller.LastAttack = 3f;
        }
    }

    #endregion

    #endregion

    #region Sending methods


    /// <summary>
    /// Only sends the request. Names change locally only when OnReceive_PlayerChangedName handles
    /// the incoming message.
    /// </summary>
    public static void SendSetDisplayName(string newName)
    {
        NetworkManager.SendMessage("player-changed-name", newName, (byte)RiptideServer.MessageType.Event);
    }

    /// <summary>
    /// Snapshot of the local entity's movement and health, stamped with the total game time at
    /// sending.
    /// </summary>
    public static void SendPlayerUpdate(EntityWrapper localPlayer)
    {
        NetworkManager.SendMessage("player-update", new PlayerUpdateMessage
        {
            PlayerId = GameState.LocalPlayerId,
            Direction = localPlayer.Direction,
            Position = localPlayer.Position,
            Velocity = localPlayer.Velocity,
            Acceleration = localPlayer.Acceleration,
            UpdateTime = Globals.GameTime.TotalGameTime,
            Health = localPlayer.Health
        }, (byte)RiptideServer.MessageType.Event);
    }

    /// <summary>
    /// The death position sent is the controller's last safe reset point, not the entity's current
    /// position.
    /// </summary>
    public static void SendLocalPlayerDied()
    {
        NetworkManager.SendMessage("player-died", new PlayerDiedMessage
        {
            PlayerId = GameState.LocalPlayerId,
            DeathPosition = Globals.Game.PlayerController.LastSafeResetPoint
        }, (byte)RiptideServer.MessageType.Event);
    }

    public static void SendSetFurnitureMode(bool furnitureMode)
    {
        NetworkManager.SendMessage("player-set-furniture-mode", new PlayerSetFurnitureMode
        {
            FurnitureMode = furnitureMode
        }, (byte)RiptideServer.MessageType.Event);
    }

    /// <summary>
    /// The mode byte is sent unchanged as the message's Type.
    /// </summary>
    public static void SendPlayerDieCheat(byte mode)
    {
        NetworkManager.SendMessage("player-die-cheat", new PlayerDieCheatMessage { Type = mode }, (byte)RiptideServer.MessageType.Event);
    }

    /// <summary>
    /// Sends a new view area after login. The initial one travels inside SendLogin's login message.
    /// </summary>
    public static void SendSetPlayerViewArea(Point viewArea)
    {
        NetworkManager.SendMessage("player-set-view-area", new SetPlayerViewAreaMessage() { ViewArea = viewArea }, (byte)RiptideServer.MessageType.Event);
    }

    public static void SendTeleport(TeleportMessage teleportMessage)
    {
        NetworkManager.SendMessage("player-teleport", teleportMessage, (byte)RiptideServer.MessageType.Event);
    }

    #endregion
}
