/*
 * Holds single projectile settings read by SharedSingleProjectileAttackSpell.GetProjectileArgs,
 * which falls back to radius 4 and height 20 when the collision sizes are null, converts AngleDeg
 * from degrees, and prefers OverrideSpellDuration to the spell's duration.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class SingleProjectileSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public bool IsRelativeToCasterBaseDirection;
    public float ProjectileVelocity;
    public PersistentProjectileTerrainHit? PersistentProjectileTerrainHit;
    public string? ParticleTrailEmitterId;
    public bool UseParticleTrail;
    public float? ProjectileCollisionCircleRadius = null;
    public float? ProjectileCollisionHeight = null;
    public int? ProjectileCollisionLength = null;
    public float? AngleDeg;
    public bool IsDirectionRelativeToCasterForward = false;

    public bool IsHoming;
    public float HomingTurnRate;
    public float? HomingDuration = default;
    public float? OverrideSpellDuration;
}
