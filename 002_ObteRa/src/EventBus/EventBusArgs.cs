using ObteRa.Server.Network;

namespace ObteRa.EventBus;

/// <summary>
/// What a receiver learns about an event beside its message: the peer that sent it.
/// </summary>
public class EventBusArgs
{
    public ConnectedPeer Peer = null!;
}
