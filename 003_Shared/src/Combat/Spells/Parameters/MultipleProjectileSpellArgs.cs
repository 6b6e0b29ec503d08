/*
 * Holds settings for several projectiles from one cast: offset, speed, trail options, optional
 * collision sizes and duration override, and four optional ways to lay them out, namely direction
 * vectors, angles in degrees, pairs of angle in degrees and distance, and relative position
 * offsets, plus a flag making directions relative to the caster.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class MultipleProjectileSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public bool IsRelativeToCasterForward;
    public float ProjectileVelocity;
    public PersistentProjectileTerrainHit? PersistentProjectileTerrainHit;
    public string? ParticleTrailEmitterId;
    public bool UseParticleTrail = false;
    public float? ProjectileCollisionCircleRadius = null;
    public float? ProjectileCollisionHeight = null;
    public bool DirectionsAreRelativeToCasterDirection = false;
    public List<Vector2>? Directions;
    public List<float>? AnglesDeg;
    public List<(float angleDeg, float distance)>? OffsetsAnglesDeg;
    public List<Vector2>? RelativePositionOffsets;
    public float? OverrideSpellDuration;
}
