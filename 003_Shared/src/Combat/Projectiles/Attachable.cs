/*
 * Ties a projectile to an owning entity's id at a relative offset.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Projectiles;

public struct Attachable
{
    public Guid EntityOwnerId;
    public Vector3 RelativePosition;
}
