namespace Calratec.Data;

/// <summary>
/// An ambience track: its id and the sound event it plays (empty for none).
/// </summary>
public class AmbienceTrackData
{
    public string Id;
    public string EventName;
}
