using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// A player that joined the running server through a connected peer: its player id (the one its
/// character plays under), its character's entity, once it stands in the world, and how many tiles
/// its view spans.
/// </summary>
public class ServerJoinedPlayerModel
{
    public int Id;
    public ConnectedPeer Peer = null!;
    public Guid? EntityId;
    public Point ViewArea;
}
