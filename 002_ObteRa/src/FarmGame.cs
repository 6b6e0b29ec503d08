namespace ObteRa;

/// <summary>
/// The measures of the game world.
/// </summary>
public static class FarmGame
{
    /// <summary>
    /// The side of a world tile, in world units (pixels).
    /// </summary>
    public const int WORLD_TILE_SIZE = 16;
}
