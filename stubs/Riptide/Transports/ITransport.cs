// Stand-in for the Riptide networking library: what a transport does for a Client or a Server.
// A transport only moves datagrams; connecting, ordering and resending are done above it.
using System.Net;

namespace Riptide.Transports;

public interface IClient
{
    /// <summary>
    /// Opens the way to hostAddress ("ip:port"); false, with the reason, when it cannot.
    /// </summary>
    bool Connect(string hostAddress, out EndPoint? remoteEndPoint, out string? connectError);

    void Send(byte[] datagram, int length);

    /// <summary>
    /// Copies the next datagram that arrived from the host into buffer and returns its length,
    /// or 0 when none is waiting. Never blocks.
    /// </summary>
    int Receive(byte[] buffer);

    void Disconnect();
}

public interface IServer
{
    void Start(ushort port);

    void Send(byte[] datagram, int length, EndPoint toEndPoint);

    /// <summary>
    /// As IClient.Receive, also telling where the datagram came from.
    /// </summary>
    int Receive(byte[] buffer, out EndPoint? fromEndPoint);

    void Shutdown();
}
