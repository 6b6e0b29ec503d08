/*
 * Request data naming a building, a construction id and a resource source.
 */
namespace ObteRa.MessageModels.Buildings;

public class TryUpgradeBuildingRequest
{
    public Guid BuildingId;
    public string ConstructionId;
    public Guid ResourcesSourceId;
}
