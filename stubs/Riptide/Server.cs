// Stand-in for the Riptide networking library: the server side. It takes connection attempts,
// lets HandleConnection accept or reject each (by the message that came with it), and carries
// messages to and from the accepted clients. Events are raised from Update.
using System.Net;
using System.Net.Sockets;
using Riptide.Transports;

namespace Riptide;

public class Server
{
    private readonly IServer _transport;
    private readonly byte[] _buffer = new byte[Protocol.MaxDatagramSize];
    private readonly Dictionary<EndPoint, Connection> _byEndPoint = new();
    private readonly Dictionary<ushort, Connection> _clients = new();
    private readonly HashSet<Connection> _pending = new();
    private bool _running;
    private ushort _maxClientCount;

    public Server(IServer transport)
    {
        _transport = transport;
    }

    public event EventHandler<ServerConnectedEventArgs>? ClientConnected;
    public event EventHandler<ServerDisconnectedEventArgs>? ClientDisconnected;
    public event EventHandler<MessageReceivedEventArgs>? MessageReceived;

    /// <summary>
    /// Called with each new connection and the message that came with its attempt; it must call
    /// Accept or Reject, now or later. Without it, every attempt is accepted.
    /// </summary>
    public Action<Connection, Message>? HandleConnection;

    /// <summary>
    /// The accepted clients.
    /// </summary>
    public Connection[] Clients => _clients.Values.ToArray();

    /// <summary>
    /// Milliseconds of silence from a client after which it counts as lost.
    /// </summary>
    public int TimeoutTime { get; set; } = 5000;

    public void Start(ushort port, ushort maxClientCount)
    {
        Stop();
        _transport.Start(port);
        _maxClientCount = maxClientCount;
        _running = true;
        RiptideLogger.Log($"Server started on port {port}.");
    }

    public void Update()
    {
        if (!_running)
        {
            return;
        }

        long now = Environment.TickCount64;
        int length;
        while (_running && (length = _transport.Receive(_buffer, out EndPoint? from)) > 0)
        {
            Handle(length, from!, now);
        }

        foreach (Connection client in _clients.Values.ToArray())
        {
            if (!client.Update(now, TimeoutTime))
            {
                Remove(client, DisconnectReason.TimedOut);
            }
        }
    }

    public void Accept(Connection connection)
    {
        if (!_pending.Remove(connection))
        {
            return;
        }

        _clients[connection.Id] = connection;
        SendWelcome(connection);
        RiptideLogger.Log($"Client {connection} connected.");
        ClientConnected?.Invoke(this, new ServerConnectedEventArgs(connection));
    }

    public void Reject(Connection connection)
    {
        if (_pending.Remove(connection))
        {
            _byEndPoint.Remove(connection.RemoteEndPoint);
            SendDatagram([Protocol.Reject], 1, connection.RemoteEndPoint);
        }
    }

    public void Send(Message message, ushort toClient, bool shouldRelease = true)
    {
        if (_clients.TryGetValue(toClient, out Connection? client))
        {
            client.Send(message);
        }

        if (shouldRelease)
        {
            message.Release();
        }
    }

    /// <summary>
    /// Tells every client that the server stopped, then closes the transport.
    /// </summary>
    public void Stop()
    {
        if (!_running)
        {
            return;
        }

        foreach (Connection client in _clients.Values)
        {
            SendDatagram([Protocol.Disconnect, (byte)DisconnectReason.ServerStopped], 2, client.RemoteEndPoint);
        }

        _clients.Clear();
        _pending.Clear();
        _byEndPoint.Clear();
        _transport.Shutdown();
        _running = false;
        RiptideLogger.Log("Server stopped.");
    }

    private void Handle(int length, EndPoint from, long now)
    {
        if (!_byEndPoint.TryGetValue(from, out Connection? connection))
        {
            if (_buffer[0] == Protocol.Connect)
            {
                Attempt(length, from, now);
            }

            return;
        }

        if (_pending.Contains(connection))
        {
            return;
        }

        switch (_buffer[0])
        {
            case Protocol.Connect:
                // The welcome was lost: the client is trying again.
                SendWelcome(connection);
                break;
            case Protocol.Disconnect:
                Remove(connection, DisconnectReason.Disconnected);
                break;
            default:
                connection.Receive(_buffer, length, now, message =>
                {
                    ushort id = message.GetUShort();
                    MessageReceived?.Invoke(this, new MessageReceivedEventArgs(connection, id, message));
                });
                break;
        }
    }

    private void Attempt(int length, EndPoint from, long now)
    {
        if (_clients.Count + _pending.Count >= _maxClientCount)
        {
            SendDatagram([Protocol.Reject], 1, from);
            return;
        }

        ushort id = 1;
        while (_clients.ContainsKey(id) || _pending.Any(p => p.Id == id))
        {
            id++;
        }

        Connection connection = new(id, from, (datagram, size) => SendDatagram(datagram, size, from), now);
        _byEndPoint[from] = connection;
        _pending.Add(connection);
        if (HandleConnection == null)
        {
            Accept(connection);
            return;
        }

        Message connectMessage;
        try
        {
            connectMessage = Message.FromPayload(_buffer, 1, length - 1);
        }
        catch (InvalidDataException)
        {
            Reject(connection);
            return;
        }

        try
        {
            HandleConnection(connection, connectMessage);
        }
        finally
        {
            connectMessage.Release();
        }
    }

    private void Remove(Connection client, DisconnectReason reason)
    {
        _clients.Remove(client.Id);
        _byEndPoint.Remove(client.RemoteEndPoint);
        RiptideLogger.Log($"Client {client} disconnected: {reason}.");
        ClientDisconnected?.Invoke(this, new ServerDisconnectedEventArgs(client));
    }

    private void SendWelcome(Connection connection)
    {
        SendDatagram([Protocol.Welcome, (byte)connection.Id, (byte)(connection.Id >> 8)], 3, connection.RemoteEndPoint);
    }

    private void SendDatagram(byte[] datagram, int length, EndPoint to)
    {
        try
        {
            _transport.Send(datagram, length, to);
        }
        catch (SocketException e)
        {
            // A lost datagram to one client; the connection's own resends and timeout deal with it.
            RiptideLogger.Log($"Sending to {to} failed: {e.Message}");
        }
    }
}
