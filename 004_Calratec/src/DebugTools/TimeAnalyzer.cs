using System.Diagnostics;

namespace Calratec.DebugTools;

/// <summary>
/// Numbered debug timers that the terminal switches on and off (tae, tad), reports (taa) and
/// clears (tac). A timer keeps the durations recorded while it is enabled.
/// </summary>
public static class TimeAnalyzer
{
    private sealed class Timer
    {
        public bool Enabled;
        public readonly List<TimeSpan> Durations = [];
    }

    private static readonly List<Timer> Timers = [];

    public static int CreateTimer()
    {
        lock (Timers)
        {
            Timers.Add(new Timer());
            return Timers.Count - 1;
        }
    }

    public static void Enable(int timer) => Get(timer).Enabled = true;

    public static void Disable(int timer) => Get(timer).Enabled = false;

    public static void Clear(int timer) => Get(timer).Durations.Clear();

    /// <summary>
    /// Writes the count, mean and longest of the timer's durations to the debug output.
    /// </summary>
    public static void Analyze(int timer)
    {
        List<TimeSpan> durations = Get(timer).Durations;
        if (durations.Count == 0)
        {
            Debug.WriteLine($"Time analyzer {timer}: no durations recorded.");
            return;
        }

        double mean = durations.Average(d => d.TotalMilliseconds);
        double max = durations.Max(d => d.TotalMilliseconds);
        Debug.WriteLine($"Time analyzer {timer}: {durations.Count} durations, mean {mean:F3} ms, max {max:F3} ms.");
    }

    private static Timer Get(int timer)
    {
        lock (Timers)
        {
            return Timers[timer];
        }
    }
}
