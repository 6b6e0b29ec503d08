/*
 * Carries the parameters for creating an audio event: the FMOD event name, whether to start it
 * playing, and a volume and pitch that both default to 1.
 */
namespace Calratec.Sound
{
    public class AudioEventArgs
    {
        public string EventName;
        public bool Play;
        public float Volume;
        public float Pitch;

        public AudioEventArgs(string eventName, bool play = false, float volume = 1.0f, float pitch = 1.0f)
        {
            EventName = eventName;
            Play = play;
            Volume = volume;
            Pitch = pitch;
        }
    }
}
