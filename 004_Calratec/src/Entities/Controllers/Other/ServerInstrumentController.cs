namespace ObteRa.Entities.Controllers;

/// <summary>
/// The pitch of each hit on an instrument: the notes climb a short scale and start over.
/// </summary>
public static class ServerInstrumentController
{
    private static readonly int[] DrumSemitones = [0, 3, 5, 7];
    private static readonly int[] LyreSemitones = [0, 2, 4, 7, 9, 12];

    public static float GetDrumPitch(int note) => Pitch(DrumSemitones, note);

    public static float GetLyrePitch(int note) => Pitch(LyreSemitones, note);

    private static float Pitch(int[] semitones, int note) => MathF.Pow(2, semitones[(note % semitones.Length + semitones.Length) % semitones.Length] / 12f);
}
