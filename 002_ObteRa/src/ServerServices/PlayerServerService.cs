using ObteRa.SyncStrategies;
using ObteRa.ServerManagers;
using ObteRa.MessageModels.Skills;
using ObteRa.Models.Player;
using DorleZa.Shared.Models;
using ObteRa.EventBus;
using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// The players that joined the server, by the id of the peer they joined through.
/// </summary>
public static class PlayerServerService
{
    public static readonly Dictionary<int, ServerJoinedPlayerModel> JoinedPlayers = new();

    /// <summary>
    /// True when some joined player has the point of the world loaded.
    /// </summary>
    public static bool IsInAnyPlayersView(Guid worldId, Vector2 position)
    {
        var area = new RectangleF(position);
        foreach (ServerJoinedPlayerModel player in JoinedPlayers.Values)
        {
            if (HasLoaded(player, area, worldId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Whether the player has the area of the world loaded: it stands in that world and, in the
    /// outside world, its view (with a chunk around it) takes the area in; interiors and other
    /// small worlds are loaded whole.
    /// </summary>
    public static bool HasLoaded(ServerJoinedPlayerModel player, RectangleF area, Guid worldId)
    {
        if (player.EntityId is not { } entityId || !ServerGameState.Entities.TryGetValue(entityId, out var entity) || entity.WorldId != worldId)
        {
            return false;
        }

        if (ServerRunState.OutsideWorld == null || worldId != ServerRunState.OutsideWorld.Id)
        {
            return true;
        }

        Point tileSize = ServerGameState.Config.TileSize;
        Point chunkSize = ServerGameState.Config.ChunkSize;
        var halfView = new Vector2(
            player.ViewArea.X * tileSize.X / 2f + chunkSize.X * tileSize.X,
            player.ViewArea.Y * tileSize.Y / 2f + chunkSize.Y * tileSize.Y);
        var loaded = new RectangleF(new Vector2(entity.Position.X, entity.Position.Y) - halfView, halfView * 2);
        return loaded.Intersects(area) || loaded.Contains(area.Position);
    }

    public static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfoFromPeerId(int peerId)
    {
        return JoinedPlayers.TryGetValue(peerId, out var joinedPlayer) ? GetPlayerInfo(joinedPlayer) : null;
    }

    public static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfoFromPeer(ConnectedPeer peer)
    {
        return GetPlayerInfoFromPeerId(peer.Id);
    }

    public static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfoFromJoinedPlayerId(Guid joinedPlayerId)
    {
        foreach (ServerJoinedPlayerModel joinedPlayer in JoinedPlayers.Values)
        {
            if (joinedPlayer.Id == joinedPlayerId)
            {
                return GetPlayerInfo(joinedPlayer);
            }
        }

        return null;
    }

    /// <summary>
    /// The character the joined player plays, once it is logged in.
    /// </summary>
    private static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfo(ServerJoinedPlayerModel joinedPlayer)
    {
        return joinedPlayer.EntityId is { } entityId && ServerRunState.LoggedInPlayerCharacters.TryGetValue(entityId, out var player)
            ? (player, joinedPlayer)
            : null;
    }

    /// <summary>
    /// A client levelled its player's skill.
    /// </summary>
    [EventBus("player-skills-changed")]
    public static void OnReceive_PlayerSkillsChanged(PlayerSkillsChangedMessage msg)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            SkillsServerManager.UpdateSkillLevel(player.Character, msg.SkillId, msg.CurrentSkillLevel, SyncStrategy.SkipCurrentPeer());
        }
    }

    [EventBus("peer-disconnected", true, "server-bus")]
    private static void OnPeerDisconnected(ConnectedPeer peer)
    {
        JoinedPlayers.Remove(peer.Id);
    }
}
