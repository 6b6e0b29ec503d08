using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// A player that joined the running server through a connected peer.
/// </summary>
public class ServerJoinedPlayerModel
{
    public Guid Id;
    public ConnectedPeer Peer = null!;
}
