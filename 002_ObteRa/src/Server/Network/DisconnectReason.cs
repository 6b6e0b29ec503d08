/*
 * Fourteen reasons a network connection can end or fail, from never connecting through timeouts
 * and kicks to peer lookup failures.
 */
namespace ObteRa.Server.Network
{
    public enum DisconnectReason
    {
        NeverConnected,
        ConnectionRejected,
        TransportError,
        TimedOut,
        Kicked,
        ServerStopped,
        Disconnected,
        PoorConnection,
        NetworkUnreachable,
        InvalidProtocol,
        UnknownHost,
        Reconnect,
        PeerToPeerConnection,
        PeerNotFound
    }
}
