// Stand-in for the Riptide networking library: one end of a connection between a Client and a
// Server. It cuts messages into datagrams, resends reliable ones until they are acknowledged,
// hands them on in order, measures the round trip and notices a silent peer.
using System.Buffers.Binary;
using System.Net;

namespace Riptide;

public sealed class Connection
{
    private const int ChunkSize = 16000;
    private const int HeaderSize = 9;
    // Reliable datagrams in flight at once: about 128 KiB, which a loopback socket buffer holds.
    private const int Window = 8;
    private const int PingInterval = 1000;
    private const int MaxEarly = 1024;

    private readonly Action<byte[], int> _sendDatagram;
    private readonly Dictionary<uint, (byte[] Datagram, long SentAt)> _unacked = new();
    private readonly Queue<(uint Seq, byte[] Datagram)> _waiting = new();
    private readonly Dictionary<uint, byte[]> _early = new();
    private readonly MemoryStream _reliableParts = new();
    private uint _nextSeq;
    private uint _nextExpected;
    private uint _nextUnreliable;
    private uint _unreliableNo;
    private byte[]?[]? _unreliableParts;
    private int _unreliableMissing;
    private long _lastPing;

    internal Connection(ushort id, EndPoint remoteEndPoint, Action<byte[], int> sendDatagram, long now)
    {
        Id = id;
        RemoteEndPoint = remoteEndPoint;
        _sendDatagram = sendDatagram;
        LastHeard = now;
        _lastPing = now;
    }

    /// <summary>
    /// The number the server gave this client, from 1.
    /// </summary>
    public ushort Id { get; }

    /// <summary>
    /// Smoothed round trip in milliseconds, -1 until the first reply to a ping.
    /// </summary>
    public short SmoothRTT { get; private set; } = -1;

    /// <summary>
    /// The last round trip measured, in milliseconds; -1 until the first reply to a ping.
    /// </summary>
    public short RTT { get; private set; } = -1;

    public ConnectionMetrics Metrics { get; } = new();

    internal EndPoint RemoteEndPoint { get; }

    internal long LastHeard { get; private set; }

    public override string ToString() => $"{Id} ({RemoteEndPoint})";

    internal void Send(Message message)
    {
        byte[] payload = message.ToPayload();
        int parts = Math.Max(1, (payload.Length + ChunkSize - 1) / ChunkSize);
        if (parts > ushort.MaxValue)
        {
            throw new InvalidOperationException($"Message of {payload.Length} bytes is too long to send.");
        }

        bool reliable = message.SendMode == MessageSendMode.Reliable;
        uint unreliableNo = _nextUnreliable++;
        for (int part = 0; part < parts; part++)
        {
            int offset = part * ChunkSize;
            int length = Math.Min(ChunkSize, payload.Length - offset);
            byte[] datagram = new byte[HeaderSize + length];
            uint number = reliable ? _nextSeq++ : unreliableNo;
            datagram[0] = reliable ? Protocol.Reliable : Protocol.Unreliable;
            BinaryPrimitives.WriteUInt32LittleEndian(datagram.AsSpan(1), number);
            BinaryPrimitives.WriteUInt16LittleEndian(datagram.AsSpan(5), (ushort)part);
            BinaryPrimitives.WriteUInt16LittleEndian(datagram.AsSpan(7), (ushort)parts);
            Array.Copy(payload, offset, datagram, HeaderSize, length);
            if (reliable)
            {
                _waiting.Enqueue((number, datagram));
            }
            else
            {
                SendDatagram(datagram, datagram.Length);
            }
        }

        Metrics.MessagesOut++;
        SendWaiting(Environment.TickCount64);
    }

    /// <summary>
    /// Takes in one datagram from the peer; each message that it completes goes to deliver.
    /// </summary>
    internal void Receive(byte[] datagram, int length, long now, Action<Message> deliver)
    {
        LastHeard = now;
        Metrics.BytesIn += length;
        switch (datagram[0])
        {
            case Protocol.Reliable when length >= HeaderSize:
            {
                uint seq = BinaryPrimitives.ReadUInt32LittleEndian(datagram.AsSpan(1));
                SendAck(seq);
                if (seq < _nextExpected || seq - _nextExpected > MaxEarly)
                {
                    return;
                }

                _early[seq] = datagram.AsSpan(0, length).ToArray();
                while (_early.Remove(_nextExpected, out byte[]? next))
                {
                    _nextExpected++;
                    AddReliablePart(next, deliver);
                }

                break;
            }
            case Protocol.Unreliable when length >= HeaderSize:
                AddUnreliablePart(datagram, length, deliver);
                break;
            case Protocol.Ack when length >= 5:
                _unacked.Remove(BinaryPrimitives.ReadUInt32LittleEndian(datagram.AsSpan(1)));
                SendWaiting(now);
                break;
            case Protocol.Ping when length >= 9:
                datagram[0] = Protocol.Pong;
                SendDatagram(datagram, 9);
                break;
            case Protocol.Pong when length >= 9:
                long rtt = now - BinaryPrimitives.ReadInt64LittleEndian(datagram.AsSpan(1));
                RTT = (short)Math.Min(short.MaxValue, rtt);
                SmoothRTT = (short)Math.Min(short.MaxValue, SmoothRTT < 0 ? rtt : (SmoothRTT * 7 + rtt) / 8);
                break;
        }
    }

    /// <summary>
    /// Resends what is not yet acknowledged and pings the peer. False once the peer has been
    /// silent for longer than timeoutTime milliseconds.
    /// </summary>
    internal bool Update(long now, int timeoutTime)
    {
        if (now - LastHeard > timeoutTime)
        {
            return false;
        }

        long resendAfter = Math.Max(100, SmoothRTT * 2);
        foreach ((uint seq, (byte[] datagram, long sentAt)) in _unacked.ToArray())
        {
            if (now - sentAt >= resendAfter)
            {
                _unacked[seq] = (datagram, now);
                SendDatagram(datagram, datagram.Length);
            }
        }

        if (now - _lastPing >= PingInterval)
        {
            _lastPing = now;
            byte[] ping = new byte[9];
            ping[0] = Protocol.Ping;
            BinaryPrimitives.WriteInt64LittleEndian(ping.AsSpan(1), now);
            SendDatagram(ping, ping.Length);
        }

        return true;
    }

    private void SendWaiting(long now)
    {
        while (_unacked.Count < Window && _waiting.TryDequeue(out (uint Seq, byte[] Datagram) next))
        {
            _unacked[next.Seq] = (next.Datagram, now);
            SendDatagram(next.Datagram, next.Datagram.Length);
        }
    }

    private void SendAck(uint seq)
    {
        byte[] ack = new byte[5];
        ack[0] = Protocol.Ack;
        BinaryPrimitives.WriteUInt32LittleEndian(ack.AsSpan(1), seq);
        SendDatagram(ack, ack.Length);
    }

    private void SendDatagram(byte[] datagram, int length)
    {
        Metrics.BytesOut += length;
        _sendDatagram(datagram, length);
    }

    private void AddReliablePart(byte[] datagram, Action<Message> deliver)
    {
        ushort part = BinaryPrimitives.ReadUInt16LittleEndian(datagram.AsSpan(5));
        ushort parts = BinaryPrimitives.ReadUInt16LittleEndian(datagram.AsSpan(7));
        if (part == 0)
        {
            _reliableParts.SetLength(0);
        }

        _reliableParts.Write(datagram, HeaderSize, datagram.Length - HeaderSize);
        if (part == parts - 1)
        {
            Deliver(_reliableParts.GetBuffer(), (int)_reliableParts.Length, deliver);
        }
    }

    private void AddUnreliablePart(byte[] datagram, int length, Action<Message> deliver)
    {
        uint number = BinaryPrimitives.ReadUInt32LittleEndian(datagram.AsSpan(1));
        ushort part = BinaryPrimitives.ReadUInt16LittleEndian(datagram.AsSpan(5));
        ushort parts = BinaryPrimitives.ReadUInt16LittleEndian(datagram.AsSpan(7));
        if (parts == 1)
        {
            Deliver(datagram[HeaderSize..length], length - HeaderSize, deliver);
            return;
        }

        // Only the newest message is gathered: a part of another one drops the parts so far.
        if (_unreliableParts == null || number != _unreliableNo || _unreliableParts.Length != parts)
        {
            _unreliableNo = number;
            _unreliableParts = new byte[parts][];
            _unreliableMissing = parts;
        }

        if (part >= parts || _unreliableParts[part] != null)
        {
            return;
        }

        _unreliableParts[part] = datagram[HeaderSize..length];
        if (--_unreliableMissing == 0)
        {
            byte[] payload = _unreliableParts.SelectMany(p => p!).ToArray();
            _unreliableParts = null;
            Deliver(payload, payload.Length, deliver);
        }
    }

    private void Deliver(byte[] payload, int length, Action<Message> deliver)
    {
        Metrics.MessagesIn++;
        Message message = Message.FromPayload(payload, 0, length);
        try
        {
            deliver(message);
        }
        finally
        {
            message.Release();
        }
    }
}

/// <summary>
/// What went over one connection, counted since it was made.
/// </summary>
public sealed class ConnectionMetrics
{
    public long BytesIn { get; internal set; }
    public long BytesOut { get; internal set; }
    public long MessagesIn { get; internal set; }
    public long MessagesOut { get; internal set; }
}

/// <summary>
/// The first byte of every datagram says what it is.
/// </summary>
internal static class Protocol
{
    public const int MaxDatagramSize = 65536;
    public const int ConnectInterval = 1000;

    /// <summary>[1][connect message payload]</summary>
    public const byte Connect = 1;
    /// <summary>[2][ushort client id]</summary>
    public const byte Welcome = 2;
    /// <summary>[3]</summary>
    public const byte Reject = 3;
    /// <summary>[4 or 5][uint sequence or message number][ushort part][ushort parts][bytes]</summary>
    public const byte Reliable = 4;
    public const byte Unreliable = 5;
    /// <summary>[6][uint sequence]</summary>
    public const byte Ack = 6;
    /// <summary>[7 or 8][long sender's clock in ms]</summary>
    public const byte Ping = 7;
    public const byte Pong = 8;
    /// <summary>[9][byte DisconnectReason]</summary>
    public const byte Disconnect = 9;
}
