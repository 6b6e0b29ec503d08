using Shared.Models.Construction;

namespace Shared.Models.Buildings;

/// <summary>
/// A building kind: its maps, worker slots, logistics and what it does near it. Several entries
/// share one BuildingTypeId; only the Id tells the tiers apart.
/// </summary>
public class BuildingData
{
    public required string Id;
    public required string BuildingTypeId;
    public string? IconId;
    public string? ExteriorMap;
    /// <summary>
    /// Exterior map per biome category; an empty map blocks the building in that biome.
    /// </summary>
    public Dictionary<string, string>? BiomeCategoryExteriorMaps;
    public string? InteriorMap;
    public List<CitizenSlotData> CitizenSlots = new();
    public BuildingLogisticsConfig? Input;
    public BuildingLogisticsConfig? Output;
    public int MaxBuildingAppeal;
    public bool CanStartTown;
    public bool IsPlayerDecoratable;
    public FoodDispenser? FoodDispenser;
    public Dictionary<string, string>? Parameters;
    public BuildingProximityFunctionality? BuildingProximityFunctionality;
    public EntityProximityFunctionality? EntityProximityFunctionality;
    public TileProximityFunctionality? TileProximityFunctionality;
}
