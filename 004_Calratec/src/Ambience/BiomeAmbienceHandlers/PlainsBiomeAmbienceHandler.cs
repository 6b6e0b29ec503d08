/*
 * Supplies the plains biome's ambience: dust, fireflies at night and optional fire sparks. The
 * ambient color is sampled twice per hour from its own lazily built 48-entry HSL table. Sun and
 * moon color and direction pass through unchanged from the standard handler.
 */
using Calratec.DebugTools;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public class PlainsBiomeAmbienceHandler : IBiomeAmbience
{
    public static readonly PlainsBiomeAmbienceHandler Instance = new PlainsBiomeAmbienceHandler();
    public FadeHandler FadeHandler { get; } = new(null);
        
    /// <summary>
    /// Hue, saturation, lightness (ish)
    /// </summary>
    public static Vector3[] TimeColors;

    public void OnUpdate(float dt)
    {
        AmbientParticleSystem.SpawnDustParticles(dt, FadeHandler.Strength);

        if (Calratec.GameModels.Managers.TimeSystem.IsNight)
            AmbientParticleSystem.SpawnFireflies(dt, FadeHandler.Strength);
            
        // Fire sparks follow the cinematic building-fires flag and are not scaled by the fade
        // strength, so fading this biome does not reduce them.
        if (SamuelsCinematicHelper.TurnOnBuildingFires)
            AmbientParticleSystem.SpawnFiresparks(dt);
    }
        
    public Vector3 GetAmbientColor(float hour)
    {
        hour = hour.Mod(24);

        // Built once on the first call. Its values match the volcanic table but differ from the
        // standard one in main2's lightness, 0.540 against 0.405.
        if (TimeColors == null)
        {
            var main = new Vector3(0.15277778f, 0.300f, 0.698f);
            var main2 = new Vector3(0.6388889f, 0.679f, 0.540f);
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
            
        // Example: hour 4.75 becomes 9.5, so former is 9 and latter is 10, and the two entries
        // blend half and half.
        hour *= 2; // two colors per hour
        int former = (int) hour;
        // Around midnight the upper slot wraps from 48 back to 0, so hour 23.9 blends slot 47
        // toward slot 0.
        int latter = (int) (hour + 1) % TimeColors.Length;
        float timePassed = hour - former;

        var c1 = TimeColors[former];
        var c2 = TimeColors[latter];

        var col = c1.HslLerp(c2, timePassed);

        return (col.Hsl2RgbVector3());
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        // The standard sun is used unchanged.
        var lol = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour);
            
        var color = lol.Color;
        var direction = lol.SunDirection;

        return (color, direction);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        // The standard moon is used unchanged.
        var lol = StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour);
            
        var color = lol.Color;
        var direction = lol.MoonDirection;

        return (color, direction);
    }
}
