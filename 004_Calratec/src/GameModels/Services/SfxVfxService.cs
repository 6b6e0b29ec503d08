/*
 * Plays sound and visual effects that the server asks for. Each handler maps one event route to
 * SoundPlayer, VfxPlayer or an entity's own sound emitter. Entity-bound effects look up the entity
 * in GameState.Entities and do nothing, silently, if it is not present locally. Position-bound
 * effects play at the given world position without any lookup.
 */
using Calratec.Graphics.VFX;
using Calratec.Sound;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace Calratec.GameModels.Services
{
    public static class SfxVfxService
    {
        [EventBus("play-sfx")]
        public static void OnReceive_PlaySfx(PlaySfxMessage msg)
        {
            // A null event name means no sound is requested.
            if (msg.FmodEventName != null)
            {
                SoundPlayer.PlayEventOneShot(msg.FmodEventName);
            }
        }


        [EventBus("play-sfx-vfx-on-entity")]
        public static void OnReceive_PlaySfxVfxOnEntity(PlaySfxVfxOnEntityMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            // The visual is placed at the entity's current position, while the sound, if any, is
            // emitted by the entity itself.
            VfxPlayer.PlaySpacAnimation(msg.SpacVfxId, entity.Position);
            if (msg.FmodEventName != null)
            {
                entity.EmitSoundOneShot(msg.FmodEventName);
            }
        }

        [EventBus("play-sfx-vfx-on-position")]
        public static void OnReceive_PlaySfxVfxOnPosition(PlaySfxVfxOnPositionMessage msg)
        {
            VfxPlayer.PlaySpacAnimation(msg.SpacVfxId, msg.Position);
            if (msg.FmodEventName != null)
            {
                SoundPlayer.Play3DEventOneShot(msg.FmodEventName, msg.Position);
            }
        }

        [EventBus("play-sfx-on-entity")]
        public static void OnReceive_PlaySfxOnEntity(PlaySfxOnEntityMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            // A missing pitch or volume defaults to 1. For example, a message with Volume 0.5 and
            // no Pitch plays with volume 0.5 and pitch 1.
            var pitch = msg.Pitch ?? 1f;
            var volume = msg.Volume ?? 1f;
            entity.EmitSoundOneShot(msg.FmodEventName, volume, pitch);
        }

        [EventBus("play-vfx-on-entity")]
        public static void OnReceive_PlayVfxOnEntity(PlayVfxOnEntityMessage msg)
        {
            if (!GameState.Entities.TryGetValue(msg.EntityId, out var entity))
            {
                return;
            }

            VfxPlayer.PlaySpacAnimation(msg.SpacVfxId, entity.Position);
        }

        [EventBus("play-sfx-on-position")]
        public static void OnReceive_PlaySfxOnPosition(PlaySfxOnPositionMessage msg)
        {
            SoundPlayer.Play3DEventOneShot(msg.FmodEventName, msg.Position);
        }

        [EventBus("play-vfx-on-position")]
        public static void OnReceive_PlayVfxOnPosition(PlayVfxOnPositionMessage msg)
        {
            VfxPlayer.PlaySpacAnimation(msg.SpacVfxId, msg.Position);
        }

        [EventBus("emit-particles-on-position")]
        public static void OnReceive_EmitParticlesOnPosition(EmitParticlesOnPositionMessage msg)
        {
            // The duration is handed to the emitter unchanged.
            VfxPlayer.EmitParticles(msg.EmitterId, msg.Position, msg.Duration);
        }
    }
}
