/*
 * Lists entities to remove as tuples of entity id and EntityRemoveInfo, so each removal carries
 * its own info.
 */
using Shared.Entity;

namespace ObteRa.MessageModels.Entities;

public class RemoveEntitiesMessage 
{
	public required (Guid entityId, EntityRemoveInfo removeInfo)[] Entities;
}
