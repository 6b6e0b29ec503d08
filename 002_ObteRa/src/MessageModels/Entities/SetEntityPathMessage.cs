/*
 * Gives an entity a path of 2D points, an optional target, and its current position, velocity and
 * direction. The update variant also names the owning player.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Entities;

public class SetEntityPathMessage
{
    public Guid EntityId;
    /// <summary>
    /// Required, so it must be assigned, though the list it holds may be empty.
    /// </summary>
    public required List<Vector2> Path;
    public Guid? TargetEntityId;
    public Vector3 Position;
    public Vector3 Velocity;
    public float Direction;
}

public class UpdateEntityPathMessage
{
    public Guid EntityId;
    public int OwnerPlayerId;
    public required List<Vector2> Path;
    public Guid? TargetEntityId;
    public Vector3 Position;
    public Vector3 Velocity;
    public float Direction;
}
