/*
 * Volcanic-center ambience. OnUpdate spawns embers and dust through EffectHelper at rates scaled
 * by FadeHandler.Strength. GetAmbientColor blends a table of half-hour HSL entries and tints the
 * result toward red. Sun and moon values come unchanged from StandardBiomeAmbienceHandler, and the
 * light curve is held at 1.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;
public class VolcanicCenterBiomeAmbienceHandler : IBiomeAmbience
{
    public FadeHandler FadeHandler { get; } = new();
    public static readonly VolcanicCenterBiomeAmbienceHandler Instance = new();

    /// <summary>
    /// The ember rate of 16 and dust rate of 4 are multiplied by FadeHandler.Strength, so both are
    /// 0 when the strength is 0.
    /// </summary>
    public void OnUpdate(float dt)
    {
        // Spawn embers
        DorleZa.Shared.Helpers.EffectHelper.SpawnParticles(
            dt,
            16 * FadeHandler.Strength,
            VolcanicBiomeAmbienceHandler.SpawnEmber);

        // Spawn dust particles
        DorleZa.Shared.Helpers.EffectHelper.SpawnParticles(
            dt,
            4 * FadeHandler.Strength,
            VolcanicBiomeAmbienceHandler.DustParticle);
    }

    /// <summary>
    /// Built on the first GetAmbientColor call and shared by every instance; its 48 entries give
    /// one slot per half hour.
    /// </summary>
    public static Vector3[] TimeColors = null;
    public Vector3 GetAmbientColor(float hour)
    {
        hour = MathExtension.Mod(hour, 24);
        if (TimeColors == null)
        {
            Vector3 nightColor = new Vector3(0.1527777777777778f, 0.3f, 0.698f);

            Vector3 dawnColor = new Vector3(0.6388889f, 0.679f, 0.54f);

            Vector3 dayColor = new Vector3(0.072222225f, 0.746f, 0.659f);
            Vector3 noonColor = new Vector3(0.11833333f, 0.775f, 0.699f);
            Vector3 duskColor = new Vector3(0.07388889f, 0.73f, 0.406f);

            // Entries 12 to 41 are nightColor, which covers hours 6 to 21 once the hour is doubled
            // into an index.
            TimeColors =
            [
                dawnColor, dawnColor, dawnColor, dawnColor, dawnColor, dawnColor, dawnColor, dawnColor, // 8 dawn colors
                dawnColor,
                new Vector3(0.0016666666666666668f, 0.23f, 0.58f),
                new Vector3(0.06277777777777778f, 0.53f, 0.58f),
                ColorHelper.HslLerp(new Vector3(0.07388889f, 0.73f, 0.58f), nightColor, 0.5f),
                nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor,
                nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor,
                nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor, nightColor,
                ColorHelper.HslLerp(nightColor, dayColor, 0.5f),
                dayColor, new Vector3(0, 0.22f, 0.58f),
                dawnColor, dawnColor, dawnColor, // 3 dawn
            ];
        }
        // Doubling turns hours into half-hour slots: hour 6.25 gives 12.5, so index 12, next index
        // 13 and blend 0.5. The next index wraps from 47 to 0.
        int v = 2;
        hour *= v;
        int index = (int)hour;
        int indexNext = ((int)hour + 1) % TimeColors.Length;
        float blend = hour - index;
        var hsl = ColorHelper.HslLerp(TimeColors[index], TimeColors[indexNext], blend);
        // The RGB result is multiplied per channel by 2 * (128, 51, 62) / 255, about (1.00, 0.40,
        // 0.49), which keeps red and damps green and blue.
        return ColorHelper.Hsl2RgbVector3(hsl.X, hsl.Y, hsl.Z) * (v * new Vector3(0x80, 0x33, 0x3e) / 255);
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        var (color, direction) = StandardBiomeAmbienceHandler.GetSunColorAndDirection(hour);

        return (color, direction);
    }


    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        var (color, direction) = StandardBiomeAmbienceHandler.GetMoonColorAndDirection(hour);
        return (color, direction);
    }

    public float GetTimeBasedLightCurve(float hour)
    {
        // Constant 1, so the time of day never lowers this curve.
        return 1;
    }
}
