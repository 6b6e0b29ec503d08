/*
 * Animates the radii and strength of a shockwave over Duration; other code reads the fields after
 * each update. An explosion grows to MaxRadius while its strength fades to zero. For example,
 * halfway through it has an outer radius of 0.5·MaxRadius, an inner radius of 0.35·MaxRadius and a
 * strength of 0.5·MaxStrength.
 */
using System;
using Microsoft.Xna.Framework;

namespace Calratec.Graphics.VFX;

public class VfxShockwave
{
    public Vector3 Position;
    public float MaxRadius;
    public float MaxStrength;
    public float Duration;
    public bool Explosion;
    public bool SmokeyDistortion;

    public float Time;
    public float CurrentOuterRadius;
    public float CurrentInnerRadius;
    public float CurrentStrength;
    public bool Finished;

    public void Update(float dt)
    {
        Time += dt;

        if (Time > Duration)
        {
            Finished = true;
            return;
        }

        if (Explosion)
        {
            CurrentOuterRadius = Math.Clamp(Time / Duration, 0f, 1f) * MaxRadius;
            CurrentInnerRadius = CurrentOuterRadius * 0.7f;
            CurrentStrength = MaxStrength * (1 - Math.Min(1, CurrentOuterRadius / MaxRadius));
        }
        else
        {
            // The two halvings cancel, so the ratio is Time / Duration. The ring reaches 35% of
            // MaxRadius, and strength ends at 0.2·0.65 = 0.13 of MaxStrength.
            var extendDuration = 0.5f * Duration;
            var currentTime = Time * 0.5f;
            CurrentOuterRadius = 0.35f * Math.Clamp(currentTime / extendDuration, 0, 1) * MaxRadius;
            CurrentInnerRadius = CurrentOuterRadius * 0.15f;
            CurrentStrength = 0.2f * MaxStrength * (1 - Math.Min(1, CurrentOuterRadius / MaxRadius));
        }
    }
}
