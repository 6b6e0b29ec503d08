// Stand-in for the Riptide networking library, which no package registry serves. It really
// carries messages between a Client and a Server over a transport (UDP here); its events are
// raised from Update, on the thread that calls it. There are no message-handler attributes: every
// message goes to MessageReceived.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using Riptide.Transports;

namespace Riptide;

public class Client
{
    private enum State
    {
        NotConnected,
        Connecting,
        Connected,
    }

    private readonly IClient _transport;
    private readonly byte[] _buffer = new byte[Protocol.MaxDatagramSize];
    private State _state;
    private EndPoint? _remote;
    private byte[] _connectDatagram = [];
    private int _attemptsLeft;
    private long _lastAttempt;
    private bool _transportFailed;

    public Client(IClient transport)
    {
        _transport = transport;
    }

    public event EventHandler? Connected;
    public event EventHandler? ConnectionFailed;
    public event EventHandler<DisconnectedEventArgs>? Disconnected;
    public event EventHandler<MessageReceivedEventArgs>? MessageReceived;

    /// <summary>
    /// The connection to the server, once it has accepted this client.
    /// </summary>
    public Connection? Connection { get; private set; }

    public short SmoothRTT => Connection?.SmoothRTT ?? -1;

    public short RTT => Connection?.RTT ?? -1;

    /// <summary>
    /// Milliseconds of silence from the server after which the connection counts as lost.
    /// </summary>
    public int TimeoutTime { get; set; } = 5000;

    /// <summary>
    /// Starts connecting to hostAddress ("ip:port"), with one attempt a second, at most
    /// maxConnectionAttempts of them; message goes to the server with each attempt. False when
    /// the address cannot be used. Connected or ConnectionFailed follows from Update.
    /// messageHandlerGroupId and useMessageHandlers are taken for the caller's sake: this
    /// stand-in has no message handlers.
    /// </summary>
    public bool Connect(string hostAddress, int maxConnectionAttempts, byte messageHandlerGroupId, Message? message, bool useMessageHandlers)
    {
        Disconnect();
        if (!_transport.Connect(hostAddress, out _remote, out string? connectError))
        {
            RiptideLogger.Log($"Cannot connect to {hostAddress}: {connectError}");
            return false;
        }

        message ??= Message.Create();
        byte[] payload = message.ToPayload();
        message.Release();
        _connectDatagram = [Protocol.Connect, .. payload];
        _attemptsLeft = Math.Max(1, maxConnectionAttempts);
        _state = State.Connecting;
        _transportFailed = false;
        _lastAttempt = Environment.TickCount64;
        SendDatagram(_connectDatagram, _connectDatagram.Length);
        return true;
    }

    public void Send(Message message, bool shouldRelease = true)
    {
        if (_state == State.Connected)
        {
            Connection!.Send(message);
        }

        if (shouldRelease)
        {
            message.Release();
        }
    }

    /// <summary>
    /// Takes in what the server sent, raising the events, and keeps the connection alive.
    /// </summary>
    public void Update()
    {
        long now = Environment.TickCount64;
        int length;
        while (_state != State.NotConnected && (length = _transport.Receive(_buffer)) > 0)
        {
            Handle(length, now);
        }

        if (_transportFailed && _state != State.NotConnected)
        {
            End(_state == State.Connected ? DisconnectReason.TransportError : DisconnectReason.NeverConnected, false);
        }
        else if (_state == State.Connecting && now - _lastAttempt >= Protocol.ConnectInterval)
        {
            if (--_attemptsLeft <= 0)
            {
                End(DisconnectReason.NeverConnected, false);
                return;
            }

            _lastAttempt = now;
            SendDatagram(_connectDatagram, _connectDatagram.Length);
        }
        else if (_state == State.Connected && !Connection!.Update(now, TimeoutTime))
        {
            End(DisconnectReason.TimedOut, false);
        }
    }

    public void Disconnect()
    {
        if (_state != State.NotConnected)
        {
            End(DisconnectReason.Disconnected, true);
        }
    }

    private void Handle(int length, long now)
    {
        switch (_buffer[0])
        {
            case Protocol.Welcome when _state == State.Connecting && length >= 3:
                Connection = new Connection(BinaryPrimitives.ReadUInt16LittleEndian(_buffer.AsSpan(1)), _remote!, SendDatagram, now);
                _state = State.Connected;
                RiptideLogger.Log($"Connected to {_remote} as client {Connection.Id}.");
                Connected?.Invoke(this, EventArgs.Empty);
                break;
            case Protocol.Reject when _state == State.Connecting:
                End(DisconnectReason.ConnectionRejected, false);
                break;
            case Protocol.Disconnect when _state == State.Connected && length >= 2:
                End((DisconnectReason)_buffer[1], false);
                break;
            default:
                if (_state == State.Connected)
                {
                    Connection!.Receive(_buffer, length, now, Deliver);
                }

                break;
        }
    }

    private void Deliver(Message message)
    {
        ushort id = message.GetUShort();
        MessageReceived?.Invoke(this, new MessageReceivedEventArgs(Connection!, id, message));
    }

    /// <summary>
    /// tellServer: this side ends it, rather than the server, the socket or the silence.
    /// </summary>
    private void End(DisconnectReason reason, bool tellServer)
    {
        bool wasConnected = _state == State.Connected;
        if (tellServer && wasConnected)
        {
            SendDatagram([Protocol.Disconnect, (byte)DisconnectReason.Disconnected], 2);
        }

        _state = State.NotConnected;
        _transport.Disconnect();
        RiptideLogger.Log($"Connection to {_remote} ended: {reason}.");
        if (wasConnected)
        {
            Disconnected?.Invoke(this, new DisconnectedEventArgs(reason));
        }
        else if (!tellServer)
        {
            // An attempt given up by this side itself fails quietly.
            ConnectionFailed?.Invoke(this, EventArgs.Empty);
        }
    }

    private void SendDatagram(byte[] datagram, int length)
    {
        try
        {
            _transport.Send(datagram, length);
        }
        catch (SocketException e)
        {
            RiptideLogger.Log($"Sending to {_remote} failed: {e.Message}");
            _transportFailed = true;
        }
    }
}
