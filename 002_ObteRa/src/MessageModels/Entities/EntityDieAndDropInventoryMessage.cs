/*
 * Holds only an entity id and its EntityRemoveInfo; neither field is required, so both may keep
 * their default values.
 */
using Shared.Entity;

namespace ObteRa.MessageModels.Entities;

public class EntityDieAndDropInventoryMessage
{
	public Guid EntityId;
	public EntityRemoveInfo EntityRemoveInfo;
}
