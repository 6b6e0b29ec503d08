// Stand-in for the Riptide networking library: the message, a bit buffer that is written on one
// side and read back in the same order on the other. A message made with an id carries it in its
// first 16 bits; the receiving peer reads it off before handing the message on.
using System.Buffers.Binary;
using System.Text;

namespace Riptide;

public enum MessageSendMode
{
    /// <summary>Sent once; lost if the datagram is lost.</summary>
    Unreliable,
    /// <summary>Resent until acknowledged, and handed on in the order sent.</summary>
    Reliable,
}

public sealed class Message
{
    private static readonly Stack<Message> Pool = new();

    /// <summary>
    /// The most bytes one message may hold; writing past it throws. A receiver can size its
    /// buffers from it.
    /// </summary>
    public static int MaxPayloadSize { get; } = 1 << 20;

    private byte[] _bytes = new byte[64];
    private int _writeBit;
    private int _readBit;

    internal MessageSendMode SendMode { get; private set; }

    private Message()
    {
    }

    public int UnreadBits => _writeBit - _readBit;

    /// <summary>
    /// A message without an id, such as the one that goes with a connection attempt.
    /// </summary>
    public static Message Create()
    {
        Message message;
        lock (Pool)
        {
            message = Pool.Count > 0 ? Pool.Pop() : new Message();
        }

        message.SendMode = MessageSendMode.Unreliable;
        return message;
    }

    public static Message Create(MessageSendMode sendMode, ushort id)
    {
        Message message = Create();
        message.SendMode = sendMode;
        message.AddUShort(id);
        return message;
    }

    /// <summary>
    /// Returns the message to the pool that Create takes from; it must not be used after this.
    /// </summary>
    public void Release()
    {
        Array.Clear(_bytes, 0, (_writeBit + 7) / 8);
        _writeBit = 0;
        _readBit = 0;
        lock (Pool)
        {
            Pool.Push(this);
        }
    }

    /// <summary>
    /// Leaves the next bits zero, for the reader to skip with SkipBits.
    /// </summary>
    public Message ReserveBits(int amount)
    {
        EnsureCapacity(amount);
        _writeBit += amount;
        return this;
    }

    public Message SkipBits(int amount)
    {
        CheckUnread(amount);
        _readBit += amount;
        return this;
    }

    /// <summary>
    /// Adds amount bytes of array from startIndex; with includeLength their count goes first, so
    /// that the reader need not know it.
    /// </summary>
    public Message AddBytes(byte[] array, int startIndex, int amount, bool includeLength)
    {
        if (includeLength)
        {
            AddLength(amount);
        }

        EnsureCapacity(amount * 8);
        for (int i = 0; i < amount; i++)
        {
            WriteByte(array[startIndex + i]);
        }

        return this;
    }

    public Message GetBytes(int amount, byte[] intoArray, int startIndex)
    {
        CheckUnread(amount * 8);
        for (int i = 0; i < amount; i++)
        {
            intoArray[startIndex + i] = ReadByte();
        }

        return this;
    }

    public Message AddString(string value)
    {
        byte[] utf8 = Encoding.UTF8.GetBytes(value);
        return AddBytes(utf8, 0, utf8.Length, true);
    }

    public string GetString()
    {
        int length = GetLength();
        byte[] utf8 = new byte[length];
        GetBytes(length, utf8, 0);
        return Encoding.UTF8.GetString(utf8);
    }

    internal Message AddUShort(ushort value)
    {
        EnsureCapacity(16);
        WriteByte((byte)value);
        WriteByte((byte)(value >> 8));
        return this;
    }

    internal ushort GetUShort()
    {
        CheckUnread(16);
        return (ushort)(ReadByte() | (ReadByte() << 8));
    }

    /// <summary>
    /// The bits written, as the bytes that travel: their count in 32 bits, then the bits packed.
    /// </summary>
    internal byte[] ToPayload()
    {
        int byteCount = (_writeBit + 7) / 8;
        byte[] payload = new byte[4 + byteCount];
        BinaryPrimitives.WriteInt32LittleEndian(payload, _writeBit);
        Array.Copy(_bytes, 0, payload, 4, byteCount);
        return payload;
    }

    internal static Message FromPayload(byte[] payload, int offset, int length)
    {
        if (length < 4)
        {
            throw new InvalidDataException("Message payload shorter than its header.");
        }

        int bits = BinaryPrimitives.ReadInt32LittleEndian(payload.AsSpan(offset));
        int byteCount = (bits + 7) / 8;
        if (bits < 0 || byteCount > length - 4)
        {
            throw new InvalidDataException($"Message payload holds {length - 4} bytes, its header says {bits} bits.");
        }

        Message message = Create();
        message.EnsureCapacity(bits);
        Array.Copy(payload, offset + 4, message._bytes, 0, byteCount);
        message._writeBit = bits;
        return message;
    }

    private void AddLength(int length)
    {
        // Seven bits a byte, the high bit set while more follow.
        uint value = (uint)length;
        do
        {
            byte part = (byte)(value & 0x7F);
            value >>= 7;
            EnsureCapacity(8);
            WriteByte(value != 0 ? (byte)(part | 0x80) : part);
        } while (value != 0);
    }

    private int GetLength()
    {
        int value = 0;
        for (int shift = 0; shift < 35; shift += 7)
        {
            CheckUnread(8);
            byte part = ReadByte();
            value |= (part & 0x7F) << shift;
            if ((part & 0x80) == 0)
            {
                return value;
            }
        }

        throw new InvalidDataException("Malformed length in message.");
    }

    private void WriteByte(byte value)
    {
        int index = _writeBit >> 3;
        int shift = _writeBit & 7;
        _bytes[index] |= (byte)(value << shift);
        if (shift != 0)
        {
            _bytes[index + 1] |= (byte)(value >> (8 - shift));
        }

        _writeBit += 8;
    }

    private byte ReadByte()
    {
        int index = _readBit >> 3;
        int shift = _readBit & 7;
        int value = _bytes[index] >> shift;
        if (shift != 0)
        {
            value |= _bytes[index + 1] << (8 - shift);
        }

        _readBit += 8;
        return (byte)value;
    }

    private void EnsureCapacity(int moreBits)
    {
        // One spare byte, because an unaligned byte write touches the byte after it.
        int needed = (_writeBit + moreBits + 7) / 8 + 1;
        if (needed - 1 > MaxPayloadSize)
        {
            throw new InvalidOperationException($"Message would exceed {nameof(MaxPayloadSize)} ({MaxPayloadSize} bytes).");
        }

        if (needed > _bytes.Length)
        {
            Array.Resize(ref _bytes, Math.Max(needed, _bytes.Length * 2));
        }
    }

    private void CheckUnread(int bits)
    {
        if (bits > UnreadBits)
        {
            throw new InvalidOperationException($"Tried to read {bits} bits, the message has {UnreadBits} left.");
        }
    }
}
