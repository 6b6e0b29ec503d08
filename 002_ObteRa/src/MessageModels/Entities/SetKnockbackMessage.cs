/*
 * Applies knockback to an entity with a position, a velocity and a duration.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Entities;

public class SetKnockbackMessage
{
    public required Guid EntityId;
    public required Vector3 KnockbackPosition;
    public required Vector3 KnockbackVelocity;
    public required float Duration;
}
