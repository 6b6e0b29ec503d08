using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

/// <summary>
/// The light of an interior world: the ambient colour by day and by night, whether it follows the
/// time of day, or a fixed hour when the time is locked.
/// </summary>
public class LightingProperties
{
    public Color Ambient = Color.White;
    public Color NightAmbient = Color.White;
    public bool TimeBasedLights;
    public bool LockTime;
    public float Hour = 12f;
}
