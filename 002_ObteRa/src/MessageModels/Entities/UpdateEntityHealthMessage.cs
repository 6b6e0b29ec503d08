/*
 * Sets the health value of an entity.
 */
namespace ObteRa.MessageModels.Entities;

public class UpdateEntityHealthMessage
{
    public Guid EntityId;
    public float Health;
}
