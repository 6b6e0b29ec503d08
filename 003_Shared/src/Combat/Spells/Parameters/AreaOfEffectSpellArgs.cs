/*
 * Holds area-of-effect settings: cast offset, radius, height, tick interval, optional particle and
 * aura ids, and three flags.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class AreaOfEffectSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public float Radius;
    public float Height;

    public float TimeBetweenTicks = 0.0f;

    public string? ProjectileParticleId;
    public string? ApplyAuraId;

    public bool HasLightsource;

    public bool CanAffectEnvironment;

    public bool ExplosiveKnockback;
}
