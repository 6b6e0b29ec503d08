/*
 * Line projectile shape: range, width, collision height and a 2D offset.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Projectiles.ProjectileFactory;

public struct LineProjectileArgs
{
    public float Range;
    public float Width;
    public float CollisionHeight;
    public Vector2 Offset;
}
