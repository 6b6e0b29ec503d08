/*
 * Supplies the forest biome's ambience. Each update spawns dust, plus fireflies at night, in
 * amounts scaled by the fade strength. The ambient color comes from a 48-entry HSL table that is
 * built on the first call and sampled twice per hour. The table lives in this class's own static
 * field, and its values differ from the other biomes' tables.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Calratec.Graphics;
using Calratec.World;
using Calratec.GameModels.Managers;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class ForestLightBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly ForestLightBiomeAmbienceHandler Instance = new ForestLightBiomeAmbienceHandler();

    public FadeHandler FadeHandler { get; } = new(null);

    /// <summary>
    /// Hue, saturation, lightness (ish)
    /// </summary>
    public static Vector3[] TimeColors;

    public void OnUpdate(float dt)
    {
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);

        if (TimeSystem.IsNight)
            AmbientParticleSystem.SpawnFireflies(dt, FadeHandler.Strength);
    }

    public Vector3 GetAmbientColor(float hour)
    {
        hour = hour.Mod(24);

        // The table is built only on the first call. Its 48 entries are 9 main2, three transition
        // entries, 30 main, one blend, transition1_2, one more entry and 3 main2, so index hour *
        // 2 covers the whole day.
        if (TimeColors == null)
        {
            var main = new Vector3(0.18055555f, 0.380f, 0.630f);
            var main2 = new Vector3(0.6388889f, 0.679f, 0.440f);
            var transition1_2 = new Vector3(0.072222225f, 0.746f, 0.659f);

            TimeColors = new[]
            {
                main2, main2, main2, main2, main2, main2, main2, main2, main2,
                new Vector3(0.0016666667f, 0.230f, 0.580f),
                new Vector3(0.06277778f, 0.530f, 0.580f),
                ColorHelper.HslLerp(new Vector3(0.07388889f, 0.730f, 0.580f), main, 0.5f),
                main, main, main, main, main, main, main, main, main, main,
                main, main, main, main, main, main, main, main, main, main,
                main, main, main, main, main, main, main, main, main, main,
                ColorHelper.HslLerp(main, transition1_2, 0.5f),

                transition1_2,
                new Vector3(0f, 0.220f, 0.580f),
                main2, main2, main2,
            };
        }

        hour *= 2; // two colors per hour
        int former = (int) hour;
        // The cast happens before the %, so slot 47 wraps to slot 0. For example, hour 23.75 gives
        // 47.5, so former is 47, latter is 0 and timePassed is 0.5.
        int latter = (int) (hour + 1) % TimeColors.Length;
        float timePassed = hour - former;

        var c1 = TimeColors[former];
        var c2 = TimeColors[latter];

        // Blends in HSL space and converts to RGB only at the end.
        var col = c1.HslLerp(c2, timePassed);

        return (col.Hsl2RgbVector3());
    }
}
