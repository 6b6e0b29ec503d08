/*
 * Caches FMOD Studio event descriptions by event name, so each one is fetched from the studio
 * system once. GetValidated fills the cache on demand. Clear releases the instances and sample
 * data of every cached description and then empties the cache, after which later lookups fetch
 * fresh descriptions.
 */
using System;
using System.Collections.Concurrent;

namespace Calratec.Sound
{
    public static class EventDescriptionCache
    {
        private static readonly ConcurrentDictionary<string, FMOD.Studio.EventDescription> Cache =
            new ConcurrentDictionary<string, FMOD.Studio.EventDescription>();

        public static FMOD.Studio.EventDescription GetValidated(string eventName)
        {
            // If the factory throws, nothing is stored, so a missing event is looked up again on
            // the next call.
            FMOD.Studio.EventDescription eventDescription = Cache.GetOrAdd(eventName, (p) =>
            {
                var result = SoundPlayer.StudioSystem.getEvent(p, out var description);
                if (result == FMOD.RESULT.ERR_EVENT_NOTFOUND)
                {
                    throw new FMOD.FMODException("EventDescriptionCache: Could not find event '" + eventName + "'", result);
                }
                SoundPlayer.Errcheck(result);
                return description;
            });

            // A cached handle can stop being valid after it is stored, so every call rechecks
            // validity rather than trusting the cache.
            if (!eventDescription.isValid())
            {
                throw new Exception("EventDescriptionCache: Event description for '" + eventName + "' is invalid. It might have been released somewhere.");
            }
            return eventDescription;
        }

        public static void Clear()
        {
            foreach (var (key, description) in Cache)
            {
                description.releaseAllInstances();
                description.unloadSampleData();
            }
            
            Cache.Clear();
        }
    }
}
