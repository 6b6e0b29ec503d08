/*
 * Crossfades one track at a time. CurrentTrack fades toward its target volume, while replaced
 * tracks fade to silence in OutFadingAudioEvents over a fixed 4 seconds. SetTrack chooses between
 * retargeting the current track, reviving a track that is still fading out, or creating a new
 * global event that fades in from zero. Update must be called each frame to advance all fades and
 * drop finished ones, and StopAll unloads everything at once.
 */
using System.Collections.Generic;
using Calratec.Sound.AudioEvent;

namespace Calratec.Sound
{
    public class FadingAudioEventsHandler
    {        
        public FadingAudioEvent CurrentTrack;
        /// <summary>
        /// The fade length in seconds used for every fade started here.
        /// </summary>
        private static readonly float SoundFadeTime = 4.0f;
        public readonly List<FadingAudioEvent> OutFadingAudioEvents = new List<FadingAudioEvent>();

        public void FadeOutCurrentTrack()
        {    
            if (CurrentTrack != null)
            {
                CurrentTrack.EndVolume = 0;
                // Fading from the event's current volume avoids a jump when a fade-in is cut
                // short.
                CurrentTrack.StartVolume = CurrentTrack.AudioEvent.CurrentVolume;
                CurrentTrack.FadeTime = SoundFadeTime;
                CurrentTrack.CurrentFadeTimer = SoundFadeTime;
                CurrentTrack.FadingDone = false;
                OutFadingAudioEvents.Add(CurrentTrack);
                CurrentTrack = null;
            }
        }

        public void SetTrack(FadingTrackArgs args)
        {
            var trackName = args.EventName;
            float endVolume = args.Volume ?? 1;

            // For the same non-empty track only the target volume changes, and differences under
            // 0.01 are ignored.
            if (CurrentTrack?.AudioEvent.EventName == trackName && !string.IsNullOrEmpty(trackName))
            {
                if (System.Math.Abs(CurrentTrack.EndVolume - endVolume) < 0.01f)
                {
                    return; //Already have the target
                }

                CurrentTrack.FadingDone = false;
                CurrentTrack.EndVolume = endVolume;
                CurrentTrack.StartVolume = CurrentTrack.AudioEvent.CurrentVolume;
                CurrentTrack.FadeTime = SoundFadeTime;
            }
            else
            {
                FadeOutCurrentTrack();

                // An empty or null name, as in FadingTrackArgs.Silent, leaves only the fade-out.
                if (string.IsNullOrEmpty(trackName))
                {
                    return; //Silence: only fade out
                }

                foreach (FadingAudioEvent fadingAudioEvent in OutFadingAudioEvents)
                {
                    if (fadingAudioEvent.AudioEvent.EventName == trackName) //Same track, instant fade back in
                    {
                        fadingAudioEvent.EndVolume = endVolume;
                        fadingAudioEvent.StartVolume = fadingAudioEvent.AudioEvent.CurrentVolume;
                        fadingAudioEvent.FadingDone = false;
                        fadingAudioEvent.CurrentFadeTimer = SoundFadeTime;
                        fadingAudioEvent.FadeTime = SoundFadeTime;

                        CurrentTrack = fadingAudioEvent;
                        // Returning right after Remove keeps the foreach from moving on over the
                        // changed list, which would throw.
                        OutFadingAudioEvents.Remove(fadingAudioEvent);
                        return;
                    }
                }
                
                // A new track starts playing at volume 0 and fades in; global placement is
                // requested in case the event is 3D.
                var audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(trackName, true, 0), true);
                CurrentTrack = new FadingAudioEvent()
                {
                    AudioEvent = audioEvent,
                    EndVolume = endVolume,
                    StartVolume = 0,
                    FadingDone = false,
                    CurrentFadeTimer = SoundFadeTime,
                    FadeTime = SoundFadeTime
                };
            }
        }

        public void StopAll()
        {
            if (CurrentTrack is not null)
            {
                // Unloads immediately, without fading.
                CurrentTrack.AudioEvent.Unload();
                CurrentTrack = null;
            }
            
            foreach (var audioEvent in OutFadingAudioEvents)
            {
                audioEvent.AudioEvent.Unload();
            }

            OutFadingAudioEvents.Clear();
        }

        public void Update(double dt)
        {
            CurrentTrack?.Update(dt);

            if (OutFadingAudioEvents.Count > 0)
            {
                foreach (var fadingTrack in OutFadingAudioEvents)
                {
                    fadingTrack.Update(dt);
                }
                // Finished fade-outs have already unloaded their event when EndVolume was 0 or
                // less, so here they are only dropped from the list.
                OutFadingAudioEvents.RemoveAll(f => f.FadingDone);
            }
        }
    }
}
