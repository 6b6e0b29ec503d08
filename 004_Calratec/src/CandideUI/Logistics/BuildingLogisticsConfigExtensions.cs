using Shared.Models.Buildings;

namespace Calratec.CandideUI.Logistics;

public static class BuildingLogisticsConfigExtensions
{
    /// <summary>
    /// The route kinds that a connection from an output to an input can carry: those that both
    /// sides accept. A missing side accepts nothing.
    /// </summary>
    public static (bool RepeatingResources, bool RepeatingItems, bool RequestingResources, bool RequestingItems) CompareAll(
        this BuildingLogisticsConfig? output, BuildingLogisticsConfig? input)
    {
        var from = output ?? default;
        var to = input ?? default;
        return (from.AcceptsRepeatingResources && to.AcceptsRepeatingResources,
            from.AcceptsRepeatingItems && to.AcceptsRepeatingItems,
            from.AcceptsRequestingResources && to.AcceptsRequestingResources,
            from.AcceptsRequestingItems && to.AcceptsRequestingItems);
    }
}
