using Shared.Models.DropTables;
using DorleZa.Shared.Models;
using Shared.Text;

namespace ObteRa.Models.Dungeons;

/// <summary>
/// A dungeon placed in the world. Its rooms are keyed by room id, and the entrance room's id is
/// the location's own id. DataId names its challenge dungeon or dungeon room data.
/// </summary>
public class DungeonLocationModel
{
    public Guid Id;
    public string DataId = "";
    public string? PoiDataId;
    public Guid ParentWorldId;
    public Point EntrancePosition;
    public StringId? Name;
    public string NamePrefixKey = "";
    public DungeonState State;
    public bool IsChallengeDungeon;
    public bool TransitionZonesChecked;
    public string? QuestId;
    public bool IsHidden;
    public float ExitDirection;
    // Its dungeon room data's icon and boss flag, which the world map reads.
    public string? IconId;
    public bool BossDungeon;
    public Dictionary<Guid, DungeonLocationRoomModel> Rooms = new();
    // The drops rolled ahead for the dungeon's chests, by chest number; none until rolled.
    public Dictionary<int, DroppedGoods>? PreRolledDrops;
}

/// <summary>
/// The saved state of one dungeon room: what was killed, which chests and wild citizens its
/// markers were given, and the stored states of its entities, by their "dsi" index.
/// </summary>
public class DungeonLocationRoomModel
{
    public Guid Id;
    public string DataId = "";
    public EnemyCount EnemyCount;
    public HashSet<ushort>? KilledEntities;
    public Dictionary<int, Guid>? ChestInventories;
    public Dictionary<int, Guid>? WildCitizens;
    public Dictionary<int, int>? StoredState;
    /// <summary>
    /// The room's ways out, by the side they face (the transport nodes' direction).
    /// </summary>
    public Dictionary<int, DungeonTransitionArea> TransitionAreas = new();
}

/// <summary>
/// A way out of a dungeon room: the box a player walks into, and the room it leads to (out of
/// the dungeon, when none).
/// </summary>
public record DungeonTransitionArea(Guid? NextRoomId, AxisAlignedBox TransitionArea, int Side);
