/*
 * Holds the shared day cycle that the biome handlers build on: a 48-entry HSL ambient table, sun
 * color and direction, moon color with a fixed direction, a night light curve, and default wind
 * and wetness. The static constructor builds the table once. Callers are expected to pass hours
 * from 0 to 24, because GetAmbientColor does not wrap them itself.
 */
using Calratec.Ambience.WeatherAmbienceHandlers;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;

public static class StandardBiomeAmbienceHandler
{
    /// <summary>
    /// Hue, saturation, lightness (ish)
    /// </summary>
    public static readonly Vector3[] TimeColors;

    /// <summary>
    /// Runs before the class is first used, so TimeColors is ready for every caller.
    /// </summary>
    static StandardBiomeAmbienceHandler()
    {
        var main = new Vector3(0.15277778f, 0.300f, 0.698f);
        var main2 = new Vector3(0.6388889f, 0.679f, 0.40500003f);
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
        
    public static Vector3 GetAmbientColor(float hour)
    {
        hour *= 2; // two colors per hour
        int former = (int) hour;
        // hour must be in [0, 24). former is not wrapped, so an hour of 24 or more, or a negative
        // hour, indexes outside the 48 entries.
        int latter = (int) (hour + 1) % TimeColors.Length;
        float timePassed = hour - former;

        var c1 = TimeColors[former];
        var c2 = TimeColors[latter];

        var col = c1.HslLerp(c2, timePassed);
            
        return (col.Hsl2RgbVector3());
    }
        
    public static (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        #region Formulas

        var topSunDir = new Vector3(-0.16f, 1f, 1.75f).NormalizeReturnSafe();
        var middleSunDir = new Vector3(-0.24f, 1.35f, 1.24f).NormalizeReturnSafe();
        var bottomSunDir = new Vector3(-1.32f, 0.6f, 0.8f).NormalizeReturnSafe();

        #endregion

        float sunsetStart = 4;
        float sunsetEnd = 22.5f;

        // fade runs from 0 at hour 4 to 1 at hour 22.5; for example, hour 13.25 gives 0.5.
        float fade = (hour - sunsetStart) / (sunsetEnd - sunsetStart);
            
        // Outside the window, including hours of 24 or more and negative hours, the sun has zero
        // color and rests at bottomSunDir.
        if (fade <= 0) // Night
            return (Vector3.Zero, bottomSunDir);
            
        if (fade >= 1) // Also night
            return (Vector3.Zero, bottomSunDir);
            
        Vector3 color = Vector3.One; // sun color

        // Fades in over hours 4 to 6 through SineInOut as elapsed goes from 0 to 1.
        if (hour < 6)
        {
            float elapsed = (hour - sunsetStart) / 2;
            color *= elapsed.SineInOut();
        }

        // Fades out over hours 21 to 22.5. For example, hour 21.75 gives elapsed 0.5, so the color
        // is scaled by QuartOut(0.5).
        if (hour > 21)
        {
            float elapsed = (hour - 21) / 1.5f;
            color *= (1-elapsed).QuartOut();
        }

        // Blends the top, doubled middle and bottom directions by fade, then normalizes. If
        // normalizing fails, it falls back to bottomSunDir and logs a warning.
        if (!CandideMathHelper.QuadraticInterpolation(topSunDir, middleSunDir * 2, bottomSunDir, fade).TryNormalize(out Vector3 sunDirection))
        {
            sunDirection = bottomSunDir;
            WarningHelper.Warning("Invalid sun direction");
        }

        return (color, sunDirection);
    }

    public static (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        #region Formulas

        var middleSunDir = new Vector3(-0.24f, 1.35f, 1.24f).NormalizeReturnSafe();

        #endregion

        float start = 9;
        float middle = 10.5f;
        float middleEnd = 16 + 0.5f;
        float end = 18;

        // The 12-hour shift makes the night window contiguous: shifted 9 to 18 is hour 21 through
        // 6.
        hour = (hour + 12) % 24;
            
        // Example: hour 22 shifts to 10, giving fade 1/9, and since 10 < 10.5 the color ramps by
        // SineIn(2/3).
        float fade = (hour - start) / (end - start);
            
        if (fade <= 0) // Night
            return (Vector3.Zero, middleSunDir);
            
        if (fade >= 1) // Also night
            return (Vector3.Zero, middleSunDir);
            
        // Base color is (0.2535, 0.43225, 1.326). It is at full strength from hour 22.5 to 4.5 and
        // fades out by hour 6.
        Vector3 color = new Vector3(0.195f, 0.3325f, 1.02f) * 1.3f;

        if (hour < middle)
        {
            float elapsed = (hour - start) / (middle - start);
            color *= elapsed.SineIn();
        }
        else if (hour > middleEnd)
        {
            float elapsed = (hour - middleEnd) / (end - middleEnd);
            color *= (1-elapsed).QuartIn();
        }

        // The direction is the same at every hour.
        Vector3 direction = middleSunDir;
        return (color, direction);
    }

    /// <summary>
    /// Returns 0 for hours 5.15 to 21 and 1 from 23 through 4, with SmoothStep ramps between. For
    /// example, hour 22 gives SmoothStep(1, 0, 0.5) = 0.5. Hours of 24 or more return 1.
    /// </summary>
    public static float GetTimeBasedLightCurve(float hour)
    {
        if (hour is <= 21 and >= 5.15f)
            return (0);

        if (hour > 21 && hour < 23)
            return (MathHelper.SmoothStep(1, 0, (23 - hour) / 2));
        
        // At hour 4 the argument is 1, so the curve is 1; it falls to 0 at 5.15.
        if (hour > 4 && hour < 5.15f)
            return (MathHelper.SmoothStep(0, 1, (5.15f - hour) / (5.15f - 4)));
        
        return (1);
    }

    public static float GetWind(float hour)
    {
        return 1;
    }

    public static float GetWetness(float hour)
    {
        return 0;
    }
}
