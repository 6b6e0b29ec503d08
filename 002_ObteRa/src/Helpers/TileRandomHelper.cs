namespace DorleZa.Shared.Helpers;

/// <summary>
/// Random numbers by tile: the same tile always gets the same number (for where a crop sits in its
/// tile, which frame a tile is drawn with), on every machine.
/// </summary>
public sealed class TileRandomHelper
{
    public static readonly TileRandomHelper Instance = new();

    private TileRandomHelper()
    {
    }

    /// <summary>
    /// From 0 to int.MaxValue.
    /// </summary>
    public int Next(int x, int y) => (int)(TileRandom.RandomInt(x, y) & 0x7FFFFFFFu);

    /// <summary>
    /// From 0 up to (not including) max.
    /// </summary>
    public int Next(int max, int x, int y) => max <= 0 ? 0 : (int)(TileRandom.RandomInt(x, y) % (uint)max);

    /// <summary>
    /// From 0 up to (not including) 1.
    /// </summary>
    public float NextFloat(int x, int y) => TileRandom.RandomFloat(x, y);

    /// <summary>
    /// As Next, but never the number of the tile to the left, so that two neighbours differ.
    /// </summary>
    public int NextAntiRepeat(int max, int x, int y)
    {
        int value = Next(max, x, y);
        return max > 1 && value == Next(max, x - 1, y) ? (value + 1) % max : value;
    }
}
