namespace Calratec.CandideUI;

/// <summary>
/// A repeating interval: Update adds the frame's seconds and reports true each time the interval
/// is full, starting the next one; Reset starts the interval again from zero.
/// </summary>
public class Timer
{
    private readonly float _interval;
    private float _elapsed;

    public Timer(float interval)
    {
        _interval = interval;
    }

    public bool Update(float elapsedSeconds)
    {
        _elapsed += elapsedSeconds;
        if (_elapsed < _interval)
            return false;
        _elapsed = 0;
        return true;
    }

    public void Reset()
    {
        _elapsed = 0;
    }
}
