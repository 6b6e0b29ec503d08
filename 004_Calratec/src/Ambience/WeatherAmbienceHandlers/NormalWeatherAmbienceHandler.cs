/*
 * Neutral weather profile. For any hour it gives white ambient, sun and moon colours, zero light
 * directions, light curve 0, wind 1 and wetness 0, and it spawns no particles. One shared object
 * is exposed as Instance.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Ambience.WeatherAmbienceHandlers;

public class NormalWeatherAmbienceHandler : IBiomeAmbience
{
    public void OnUpdate(float dt)
    {
    }

    public Vector3 GetAmbientColor(float hour)
    {
        return Vector3.One;
    }

    public (Vector3 Color, Vector3 SunDirection) GetSunColorAndDirection(float hour)
    {
        return (Vector3.One, Vector3.Zero);
    }

    public (Vector3 Color, Vector3 MoonDirection) GetMoonColorAndDirection(float hour)
    {
        return (Vector3.One, Vector3.Zero);
    }

    public float GetTimeBasedLightCurve(float hour)
    {
        return 0;
    }

    public float GetWind(float hour)
    {
        return 1;
    }

    public float GetWetness(float hour)
    {
        return 0;
    }

    public FadeHandler FadeHandler { get; } = new FadeHandler();

    public static readonly NormalWeatherAmbienceHandler Instance = new();
}
