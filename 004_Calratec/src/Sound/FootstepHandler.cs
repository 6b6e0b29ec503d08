/*
 * Skips entities that are off the floor or on floors at or below -16. Otherwise it adds either the
 * walked distance or a time-based amount to a counter, and fires a one-shot through the entity
 * once the counter reaches the threshold.
 */
using DorleZa.Shared.Helpers;
using Shared.Entity;

#nullable enable
namespace Calratec.Sound
{
    /// <summary>
    /// Counts an entity's steps and plays its footstep sound every CountBeforeSound units walked.
    /// </summary>
    public class FootstepHandler
    {
        public float FootstepCounter;
        public float CountBeforeSound;
        public string EventName;

        public FootstepHandler(float countBeforeSound, string eventName)
        {
            FootstepCounter = 0;
            EventName = eventName;
            CountBeforeSound = countBeforeSound;
        }

        public void PlayFootstepSound(EntityWrapper entity, float volume = 1, float pitch = 1)
        {
            if (entity.HeightFromFloor > 0.01f) return;
            if (entity.FloorHeight <= -16 ) return; //Walking cart, 
            
            // While little distance is walked, the counter grows by time instead. With
            // CountBeforeSound 4 and Fdt 1/60 it gains 0.05 per frame, and this branch stops being
            // used once the counter reaches CountBeforeSound - 1.
            if (FootstepCounter < CountBeforeSound - 1 && entity.DistanceWalked < 0.30f)
            {
                FootstepCounter += 0.75f * CountBeforeSound * entity.Fdt;
            }
            else
            {
                FootstepCounter += entity.DistanceWalked;
            }

            if (FootstepCounter < CountBeforeSound)
            {
                return;
            }
            

            // The remainder is kept, so 4.3 with a threshold of 4 starts the next count at 0.3.
            FootstepCounter = FootstepCounter.Mod(CountBeforeSound);
            entity.EmitSoundOneShot(EventName, volume, RandomHelper.NextFloat(Globals.Random, pitch * 1, pitch));
        }
    }
}
#nullable disable
