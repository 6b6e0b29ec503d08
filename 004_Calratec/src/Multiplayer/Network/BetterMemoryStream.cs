namespace Calratec.Multiplayer.Network;

/// <summary>
/// A MemoryStream that the network code reuses for every message: over a caller's buffer it
/// stays writable and its buffer stays reachable through GetBuffer, and its length can be set to
/// the size of each message read into that buffer.
/// </summary>
public class BetterMemoryStream : MemoryStream
{
    public BetterMemoryStream(int capacity) : base(capacity)
    {
    }

    public BetterMemoryStream(byte[] buffer) : base(buffer, 0, buffer.Length, true, true)
    {
    }

    public BetterMemoryStream(byte[] buffer, int index, int count) : base(buffer, index, count, true, true)
    {
    }

    /// <summary>
    /// Unlike MemoryStream's, a longer length keeps the bytes already in the buffer (the message
    /// just read into it) instead of clearing them.
    /// </summary>
    public override void SetLength(long value)
    {
        int length = (int)Length;
        TryGetBuffer(out ArraySegment<byte> buffer);
        byte[] kept = value > length ? buffer.Array.AsSpan(buffer.Offset + length, (int)Math.Min(value, Capacity) - length).ToArray() : [];
        base.SetLength(value);
        kept.CopyTo(buffer.Array, buffer.Offset + length);
    }
}
