/*
 * Area-of-effect projectile data: radius, height, a tick timer with its interval, and two
 * switches.
 */
namespace Shared.Combat.Projectiles;

public struct AreaOfEffect
{
    public float Radius;
    public float Height;
    public float TickTimer;
    public float TimeBetweenTicks;
    public bool CanAffectEnvironment;
    public bool ExplosiveKnockback;
}
