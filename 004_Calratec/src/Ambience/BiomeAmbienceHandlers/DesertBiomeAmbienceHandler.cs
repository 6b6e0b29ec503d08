/*
 * Supplies the desert's lighting and particles. OnUpdate spawns dust scaled by the fade strength.
 * GetAmbientColor looks up a half-hourly HSL table, built on first use, and blends neighbouring
 * slots into a lifted RGB colour. GetSunColorAndDirection starts from the standard sun, then
 * brightens, warms and tilts it upward.
 */
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class DesertBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly DesertBiomeAmbienceHandler Instance = new();

    /// <summary>
    /// Holds 48 HSL triples, one per half hour from midnight, and stays null until the first
    /// GetAmbientColor call fills it. A replacement table must also have 48 entries, because the
    /// start index i is used without wrapping.
    /// </summary>
    public static Vector3[] TimeColors;

    public void OnUpdate(float dt)
    {
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);
    }

    public Vector3 GetAmbientColor(float hour)
    {
        if (TimeColors == null)
        {
            Vector3 day = new Vector3(0.1527778f, 0.30f, 0.698f);
            Vector3 twilight = new Vector3(0.6388889f, 0.679f, 0.54f);
            Vector3 night = new Vector3(0.072222225f, 0.746f, 0.659f);
            TimeColors = new[]
            {
                twilight, //00:00-00:30
                twilight, //00:30-01:00
                twilight, //01:00-01:30
                twilight, //01:30-02:00
                twilight, //02:00-02:30
                twilight, //02:30-03:00
                twilight, //03:00-03:30
                twilight, //03:30-04:00
                twilight, //04:00-04:30

                new Vector3(0.001666667f, 0.23f, 0.58f), //04:30-05:00
                new Vector3(0.06277778f, 0.53f, 0.58f), //05:00-05:30
                ColorHelper.HslLerp(new Vector3(0.07388889f, 0.730f, 0.58f), day, 0.5f), //05:30-06:00
                day, //06:00-06:30
                day, //06:30-07:00
                day, //07:00-07:30
                day, //07:30-08:00
                day, //08:00-08:30
                day, //08:30-09:00
                day, //09:00-09:30
                day, //09:30-10:00
                day, //10:00-10:30
                day, //10:30-11:00
                day, //11:00-11:30
                day, //11:30-12:00
                day, //12:00-12:30
                day, //12:30-13:00
                day, //13:00-13:30
                day, //13:30-14:00
                day, //14:00-14:30
                day, //14:30-15:00
                day, //15:00-15:30
                day, //15:30-16:00
                day, //16:00-16:30
                day, //16:30-17:00
                day, //17:00-17:30
                day, //17:30-18:00
                day, //18:00-18:30
                day, //18:30-19:00
                day, //19:00-19:30
                day, //19:30-20:00
                day, //20:00-20:30
                day, //20:30-21:00
                ColorHelper.HslLerp(day, night, 0.5f), //21:00-21:30
                night, //21:30-22:00
                new Vector3(0f, 0.22f, 0.58f), //22:00-22:30
                twilight, //22:30-23:00
                twilight, //23:00-23:30
                twilight //23:30-24:00
            };
        }

        // Example: hour 23.75 doubles to 47.5, so i is 47 and i2 wraps from 48 to 0. The result
        // lies halfway between the last slot and midnight's slot.
        hour = hour.Mod(24);
        hour *= 2; // 0.5 for every unit
        int i = (int)hour;
        int i2 = ((int)(hour + 1)) % TimeColors.Length;

        float amount = hour - i;
        Vector3 c1 = TimeColors[i];
        Vector3 c2 = TimeColors[i2];
        Vector3 ambient = ColorHelper.HslLerp(c1, c2, amount);
        // Lifts and compresses the RGB result. A channel of 0 becomes 0.28 and a channel of 1
        // becomes 0.68, which keeps the ambient in a narrow bright band.
        return (ColorHelper.Hsl2RgbVector3(ambient.X, ambient.Y, ambient.Z) + new Vector3(0.7f)) * 0.4f;
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        (Vector3 color, Vector3 direction) = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour);
        // Scales the standard sun colour per channel by 1.65, 1.575 and 1.5, making it brighter
        // and warmer.
        color *= new Vector3(1.1f, 1.05f, 1f) * 1.5f;
        // Weights the standard direction by 1.9 and adds a unit up vector before normalizing,
        // which pulls the sun toward straight up. If normalizing fails, plain up is used.
        if (!(direction * 1.9f + new Vector3(0, 1, 0)).TryNormalize(out direction))
        {
            direction = new Vector3(0, 1, 0);
        }

        return (color, direction);
    }

    public float GetWetness(float hour)
    {
        // Returns -1 for every hour.
        return -1;
    }

    public FadeHandler FadeHandler { get; } = new FadeHandler();
}
