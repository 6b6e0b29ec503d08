/*
 * Describes an entity's death with its dropped goods, remove info and an optional owning player
 * id; OverrideDropLocation is nullable, so a drop position is given only when a Vector3 is set.
 */
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Models.DropTables;

namespace ObteRa.MessageModels.Entities;

public class EntityDieAndDropGoodsMessage
{
	public Guid EntityId;
	public DroppedGoods DroppedGoods;
	public int? OwningPlayerId;
	public EntityRemoveInfo EntityRemoveInfo;

	public Vector3? OverrideDropLocation;
}
