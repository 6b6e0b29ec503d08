namespace Calratec;

/// <summary>
/// The beat clock that the terminal's "beat" command starts: from Play on it counts the beats
/// of BeatsPerMinute in game time.
/// </summary>
public class BeatEngine
{
    public float BeatsPerMinute = 120f;

    private TimeSpan? _startedAt;

    public bool Playing => _startedAt.HasValue;

    /// <summary>
    /// The beats since Play, or 0 before it.
    /// </summary>
    public int Beat => _startedAt is { } start
        ? (int)((Globals.GameTime.TotalGameTime - start).TotalMinutes * BeatsPerMinute)
        : 0;

    public void Play()
    {
        _startedAt = Globals.GameTime.TotalGameTime;
    }
}
