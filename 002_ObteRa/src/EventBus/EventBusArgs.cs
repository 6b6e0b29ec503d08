using ObteRa.Server.Network;

namespace ObteRa.EventBus;

/// <summary>
/// What a receiver learns about an event beside its message: the peer that sent it and, for a
/// request (a Get), the id its response goes back under.
/// </summary>
public class EventBusArgs
{
    public ConnectedPeer Peer = null!;
    public ushort GetId;
}
