/*
 * Snapshot of an entity's id, position, velocity, direction, optional target id and controller
 * state plus an Owned flag, built from a ServerEntityModel by the factory below.
 */
using ObteRa.Entities;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Entities;

public class EntityInfoMessage
{
	public Guid EntityId;
	public Vector3 Position;
	public Vector3 Velocity;
	public float Direction;
	public Guid? TargetEntityId;
	public int? ControllerState;
	public bool Owned;

	/// <summary>
	/// Copies each field straight from the model, mapping model.Id to EntityId; Owned is not
	/// assigned here, so it stays false.
	/// </summary>
	public static EntityInfoMessage FromServerEntityModel(ServerEntityModel model)
	{
		return new EntityInfoMessage
		{
			Position = model.Position,
			Velocity = model.Velocity,
			Direction = model.Direction,
			TargetEntityId = model.TargetEntityId,
			ControllerState = model.ControllerState,
			EntityId = model.Id
		};
	}
}
