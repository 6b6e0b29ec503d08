namespace DorleZa.Shared.Helpers;

/// <summary>
/// Random values that depend only on their inputs (a tile position, an id's hash code, a seed), so
/// every machine and every run gets the same value for the same tile or entity.
/// </summary>
public static class TileRandom
{
    /// <summary>
    /// Mixes the bits of a value so that neighbouring inputs give unrelated outputs.
    /// </summary>
    public static uint Hash(uint value)
    {
        value ^= value >> 16;
        value *= 0x7feb352du;
        value ^= value >> 15;
        value *= 0x846ca68bu;
        value ^= value >> 16;
        return value;
    }

    /// <summary>
    /// A hash from 0 to int.MaxValue.
    /// </summary>
    public static int Hash(int value) => (int)(Hash((uint)value) & 0x7FFFFFFFu);

    /// <summary>
    /// A hash of both values, from 0 to int.MaxValue.
    /// </summary>
    public static int Hash(int value, int seed) => (int)(Hash((uint)value ^ Hash((uint)seed)) & 0x7FFFFFFFu);

    /// <summary>
    /// A value over the whole uint range for the tile and seed.
    /// </summary>
    public static uint RandomInt(int x, int y, uint seed = 0) => Hash((uint)x * 0x8da6b343u ^ Hash((uint)y * 0xd8163841u ^ Hash(seed)));

    public static uint RandomInt(uint x, uint y, uint seed = 0) => RandomInt((int)x, (int)y, seed);

    /// <summary>
    /// A value from 0 up to (not including) 1 for the position and seed.
    /// </summary>
    public static float RandomFloat(float x, float y, float seed = 0f)
    {
        var hash = Hash(BitConverter.SingleToUInt32Bits(x) ^ Hash(BitConverter.SingleToUInt32Bits(y) ^ Hash(BitConverter.SingleToUInt32Bits(seed))));
        return (hash >> 8) / (float)(1 << 24);
    }

    /// <summary>
    /// A value from 0 up to (not including) amount for the seed.
    /// </summary>
    public static int RandomPositiveInt(int seed, int amount) => (int)(Hash((uint)seed) % (uint)amount);
}
