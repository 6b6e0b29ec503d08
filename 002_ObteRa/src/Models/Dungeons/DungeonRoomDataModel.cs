using Shared.Text;

namespace ObteRa.Models.Dungeons;

/// <summary>
/// A dungeon room layout: its interior map, the map of its entrance outside, and the sides its
/// doors open to.
/// </summary>
public class DungeonRoomDataModel
{
    /// <summary>
    /// One bit per door side, 1 &lt;&lt; side with sides numbered as CandideDirection (Right, Down,
    /// Left, Up). The values above the four side bits mark rooms that are not placed by their doors.
    /// </summary>
    [Flags]
    public enum RoomOrientation
    {
        TunnelHorizontal = 1 | 4,
        Entrance = 16,
        HandCrafted = 32,
        Dummy = 64
    }

    public required string Id;
    public StringId? DisplayName;
    public string? InteriorWorldMapId;
    public string? ExteriorWorldMapId;
    public RoomOrientation Orientation;
    public string? IconId;
    public float ExitDirection;
    public string? LootTableId;
    public bool BossDungeon;
    public bool IsGeneratedDungeonEntrance;
}
