/*
 * Weather id strings in lower snake case; unlike the job and recipe ids, these have no prefix.
 */
namespace Shared.Constants;

public static class WeatherIds
{
    public const string Normal = "normal";
    public const string Rainy = "rainy";
    public const string Thunder = "thunder";
    public const string OwlShadow = "owl_shadow";
    public const string Fog = "fog";
    public const string Sandstorm = "sandstorm";
    public const string AshRain = "ash_rain";
}
