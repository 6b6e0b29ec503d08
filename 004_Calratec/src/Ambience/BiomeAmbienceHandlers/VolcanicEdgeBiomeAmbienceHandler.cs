/*
 * Volcanic-edge ambience, a milder form of the center handler. OnUpdate spawns embers and dust at
 * lower rates scaled by FadeHandler.Strength. GetAmbientColor blends the same half-hour HSL table,
 * mixes the result halfway toward a fixed red and darkens it. Sun and moon come from
 * StandardBiomeAmbienceHandler, and the light curve is the standard one compressed into its upper
 * half.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.BiomeAmbienceHandlers;
public class VolcanicEdgeBiomeAmbienceHandler : IBiomeAmbience
{
    public FadeHandler FadeHandler { get; } = new();
    public static readonly VolcanicEdgeBiomeAmbienceHandler Instance = new();

    /// <summary>
    /// The ember rate of 4 and dust rate of 2 are a quarter and a half of the center rates; both
    /// are 0 at zero strength.
    /// </summary>
    public void OnUpdate(float dt)
    {
        // Spawn embers
        DorleZa.Shared.Helpers.EffectHelper.SpawnParticles(
            dt,
            4 * FadeHandler.Strength,
            VolcanicBiomeAmbienceHandler.SpawnEmber);

        // Spawn dust particles
        DorleZa.Shared.Helpers.EffectHelper.SpawnParticles(
            dt,
            2 * FadeHandler.Strength,
            VolcanicBiomeAmbienceHandler.DustParticle);
    }

    /// <summary>
    /// A separate static table from the center handler's, built lazily on first use and shared by
    /// every instance of this class.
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

            // 48 entries, one per half hour; nightColor fills indices 12 to 41.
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
        // Hour 23.75 doubles to 47.5, so index 47 blends halfway into index 0, wrapping past
        // midnight.
        int v = 2;
        hour *= v;
        int index = (int)hour;
        int indexNext = ((int)hour + 1) % TimeColors.Length;
        float blend = hour - index;
        var hsl = ColorHelper.HslLerp(TimeColors[index], TimeColors[indexNext], blend);
        // Example: RGB (0.2, 0.2, 0.2) lerps halfway to (0.78, 0.20, 0.24), giving (0.49, 0.20,
        // 0.22). Multiplying by 0.75 then gives about (0.37, 0.15, 0.17).
        return Vector3.Lerp(ColorHelper.Hsl2RgbVector3(hsl.X, hsl.Y, hsl.Z), new Vector3(199, 51, 62) / 255, 0.5f) * .75f;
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
        // Maps the standard curve into its upper half: a standard 0 becomes 0.5, and 1 stays 1.
        return 0.5f + 0.5f * StandardBiomeAmbienceHandler.GetTimeBasedLightCurve(hour);
    }
}
