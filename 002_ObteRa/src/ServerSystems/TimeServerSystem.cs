using ObteRa.ServerManagers;

namespace ObteRa.ServerSystems;

/// <summary>
/// How the game's clock runs: game seconds per real second (before the world's day and night
/// speed), which hours are night, and its setting, which on a new day has the towns report the
/// day before.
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

    /// <summary>
    /// The game's clock is set; when that begins a new day, the day before is reported.
    /// </summary>
    public static void SetTime(DateTime time)
    {
        DateTime before = ServerGameState.Time;
        ServerGameState.Time = time;
        if (time.Date != before.Date)
        {
            TownReportsServerManager.SendDayReports(before);
        }
    }
}
