using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Worlds;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Player;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerManagers;

/// <summary>
/// The worlds as the players see them: a world removed for everyone, and the players put out of
/// a dungeon.
/// </summary>
public static class WorldServerManager
{
    public static void RemoveWorld(Guid worldId, bool fromBuildingController)
    {
        WorldSController.RemoveWorld(worldId, fromBuildingController);
        BaseServer.Instance.SendHostMessage("remove-world", new RemoveWorldMessage { WorldId = worldId }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// Each player in one of the dungeon's rooms goes out to its entrance (a tile's width out, the
    /// way its exit faces, as a player leaving it does) and is told so.
    /// </summary>
    public static void EjectPlayers(DungeonLocationModel location)
    {
        var outside = location.EntrancePosition.ToVector3Xy() + location.ExitDirection.DirectionToVector3() * 16;
        foreach (var joinedPlayer in PlayerServerService.JoinedPlayers.Values)
        {
            if (joinedPlayer.EntityId is not { } entityId
                || !ServerRunState.LoggedInPlayerCharacters.TryGetValue(entityId, out var player)
                || !location.Rooms.ContainsKey(player.Character.WorldId))
                continue;

            MovePlayer(player, joinedPlayer, location.ParentWorldId, outside);
        }
    }

    /// <summary>
    /// The server puts the player somewhere (in that world), and tells its client to go there.
    /// </summary>
    public static void MovePlayer(ServerPlayerCharacter player, ServerJoinedPlayerModel joinedPlayer, Guid worldId, Vector3 position)
    {
        PlayerServerManager.MovePlayer(player, worldId, position);
        BaseServer.Instance.SendHostMessageToPeer("move-player",
            new MovePlayerMessage { PlayerCharacterId = player.Character.EntityId, WorldId = worldId, Position = position }, joinedPlayer.Peer);
    }
}
