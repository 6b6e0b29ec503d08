namespace DorleZa.Shared.Models;

/// <summary>
/// The music or ambience of a world: a track id ("*none*" for silence) and how it is played.
/// </summary>
public class WorldAudioTrack
{
    public string? Id;
    public WorldAudioTrackArgs Args = new();
}

public class WorldAudioTrackArgs
{
    public string? Parameter;
    public float ParameterValue;
    public float Volume = 1f;
}
