using Shared.Models.Buildings;

namespace ObteRa.Models.Logistics;

/// <summary>
/// A logistics route that carries goods from one building's output to another building's input.
/// </summary>
public class LogisticsConnectionModel
{
    public Guid Id;
    public Guid SourceBuildingId;
    public Guid DestinationBuildingId;
    public BuildingLogisticsConfig Config;
}
