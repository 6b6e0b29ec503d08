namespace ObteRa.Toolkit;

/// <summary>
/// Tile bounds (the tiles a building, decoration or site takes, in tiles) and world positions (in
/// pixels).
/// </summary>
public static class TileBoundsHelper
{
    public static Vector2 GetCenteredPositionFromTileBounds(Rectangle tileBounds)
    {
        return new Vector2(tileBounds.X + tileBounds.Width / 2f, tileBounds.Y + tileBounds.Height / 2f) * FarmGame.WORLD_TILE_SIZE;
    }

    /// <summary>
    /// The middle of the bounds' top edge.
    /// </summary>
    public static Vector2 GetTopCenteredPositionFromTileBounds(Rectangle tileBounds)
    {
        return new Vector2(tileBounds.X + tileBounds.Width / 2f, tileBounds.Y) * FarmGame.WORLD_TILE_SIZE;
    }

    /// <summary>
    /// The smallest bounds that hold all the tiles.
    /// </summary>
    public static Rectangle GetTileBoundsFromPoints(IEnumerable<Point> tiles)
    {
        int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
        foreach (Point tile in tiles)
        {
            minX = Math.Min(minX, tile.X);
            minY = Math.Min(minY, tile.Y);
            maxX = Math.Max(maxX, tile.X);
            maxY = Math.Max(maxY, tile.Y);
        }

        return minX > maxX ? Rectangle.Empty : new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
    }
}
