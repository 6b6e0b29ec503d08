using ObteRa.EventBus;
using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// The players that joined the server, by the id of the peer they joined through.
/// </summary>
public static class PlayerServerService
{
    public static readonly Dictionary<int, ServerJoinedPlayerModel> JoinedPlayers = new();

    [EventBus("peer-disconnected", true, "server-bus")]
    private static void OnPeerDisconnected(ConnectedPeer peer)
    {
        JoinedPlayers.Remove(peer.Id);
    }
}
