/*
 * Drives the dry plains ambience. OnUpdate spawns dust at the fade strength and, only while
 * TimeSystem reports night, fireflies at a third of it. GetAmbientColor blends a lazily built
 * half-hourly HSL table and converts it to RGB. Sun and moon come unchanged from
 * StandardBiomeAmbienceHandler. The table lives in a static field, so every caller of this class
 * shares it.
 */
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class DryPlainsBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly DryPlainsBiomeAmbienceHandler Instance = new();

    /// <summary>
    /// Holds 48 HSL triples, one per half hour from midnight, filled by the first GetAmbientColor
    /// call. Exactly 48 entries are required, because the lookup uses i without wrapping.
    /// </summary>
    public static Vector3[] TimeColors;

    public void OnUpdate(float dt)
    {
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);
        if (GameModels.Managers.TimeSystem.IsNight)
        {
            // Fireflies get a third of the biome fade, so a full strength of 1 passes 0.33.
            AmbientParticleSystem.SpawnFireflies(dt, FadeHandler.Strength * 0.33f);
        }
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

        // The hour is wrapped into one day by Mod, then doubled so each whole step is one table
        // slot. For example, 5.25 becomes 10.5, which selects slots 10 and 11 with amount 0.5.
        hour = hour.Mod(24);
        hour *= 2; // 0.5 for every unit
        int i = (int)hour;
        // Only the next index wraps. At slot 47 it becomes 0, so the 23:30 slot blends into
        // midnight's.
        int i2 = ((int)(hour + 1)) % TimeColors.Length;

        float amount = hour - i;
        Vector3 c1 = TimeColors[i];
        Vector3 c2 = TimeColors[i2];
        Vector3 ambient = ColorHelper.HslLerp(c1, c2, amount);
        // The blend is done in HSL, and the converted RGB is returned with no further scaling.
        return ColorHelper.Hsl2RgbVector3(ambient.X, ambient.Y, ambient.Z);
    }

    /// <summary>
    /// Both sun and moon are passed through from StandardBiomeAmbienceHandler without change.
    /// </summary>
    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        (Vector3 color, Vector3 direction) = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour);
        return (color, direction);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        (Vector3 color, Vector3 direction) = StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour);
        return (color, direction);
    }

    public FadeHandler FadeHandler { get; } = new FadeHandler();
}
