using ObteRa.Models.Dungeons;
using ObteRa.Models.Worlds;

namespace ObteRa;

/// <summary>
/// What the server works out from the game state while it runs, and does not save.
/// </summary>
public static class ServerRunState
{
    /// <summary>
    /// The world outside, which holds the tiles.
    /// </summary>
    public static WorldModel? OutsideWorld;
    public static sbyte[,] TileHeights = new sbyte[1, 1];
    public static Dictionary<Guid, ActiveDungeonModel> ActiveDungeons = new(); // Id to dungeon being played
}
