namespace ObteRa.Models;

/// <summary>
/// A point of interest that world generation may place: the map stamped into the world, the
/// biomes it may stand in, and how likely it is to be picked. DifficultyWeights, when set, give
/// its weight per area difficulty; otherwise Weight applies at every difficulty. Entries sharing a
/// Tag can be kept from being picked together. TypeDataId names the dungeon or room data that its
/// PoiType refers to.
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
}
