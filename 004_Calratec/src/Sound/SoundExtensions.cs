/*
 * Lets an entity play a one-shot FMOD event at its own position, optionally setting one named
 * event parameter first, by passing its Position to SoundPlayer's 3D one-shot methods.
 */
using Shared.Entity;

namespace Calratec.Sound {
    public static class SoundExtensions {     
        public static void EmitSoundOneShot(this EntityWrapper entity, string eventName, float volume = 1, float pitch = 1) {
            SoundPlayer.Play3DEventOneShot(eventName, entity.Position, volume, pitch);
        }

        public static void EmitSoundOneShot(this EntityWrapper entity, string eventName, string parameterName, float parameterValue, float volume = 1, float pitch = 1) {
            SoundPlayer.Play3DEventWithParameterOneShot(eventName, entity.Position, parameterName, parameterValue, volume, pitch);
        }
    }
}
