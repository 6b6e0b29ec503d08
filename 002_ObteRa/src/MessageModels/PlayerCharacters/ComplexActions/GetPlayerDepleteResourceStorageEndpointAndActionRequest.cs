/*
 * Request data: an action id, a building, a resource id, an amount and a new entity id.
 */
namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class GetPlayerDepleteResourceStorageEndpointAndActionRequest
{
    public int ActionId;
    public Guid BuildingId;
    public string ResourceId;
    public int Amount;
    public Guid NewEntityId;
}
