/*
 * Holds grapple line settings; speed defaults to 384, while the angle, collision sizes and
 * duration override are optional and default to null.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class LineGrappleHookSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public float? AngleDeg;
    public float Speed = 384f;
    public string? ParticleTrailEmitterId;
    public bool UseParticleTrail;
    public float? ProjectileCollisionCircleRadius = null;
    public float? ProjectileCollisionHeight = null;
    public float? OverrideSpellDuration;
}
