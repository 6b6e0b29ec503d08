/*
 * A request for SetTrack. The static Silent value has no event name, so passing it only fades out
 * the current track.
 */
namespace Calratec.Sound
{
    public struct FadingTrackArgs
    {
        public static FadingTrackArgs Silent;
        public float? Volume;
        public string EventName;
        public FmodParameter? Parameter;
        public bool KeepPlayingPrevious;
    }
}
