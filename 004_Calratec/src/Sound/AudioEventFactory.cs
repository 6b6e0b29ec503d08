/*
 * Picks the concrete audio event class from the FMOD event description's 3D flag and the caller's
 * options. It then registers the new event with SoundPlayer, along with an optional owner entity,
 * before returning it.
 */
using Calratec.Sound.AudioEvent;
using Shared.Entity;

namespace Calratec.Sound
{
    internal static class AudioEventFactory
    {
        public static Calratec.Sound.AudioEvent.AudioEvent CreateAudioEvent(AudioEventArgs args, bool globalSound = false, bool semaphoric = false, EntityWrapper ownerEntity = null)
        {
            Calratec.Sound.AudioEvent.AudioEvent audioEvent;
            // Throws if the event name is unknown or its cached description is no longer valid, so
            // no event is created or registered in that case.
            var description = EventDescriptionCache.GetValidated(args.EventName);
            SoundPlayer.Errcheck(description.is3D(out var is3d));
            
            // 3D events take precedence. globalSound matters only for 3D events and semaphoric
            // only for 2D ones, so a 3D event requested as semaphoric still gets a plain 3D class.
            if (is3d && globalSound)
            {
                audioEvent = new AudioEvent3DGlobal(args);
            } else if (is3d)
            {
                audioEvent = new AudioEvent3D(args);
            } else if (semaphoric)
            {
                audioEvent = new SemaphoricAudioEvent2D(args);
            }
            else
            {
                audioEvent = new AudioEvent2D(args);
            }

            SoundPlayer.AddNewAudioEvent(audioEvent, ownerEntity);

            return audioEvent;
        }
    }
}
