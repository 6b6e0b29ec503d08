// Stand-in for the Riptide networking library: the UDP transports. A thread per socket takes each
// datagram in as it arrives, so that none is dropped while the game is between two updates.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace Riptide.Transports.Udp;

/// <summary>
/// UdpSocket binds one socket and starts a background thread that copies each received datagram
/// into a concurrent queue; TryReceive drains it one datagram per call. UdpClient and UdpServer
/// each hold one socket, made by Connect or Start and closed by Disconnect or Shutdown. UdpClient
/// binds an ephemeral port of the host's address family and discards datagrams from any other
/// sender.
/// </summary>
public class UdpClient : IClient
{
    private UdpSocket? _socket;
    private IPEndPoint? _remote;

    public bool Connect(string hostAddress, out EndPoint? remoteEndPoint, out string? connectError)
    {
        remoteEndPoint = null;
        if (!IPEndPoint.TryParse(hostAddress, out IPEndPoint? remote) || remote.Port == 0)
        {
            connectError = $"'{hostAddress}' is not an ip:port address.";
            return false;
        }

        _remote = remote;
        _socket = new UdpSocket(new IPEndPoint(remote.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0));
        remoteEndPoint = remote;
        connectError = null;
        return true;
    }

    public void Send(byte[] datagram, int length)
    {
        _socket?.Send(datagram, length, _remote!);
    }

    public int Receive(byte[] buffer)
    {
        // Datagrams from anywhere but the host are dropped.
        while (_socket != null && _socket.TryReceive(buffer, out int length, out EndPoint from))
        {
            if (from.Equals(_remote))
            {
                return length;
            }
        }

        return 0;
    }

    public void Disconnect()
    {
        _socket?.Close();
        _socket = null;
    }
}

public class UdpServer : IServer
{
    private UdpSocket? _socket;

    public void Start(ushort port)
    {
        _socket = new UdpSocket(new IPEndPoint(IPAddress.Any, port));
    }

    public void Send(byte[] datagram, int length, EndPoint toEndPoint)
    {
        _socket?.Send(datagram, length, toEndPoint);
    }

    public int Receive(byte[] buffer, out EndPoint? fromEndPoint)
    {
        fromEndPoint = null;
        if (_socket == null || !_socket.TryReceive(buffer, out int length, out EndPoint from))
        {
            return 0;
        }

        fromEndPoint = from;
        return length;
    }

    public void Shutdown()
    {
        _socket?.Close();
        _socket = null;
    }
}

internal sealed class UdpSocket
{
    private readonly Socket _socket;
    private readonly ConcurrentQueue<(byte[] Datagram, EndPoint From)> _received = new();
    private volatile bool _closed;

    public UdpSocket(IPEndPoint localEndPoint)
    {
        _socket = new Socket(localEndPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp)
        {
            ReceiveBufferSize = 1 << 20,
            SendBufferSize = 1 << 20,
            // The receive thread wakes this often to see whether the socket was closed.
            ReceiveTimeout = 250,
        };
        _socket.Bind(localEndPoint);
        new Thread(ReceiveLoop) { IsBackground = true, Name = "Riptide UDP receive" }.Start();
    }

    public void Send(byte[] datagram, int length, EndPoint to)
    {
        _socket.SendTo(datagram, 0, length, SocketFlags.None, to);
    }

    public bool TryReceive(byte[] buffer, out int length, out EndPoint from)
    {
        if (_received.TryDequeue(out (byte[] Datagram, EndPoint From) next))
        {
            next.Datagram.CopyTo(buffer, 0);
            length = next.Datagram.Length;
            from = next.From;
            return true;
        }

        length = 0;
        from = null!;
        return false;
    }

    public void Close()
    {
        _closed = true;
        _socket.Close();
    }

    private void ReceiveLoop()
    {
        byte[] buffer = new byte[Protocol.MaxDatagramSize];
        EndPoint any = new IPEndPoint(_socket.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
        while (!_closed)
        {
            try
            {
                EndPoint from = any;
                int length = _socket.ReceiveFrom(buffer, ref from);
                if (length > 0)
                {
                    _received.Enqueue((buffer[..length], from));
                }
            }
            catch (SocketException e) when (e.SocketErrorCode is SocketError.ConnectionReset or SocketError.TimedOut or SocketError.WouldBlock)
            {
                // A timeout, or a datagram sent earlier that found no listener; later ones may.
            }
            catch (Exception e) when (e is SocketException or ObjectDisposedException)
            {
                return;
            }
        }
    }
}
