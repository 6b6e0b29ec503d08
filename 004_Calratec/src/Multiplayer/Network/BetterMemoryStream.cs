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
}
