/*
 * Tracks a projectile's elapsed lifetime against its maximum life length.
 */
namespace Shared.Combat.Projectiles;

public struct General
{
    public float TimeLived;
    public float MaxLifeLength;
}
