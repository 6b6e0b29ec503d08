using Microsoft.Xna.Framework;
using Shared.Messages;
using Shared.Text;

namespace Shared.Models.Construction;

/// <summary>
/// Something a player can build: what it costs, where it may stand and what it spawns.
/// </summary>
public class ConstructionModel
{
    public string Id = string.Empty;
    public StringId Name;
    public StringId? Description;
    public string? IconId;
    public ConstructionType Type;
    public string? SpawnedId;
    public Vector3 SpawnOffset;
    public string? PlaceSoundId;
    public ConstructionUiCategory ConstructionUiCategory;
    public ConstructionMaterialsAggregate ConstructionMaterialsRequirement = new();
    public ConstructionSpaceInfo ConstructionSpaceInfo = new();
    public float RequiredConstructionProgress;
    public int UpgradeLevel;
    /// <summary>
    /// Id of the construction this one upgrades, or null.
    /// </summary>
    public string? UpgradeForId;
    public bool SpawnInventory;
    public CreateNewInventoryMessage? SpawnInventoryParameters;
    public bool OnlyOutside;
    /// <summary>
    /// Can only be built by a player who has a town.
    /// </summary>
    public bool RequiresTown;

    /// <summary>
    /// The building or decoration data that the construction spawns, as its type says; null for
    /// the other types or an unknown id.
    /// </summary>
    public object? GetSpawnedObject() => Type switch
    {
        ConstructionType.Building => Data.BuildingDataBase.GetBuildingOrNull(SpawnedId),
        ConstructionType.Decoration => Data.DecorationsDataBase.GetDecorationOrNull(SpawnedId),
        _ => null
    };
}

/// <summary>
/// Amounts of materials by id, such as the cost of a construction or what is on hand.
/// </summary>
public class ConstructionMaterialsAggregate
{
    public Dictionary<string, int> MaterialAmounts = new();

    public bool IsEmpty => MaterialAmounts.Count == 0;

    public int GetAmountForResource(string materialId) => MaterialAmounts.GetValueOrDefault(materialId);

    public void AddMaterialAmount(string materialId, int amount)
    {
        MaterialAmounts[materialId] = MaterialAmounts.GetValueOrDefault(materialId) + amount;
    }

    public void AddMaterialAmounts(IEnumerable<KeyValuePair<string, int>> amounts)
    {
        foreach (var (materialId, amount) in amounts)
        {
            AddMaterialAmount(materialId, amount);
        }
    }

    public void AddMaterialAmounts(ConstructionMaterialsAggregate other) => AddMaterialAmounts(other.MaterialAmounts);

    /// <summary>
    /// True when this holds at least as much of every material the other holds.
    /// </summary>
    public bool EqualOrGreaterThan(ConstructionMaterialsAggregate other) =>
        other.MaterialAmounts.All(pair => GetAmountForResource(pair.Key) >= pair.Value);

    public void EmptyAll() => MaterialAmounts.Clear();
}

/// <summary>
/// Tiles a construction covers and how it is placed. The first area is the main one.
/// </summary>
public class ConstructionSpaceInfo
{
    [Flags]
    public enum PlacementRequirements
    {
        None = 0,
        AllowCrops = 1 << 5,
        ObstructionEntity = 1 << 6,
        ObstructionWorldItem = 1 << 7,
        RequireConstructedGround = 1 << 8,
        RequireEntity = 1 << 9,
        RequireExterior = 1 << 10,
        RequireHoleCover = 1 << 11,
        RequireInterior = 1 << 12,
        RequireSoil = 1 << 13,
        RequireStone = 1 << 14,
        RequireTerrain = 1 << 15,
        RequireWater = 1 << 16,
        WaterConnected = 1 << 17,
        // The same flags under the names that the data uses, as ConstructionHelper's check reads
        // them: tiles that a building may stand on (RequireTerrain), no entity in the way
        // (ObstructionEntity), no placed object (RequireEntity), inside or outside only.
        FreeTiles = RequireTerrain,
        NoEntities = ObstructionEntity,
        InteriorOnly = RequireInterior,
        ExteriorOnly = RequireExterior,
        NoFurniture = RequireEntity,
        FreeTilesAndNoEntities = FreeTiles | NoEntities,
        FreeTilesAndNoFurniture = FreeTiles | NoFurniture
    }

    public enum PlacementStyle
    {
        Single,
        Draggable,
        Line,
        Rectangle,
        Floor,
        Wall,
        Shelf,
        WallmountedShelf,
        BuildingPlacement
    }

    public ConstructionTileArea[] Areas = [];
    public PlacementStyle PlacingStyle;

    public ConstructionTileArea GetMainArea => Areas[0];
}

/// <summary>
/// A named group of constructions, such as the schematics unlocked together.
/// </summary>
public class ConstructionsGroupData
{
    public string Id = string.Empty;
    public string[] ConstructionIds = [];
}
