/*
 * Drives a volume fade on one audio event. The timer counts down from FadeTime, and each Update
 * sets the volume between StartVolume and EndVolume. A fade that ends at zero or below unloads the
 * event.
 */
using System;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;

namespace Calratec.Sound
{
    public class FadingAudioEvent
    {
        public required AudioEvent.AudioEvent AudioEvent;
        public double CurrentFadeTimer;
        public float FadeTime;
        public float StartVolume;
        public float EndVolume;
        public bool FadingDone;

        public void Update(double dt)
        {
            if (FadingDone)
            {
                return;
            }

            CurrentFadeTimer = Math.Max(CurrentFadeTimer - dt, 0);
            
            // With FadeTime 4 and 3 seconds left this gives 0.25, so a fade from 1 to 0 sets
            // volume 0.75. A FadeTime of 0 jumps straight to EndVolume.
            float lerp =  FadeTime == 0 ? 1 : (float)(1 - CurrentFadeTimer / FadeTime);
            AudioEvent.SetVolume(MathHelper.Lerp(StartVolume, EndVolume, lerp));
            
            if (CurrentFadeTimer <= 0)
            {
                FadingDone = true;

                if (EndVolume <= 0)
                {
                    AudioEvent.Unload();
                    AudioEvent.SetVolume(MathHelper.Lerp(StartVolume, EndVolume, lerp));
                }
            }
        }
    }
}
