/*
 * Single projectile settings; CollisionLength is a nullable int, so null is kept distinct from a
 * length of zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace Shared.Combat.Projectiles.ProjectileFactory;

public struct SingleProjectileArgs
{
    public float CollisionCircleRadius;
    public float CollisionHeight;
    public bool UseParticleTrail;
    public string ParticleEmitterId;
    public int? CollisionLength;
}
