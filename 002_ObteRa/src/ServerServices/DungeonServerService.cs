using Microsoft.Xna.Framework;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.EventBus;
using ObteRa.MessageModels.Dungeons;
using ObteRa.MessageModels.Players;
using ObteRa.Models;
using ObteRa.Models.Dungeons;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using ObteRa.World.Generation;
using DorleZa.Shared.Models;

namespace ObteRa.ServerServices;

/// <summary>
/// Tells the player who goes in of a dungeon made active (with its entrance room's world) and
/// everyone of a dungeon location's new state; a player discovers a dungeon and goes into it and
/// from room to room.
/// </summary>
public static class DungeonServerService
{
    /// <summary>
    /// Told only to the player whose request makes it active, who goes in (a player logging in hears
    /// of its dungeon with the game state): each client's active dungeon is its own.
    /// </summary>
    public static void Send_ActiveDungeon(ActiveDungeonMessage msg)
    {
        if (ServerGlobals.CurrentPlayer?.Peer is { } peer)
        {
            BaseServer.Instance.SendHostMessageToPeer("update-active-dungeon", msg, peer);
        }
    }

    public static void Send_DungeonLocationToEveryone(DungeonLocationMessage msg)
    {
        BaseServer.Instance.SendHostMessage("update-dungeon-location", msg, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player came near an undiscovered dungeon's entrance: it is discovered, everyone told (as a
    /// boss's place is).
    /// </summary>
    [EventBus("discover-dungeon")]
    public static void OnReceive_DiscoverDungeon(DiscoverDungeonMessage message)
    {
        if (!ServerGameState.DungeonLocations.TryGetValue(message.LocationId, out var location) || location.State != DungeonState.Undiscovered)
        {
            return;
        }

        location.State = DungeonState.Discovered;
        BaseServer.Instance.SendHostMessage("discover-dungeon-location",
            new DiscoverDungeonLocationMessage { Location = location, DiscoveringPlayerId = ServerGlobals.CurrentPlayer?.Id }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player steps into a dungeon's entrance: the dungeon is made active (its rooms loaded) and
    /// the player goes into its entrance room.
    /// </summary>
    [EventBus("try-enter-dungeon")]
    public static void OnReceive_TryEnterDungeon(TryEnterDungeonMessage message, EventBusArgs args)
    {
        if (ServerGameState.DungeonLocations.TryGetValue(message.LocationId, out var location) && DungeonServerManager.TryActivateDungeon(location))
        {
            EnterRoom(args, location, location.Id, null);
        }
    }

    /// <summary>
    /// A player walks out of a dungeon room's side into the next room: it comes in at that room's
    /// way on the side the client names.
    /// </summary>
    [EventBus("try-enter-room")]
    public static void OnReceive_TryEnterRoom(TryEnterDungeonRoomMessage message, EventBusArgs args)
    {
        if (ServerGameState.DungeonLocations.TryGetValue(message.LocationId, out var location))
        {
            EnterRoom(args, location, message.RoomId, message.NextExitDirection);
        }
    }

    /// <summary>
    /// The player's client is told the active dungeon with the room's world (which it goes into),
    /// the player is put there and told to go in: the entrance room with the dungeon's intro, any
    /// other room plainly.
    /// </summary>
    private static void EnterRoom(EventBusArgs args, DungeonLocationModel location, Guid roomId, int? side)
    {
        if (PlayerServerService.GetPlayerInfoFromPeerId(args.Peer.Id) is not var (player, joinedPlayer)
            || !location.Rooms.TryGetValue(roomId, out var room) || !ServerRunState.ActiveDungeons.TryGetValue(location.Id, out var active)
            || !ServerGameState.Worlds.TryGetValue(roomId, out var world))
        {
            return;
        }

        BaseServer.Instance.SendHostMessageToPeer("update-active-dungeon", new ActiveDungeonMessage { ActiveDungeon = active, WorldModel = world }, joinedPlayer.Peer);
        Vector3 position = DungeonServerManager.GetRoomSpawnPosition(room, side);
        PlayerServerManager.MovePlayer(player, roomId, position);
        if (roomId == location.Id)
        {
            BaseServer.Instance.SendHostMessageToPeer("enter-dungeon", new EnterDungeonMessage { NewWorldId = roomId, Position = position }, joinedPlayer.Peer);
        }
        else
        {
            BaseServer.Instance.SendHostMessageToPeer("enter-room", new EnterRoomMessage { NewWorldId = roomId, Position = position }, joinedPlayer.Peer);
        }
    }

    /// <summary>
    /// With cheats on, a dungeon (a challenge dungeon by its id, else the dungeon room of that id) is
    /// placed as a place of interest with its entrance's outside map, whose top left corner is at the
    /// position.
    /// </summary>
    [EventBus("spawn-dungeon-cheat")]
    public static void OnReceive_SpawnDungeonCheat(SpawnDungeonCheatMessage message)
    {
        if (!ServerGameState.Config.CheatsEnabled)
        {
            return;
        }

        string id = message.ChallengeDungeonId;
        bool challenge = ChallengeDungeonDataBase.TryGetData(id, out var data);
        string? entranceRoomId = !challenge ? id
            : ChallengeDungeonConfigDataBase.TryGetConfigData(data!.ChallengeDungeonConfig, out var config) ? config.EntranceRoomDataId : null;
        if (!DungeonRoomDataBase.TryGetDungeonRoomData(entranceRoomId, out var entrance))
        {
            return;
        }

        // The outside map that the terminal's dungeon commands measure.
        var poi = new PoiData
        {
            Id = id, Map = entrance.ExteriorWorldMapId ?? "maps/poi/forest/td_forest_cliff_cave", TypeDataId = id,
            PoiType = challenge ? PoiType.ChallengeDungeon : PoiType.HandcraftedDungeon,
        };
        var map = PointOfInterestInserter.LoadTiledMap(poi.Map);
        var area = new RectangleF(new Vector2(message.Position.X, message.Position.Y) / FarmGame.WORLD_TILE_SIZE, new Vector2(map.HorizontalTiles, map.VerticalTiles));
        PoiServerManager.SpawnPoi(poi, area, 0, ServerGlobals.Random, false);
    }
}
