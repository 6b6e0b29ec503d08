/*
 * Message data naming the building to remove by its id.
 */
namespace ObteRa.MessageModels.Buildings;

public class RemoveBuildingMessage
{
    public Guid BuildingId;
}
