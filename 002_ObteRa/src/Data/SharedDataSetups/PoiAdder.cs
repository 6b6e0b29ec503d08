using ObteRa.Models;

namespace ObteRa.Data.SharedDataSetups;

/// <summary>
/// Writes the points of interest of one group into List: the id and map path of each get the
/// group's prefixes (the id also its size, and "dungeon:" for one that leads into a dungeon, as a
/// cluster names its members: "tiny:dungeon:ash_temple"), and each stands in the group's biomes
/// with its drop tables. An adder made by ForDifficulty weighs its entries by area difficulty;
/// otherwise an entry weighs DefaultWeight at every difficulty.
/// </summary>
public class PoiAdder
{
    public const float DefaultWeight = 100f;

    public List<PoiData> List = null!;
    public string[] BiomeIds = [];
    public string IdPrefix = "";
    public string PathPrefix = "";
    public DropTables DropTables;
    public List<(int Difficulty, float Weight)>? DifficultyWeights;

    public PoiAdder ForDifficulty(int difficulty, float weight) => ForDifficulty([(difficulty, weight)]);

    /// <summary>
    /// The same group, its entries weighed by these difficulties only.
    /// </summary>
    public PoiAdder ForDifficulty(List<(int Difficulty, float Weight)> weights)
    {
        var adder = (PoiAdder)MemberwiseClone();
        adder.DifficultyWeights = weights;
        return adder;
    }

    /// <summary>
    /// A map stamped into the world as it is.
    /// </summary>
    public PoiData Poi(PoiSize size, string id, string map, PoiLocationType poiLocationType = PoiLocationType.None, string? tag = null,
        bool findRadius = false, PoiPriority require = PoiPriority.None, float weight = DefaultWeight, string? puzzleReward = null)
    {
        var poi = Add(size, id, map, PoiType.ExteriorMap, poiLocationType, tag, findRadius, require, weight);
        poi.PuzzleReward = puzzleReward;
        return poi;
    }

    /// <summary>
    /// A map whose entrance leads into the handcrafted dungeon dungeonId.
    /// </summary>
    public PoiData Dungeon(PoiSize size, string id, string map, string dungeonId, PoiLocationType poiLocationType = PoiLocationType.None,
        string? tag = null, bool findRadius = false, string[]? possibleDescriptions = null, PoiPriority priority = PoiPriority.None,
        string? bossId = null, float weight = DefaultWeight)
    {
        var poi = Add(size, id, map, PoiType.HandcraftedDungeon, poiLocationType, tag, findRadius, priority, weight);
        poi.TypeDataId = dungeonId;
        poi.PossibleDescriptions = possibleDescriptions;
        poi.BossId = bossId;
        return poi;
    }

    /// <summary>
    /// A map whose entrance leads into one of the dungeons dungeonIds, drawn when it is placed.
    /// </summary>
    public PoiData RandomDungeon(PoiSize size, string id, string map, List<string> dungeonIds, PoiLocationType poiLocationType = PoiLocationType.None,
        bool findRadius = false, PoiPriority priority = PoiPriority.None)
    {
        var poi = Add(size, id, map, PoiType.RandomDungeons, poiLocationType, null, findRadius, priority, DefaultWeight);
        poi.TypeDataIds = dungeonIds;
        return poi;
    }

    /// <summary>
    /// A map whose entrance leads into the challenge dungeon challengeDungeonId.
    /// </summary>
    public PoiData ChallengeDungeon(PoiSize size, string id, string map, string challengeDungeonId, PoiLocationType poiLocationType = PoiLocationType.None)
    {
        var poi = Add(size, id, map, PoiType.ChallengeDungeon, poiLocationType, null, false, PoiPriority.None, DefaultWeight);
        poi.TypeDataId = challengeDungeonId;
        return poi;
    }

    /// <summary>
    /// An area scattered with the pois of this group named in members, by size and id within the
    /// group (as "tiny:ruined_home_6x7").
    /// </summary>
    public PoiData Cluster(PoiSize size, string id, string? map, List<string> members)
    {
        var poi = Add(size, id, map, PoiType.ScatteredPois, PoiLocationType.None, null, false, PoiPriority.None, DefaultWeight);
        poi.TypeDataIds = members;
        return poi;
    }

    /// <summary>
    /// As Cluster, where one of the members leads into a dungeon.
    /// </summary>
    public PoiData ClusterDungeon(PoiSize size, string id, string? map, List<string> members) => Cluster(size, id, map, members);

    private PoiData Add(PoiSize size, string id, string? map, PoiType poiType, PoiLocationType poiLocationType, string? tag,
        bool findRadius, PoiPriority priority, float weight)
    {
        var poi = new PoiData
        {
            Id = IdPrefix + size.ToString().ToLowerInvariant() + ":" + (poiType is PoiType.ExteriorMap or PoiType.ScatteredPois ? "" : "dungeon:") + id,
            BiomeIds = BiomeIds,
            Map = map == null ? null : PathPrefix + map,
            Size = size,
            PoiType = poiType,
            PoiLocationType = poiLocationType,
            DropTables = DropTables,
            DifficultyWeights = DifficultyWeights,
            Weight = weight,
            Tag = tag,
            FindRadius = findRadius,
            Priority = priority,
        };
        List.Add(poi);
        return poi;
    }
}
