namespace ObteRa.ServerSystems;

/// <summary>
/// How the game's clock runs: game seconds per real second (before the world's day and night
/// speed), and which hours are night.
/// </summary>
public static class TimeServerSystem
{
    /// <summary>
    /// A day lasts 24 real minutes at the normal speed.
    /// </summary>
    public const float TimeScale = 60f;

    /// <summary>
    /// From the start of the evening to the end of the morning.
    /// </summary>
    public static bool HourIsNight(float hour) => hour >= 21f || hour < 6f;
}
