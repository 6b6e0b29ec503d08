/*
 * Cheat message data naming a building and a construction id.
 */
namespace ObteRa.MessageModels.Buildings;

public class UpgradeBuildingCheatMessage
{
    public Guid BuildingId;
    public string ConstructionId;
}
