/*
 * Combines an entity id and remove info with a RequestSpawnEntitiesMessage, which is required and
 * so must be set in the initializer.
 */
using Shared.Entity;

namespace ObteRa.MessageModels.Entities;

public class EntityDieAndSpawnEntitiesMessage
{
	public Guid EntityId;
	public required RequestSpawnEntitiesMessage SpawnEntitiesMessage;
	public EntityRemoveInfo EntityRemoveInfo;
}
