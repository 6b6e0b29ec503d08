/*
 * Maps the disconnect reasons of Riptide and LiteNetLib onto the game's own DisconnectReason
 * through two switch expressions. Each library's traffic counters are formatted as text: three
 * lines for LiteNetLib and two for Riptide. Both formatters share PerSecond, which divides a byte
 * count by the elapsed seconds the caller passes in.
 */
using LiteNetLib;
using Riptide;
using ServerDisconnectReason = ObteRa.Server.Network.DisconnectReason;

namespace Calratec.Multiplayer.Network;

/// <summary>
/// The network libraries' disconnect reasons as the game's own, and their traffic counters as
/// text for the network statistics.
/// </summary>
public static class NetworkExtensions
{
    /// <summary>
    /// Any Riptide reason not listed here falls through to Disconnected.
    /// </summary>
    public static ServerDisconnectReason ToDisconnectReason(this Riptide.DisconnectReason reason) => reason switch
    {
        Riptide.DisconnectReason.NeverConnected => ServerDisconnectReason.NeverConnected,
        Riptide.DisconnectReason.ConnectionRejected => ServerDisconnectReason.ConnectionRejected,
        Riptide.DisconnectReason.TransportError => ServerDisconnectReason.TransportError,
        Riptide.DisconnectReason.TimedOut => ServerDisconnectReason.TimedOut,
        Riptide.DisconnectReason.Kicked => ServerDisconnectReason.Kicked,
        Riptide.DisconnectReason.ServerStopped => ServerDisconnectReason.ServerStopped,
        _ => ServerDisconnectReason.Disconnected,
    };

    /// <summary>
    /// Several LiteNetLib reasons merge: HostUnreachable and UnknownHost both become UnknownHost,
    /// ConnectionFailed becomes NeverConnected, and RemoteConnectionClose becomes ServerStopped.
    /// Unlisted reasons become Disconnected.
    /// </summary>
    public static ServerDisconnectReason ToDisconnectReason(this LiteNetLib.DisconnectReason reason) => reason switch
    {
        LiteNetLib.DisconnectReason.ConnectionFailed => ServerDisconnectReason.NeverConnected,
        LiteNetLib.DisconnectReason.ConnectionRejected => ServerDisconnectReason.ConnectionRejected,
        LiteNetLib.DisconnectReason.Timeout => ServerDisconnectReason.TimedOut,
        LiteNetLib.DisconnectReason.HostUnreachable => ServerDisconnectReason.UnknownHost,
        LiteNetLib.DisconnectReason.UnknownHost => ServerDisconnectReason.UnknownHost,
        LiteNetLib.DisconnectReason.NetworkUnreachable => ServerDisconnectReason.NetworkUnreachable,
        LiteNetLib.DisconnectReason.RemoteConnectionClose => ServerDisconnectReason.ServerStopped,
        LiteNetLib.DisconnectReason.InvalidProtocol => ServerDisconnectReason.InvalidProtocol,
        LiteNetLib.DisconnectReason.Reconnect => ServerDisconnectReason.Reconnect,
        LiteNetLib.DisconnectReason.PeerToPeerConnection => ServerDisconnectReason.PeerToPeerConnection,
        LiteNetLib.DisconnectReason.PeerNotFound => ServerDisconnectReason.PeerNotFound,
        _ => ServerDisconnectReason.Disconnected,
    };

    /// <summary>
    /// Packets and bytes each way, also per second over the logged time, and the packets lost.
    /// </summary>
    public static string ToReadableString(this NetStatistics statistics, double seconds) =>
        $"Sent: {statistics.PacketsSent} packets, {statistics.BytesSent} bytes ({PerSecond(statistics.BytesSent, seconds)} B/s)\n" +
        $"Received: {statistics.PacketsReceived} packets, {statistics.BytesReceived} bytes ({PerSecond(statistics.BytesReceived, seconds)} B/s)\n" +
        $"Lost: {statistics.PacketLoss} packets ({statistics.PacketLossPercent}%)";

    /// <summary>
    /// Messages and bytes each way, also per second over the logged time.
    /// </summary>
    public static string ToReadableString(this ConnectionMetrics metrics, double seconds) =>
        $"Sent: {metrics.MessagesOut} messages, {metrics.BytesOut} bytes ({PerSecond(metrics.BytesOut, seconds)} B/s)\n" +
        $"Received: {metrics.MessagesIn} messages, {metrics.BytesIn} bytes ({PerSecond(metrics.BytesIn, seconds)} B/s)";

    /// <summary>
    /// A zero or negative time prints a dash instead of a rate. Otherwise F0 rounds to whole bytes,
    /// so 1000 bytes over 3 seconds prints 333.
    /// </summary>
    private static string PerSecond(long amount, double seconds) => seconds > 0 ? (amount / seconds).ToString("F0") : "-";
}
