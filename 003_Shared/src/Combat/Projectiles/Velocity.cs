/*
 * Wraps one Vector3 as a projectile's velocity component.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Projectiles;

public struct Velocity
{
    public Vector3 Vector;
}
