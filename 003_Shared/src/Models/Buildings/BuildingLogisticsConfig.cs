namespace Shared.Models.Buildings;

/// <summary>
/// What a building's logistics side takes or gives: resources and items, on repeating routes or on
/// request. A route is either repeating or requesting, never both.
/// </summary>
public struct BuildingLogisticsConfig
{
    public bool AcceptsRepeatingResources;
    public bool AcceptsRepeatingItems;
    public bool AcceptsRequestingResources;
    public bool AcceptsRequestingItems;

    private static readonly BuildingLogisticsConfig Items = new() { AcceptsRepeatingItems = true, AcceptsRequestingItems = true };
    private static readonly BuildingLogisticsConfig Resources = new() { AcceptsRepeatingResources = true, AcceptsRequestingResources = true };
    private static readonly BuildingLogisticsConfig All = new()
    {
        AcceptsRepeatingResources = true, AcceptsRepeatingItems = true,
        AcceptsRequestingResources = true, AcceptsRequestingItems = true
    };

    public static readonly BuildingLogisticsConfig CraftingBuildingDefaultInput = All;
    public static readonly BuildingLogisticsConfig CraftingBuildingDefaultOutput = Items;
    public static readonly BuildingLogisticsConfig ResourceProducingDefaultInput = Resources;
    public static readonly BuildingLogisticsConfig ResourceProducingDefaultOutput = Resources;
    public static readonly BuildingLogisticsConfig ResourceAndItemProducingDefaultOutput = All;
    public static readonly BuildingLogisticsConfig ItemProcessingInput = Items;
    public static readonly BuildingLogisticsConfig ItemProcessingOutput = Items;
    public static readonly BuildingLogisticsConfig MaterialStorageInput = Resources;
    public static readonly BuildingLogisticsConfig MaterialStorageOutput = Resources;
    public static readonly BuildingLogisticsConfig FoodStorageInput = Items;
    public static readonly BuildingLogisticsConfig TradingPostInput = All;
    public static readonly BuildingLogisticsConfig TradingPostOutput = All;

    /// <summary>
    /// Valid when exactly one of the two route kinds carries something.
    /// </summary>
    public readonly bool IsValid()
    {
        return (AcceptsRepeatingResources || AcceptsRepeatingItems) != (AcceptsRequestingResources || AcceptsRequestingItems);
    }
}
