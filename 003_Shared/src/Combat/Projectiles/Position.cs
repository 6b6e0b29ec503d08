/*
 * Holds a projectile's position as a Vector3 together with a float angle.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Projectiles;

public struct Position
{
    public Vector3 Vector;
    public float Angle;
}
