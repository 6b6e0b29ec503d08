/*
 * Light source settings: attenuation, radius, colour and offset, shadow flags for entities and
 * terrain, and a duration with optional fading by type and time.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics.VFX;

public struct VfxLightSourceArgs
{
    public Vector3 Attenuation;
    public float Radius;
    public Vector3 Color;
    public bool EntityShadows;
    public bool TerrainShadows;
    public float Duration;
    public bool IgnoreDuration;
    public bool Fade;
    public Fade.FadeType FadeType;
    public float FadeTime;
    public Vector3 Offset;
}
