/*
 * Carries an entity id, remove info, a world id and a required array of NewWorldItemInstanceModel
 * arguments, plus an owner player id that stays null when unset.
 */
using ObteRa.ServerServices;
using Shared.Entity;

namespace ObteRa.MessageModels.Entities;

public class EntityDieAndSpawnWorldItemsMessage
{
	public Guid EntityId;
	public required NewWorldItemInstanceModel[] Args;
	public EntityRemoveInfo EntityRemoveInfo;
	public Guid WorldId;

	public int? OwnerPlayerId;
}
