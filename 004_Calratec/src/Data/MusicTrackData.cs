/*
 * Maps a music track id to a single music event name.
 */
namespace Calratec.Data;

public class MusicTrackData
{
    public required string Id;
    public required string EventName;
}
