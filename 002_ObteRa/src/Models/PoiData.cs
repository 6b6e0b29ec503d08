namespace ObteRa.Models;

/// <summary>
/// A point of interest that world generation may place: the map stamped into the world, the
/// biomes it may stand in, and how likely it is to be picked. DifficultyWeights, when set, give
/// its weight per area difficulty; otherwise Weight applies at every difficulty. Entries sharing a
/// Tag can be kept from being picked together. TypeDataId names the dungeon or room data that its
/// PoiType refers to; a random dungeon draws it from TypeDataIds, and a cluster is made of the pois
/// named there. Priority asks for a number of them in every world, and PossibleDescriptions are the
/// drop tables whose recipes a dungeon's description may name.
/// </summary>
public class PoiData
{
    public required string Id;
    public string[] BiomeIds = [];
    public string? Map;
    public PoiSize Size;
    public PoiType PoiType;
    public PoiLocationType PoiLocationType;
    public DropTables DropTables;
    public string? BossId;
    public string? TypeDataId;
    public List<(int Difficulty, float Weight)>? DifficultyWeights;
    public float Weight;
    public string? Tag;
    public List<string>? TypeDataIds;
    public PoiPriority Priority;
    public bool FindRadius;
    public string? PuzzleReward;
    public string[]? PossibleDescriptions;
    public bool Flippable;
}
