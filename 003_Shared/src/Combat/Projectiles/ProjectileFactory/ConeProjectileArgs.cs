/*
 * Cone projectile shape: radius, angular width, collision height and distance offset.
 */
namespace Shared.Combat.Projectiles.ProjectileFactory;

public struct ConeProjectileArgs
{
    public float Radius;
    public float AngularWidth;
    public float CollisionHeight;
    public float DistanceOffset;
}
