/*
 * Sets the owner id of an entity.
 */
namespace ObteRa.MessageModels.Entities;

public class SetEntityOwnerMessage
{
    public Guid EntityId;
    public int OwnerId;
}
