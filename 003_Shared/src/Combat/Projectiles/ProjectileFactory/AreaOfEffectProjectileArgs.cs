/*
 * Creation arguments for an area-of-effect projectile: collision radius and height, a particle
 * emitter id, a tick interval and two switches.
 */
namespace Shared.Combat.Projectiles.ProjectileFactory;

public struct AreaOfEffectProjectileArgs
{
    public float CollisionCircleRadius;
    public float CollisionHeight;
    public string ParticleEmitterId;
    public float TimeBetweenTicks;
    public bool CanAffectEnvironment;
    public bool ExplosiveKnockback;
}
