namespace DorleZa.Shared.Tiled;

/// <summary>
/// Flags used in tile IDs to indicate orientation and tileset information.
/// </summary>
public static class TileFlags
{
    /// <summary>
    /// Indicates if the tile is flipped horizontally.
    /// </summary>
    public const uint FlippedHorizontallyFlag = 0x80000000;

    /// <summary>
    /// Indicates if the tile is flipped vertically.
    /// </summary>
    public const uint FlippedVerticallyFlag = 0x40000000;

    /// <summary>
    /// Indicates if the tile is flipped diagonally.
    /// </summary>
    public const uint FlippedDiagonallyFlag = 0x20000000;

    /// <summary>
    /// Tile index basic mask.
    /// </summary>
    public const uint TilesetMask = ~(FlippedHorizontallyFlag | FlippedVerticallyFlag | FlippedDiagonallyFlag);

    /// <summary>
    /// Flip only mask.
    /// </summary>
    public const uint FlipMask = FlippedHorizontallyFlag | FlippedVerticallyFlag | FlippedDiagonallyFlag;
}
