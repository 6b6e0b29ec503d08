/*
 * Plays and tears down the visible and audible effects of one aura on an entity, built from the
 * aura's display info. The constructor resolves emitters, audio events, animations, spring data
 * and light settings from that info, and leaves them null when there is none.
 * OnAuraFirstApplyVisuals plays one-off apply effects and then calls OnAuraApplyVisuals, which
 * starts or replaces the lasting effects. Update keeps sounds and the update emitter at the entity
 * each frame. OnAuraFinished bursts the finish emitter, and Dispose unloads resources and ends
 * what is still running.
 */
using Calratec.Data;
using Calratec.Database;
using Calratec.Entities.Ai;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Models.Particle.SpawnArea;
using DorleZa.Shared.Models.VFX;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Entity;
using System;
using DorleZa.Shared.Helpers;
using VfxSpringType = Calratec.Data.SpringType;

namespace Calratec.Entities.Auras
{
    public class VisualEntityAura : IAuraVisuals
    {
        private readonly string _auraTypeId;
        private readonly string? _auraInstanceId;
        private readonly string? _displayInfoId;
        /// <summary>
        /// Entity that applied the aura; it is used here only to tether a spring to it.
        /// </summary>
        private readonly Nullable<Guid> _ownerEntityId;

        /// <summary>
        /// Light settings from display info; the live light is held in _lightSource so it can be
        /// replaced or ended.
        /// </summary>
        private readonly Nullable<VfxLightSourceArgs> _lightSourceArgs;
        private VfxLightSource? _lightSource;

        /// <summary>
        /// Created whenever the update emitter id is set, so it is present whenever that emitter
        /// is, and it is resized to the entity on each update.
        /// </summary>
        private readonly CubeSpawnArea? _spawnArea;
        private readonly ParticleEmitter? _onUpdateParticleEmitter;
        private readonly ParticleEmitter? _onApplyParticleEmitter;
        private readonly ParticleEmitter? _onFinishParticleEmitter;

        private readonly AudioEvent? _onApplyAudioEvent;
        private readonly AudioEvent? _audioEvent;

        private readonly VfxSpritesAnimationModel? _onApplyVfxSpritesAnimation;

        private readonly AuraDisplayInfoSpacAnimationData? _onApplyVfxSpacAnimation;

        private readonly AuraDisplayInfoSpacAnimationData? _vfxLoopingSpacAnimation;
        /// <summary>
        /// Kept so Dispose can end the looping animation; each call to OnAuraApplyVisuals ends the
        /// previous one before replacing it.
        /// </summary>
        private VfxSpacAnimation? _vfxLoopingSpacInstance;

        private readonly VfxSpringData? _vfxSpringData;
        /// <summary>
        /// Live spring between owner and target; it is replaced on each reapply and ended in
        /// Dispose.
        /// </summary>
        private VfxSpring? _spring;

        public VisualEntityAura(string auraTypeId,
                                string? auraInstanceId,
                                AuraDisplayInfo? info,
                                Nullable<Guid> ownerEntityId = null)
        {
            _auraTypeId = auraTypeId;
            _auraInstanceId = auraInstanceId;

            // Only the id is kept; the icon is looked up again by this id on first apply.
            _displayInfoId = info?.Id;
            _ownerEntityId = ownerEntityId;

            // An aura without display info shows only what its own type plays (PlayLoopingVfx).
            if (info == null)
            {
                return;
            }

            _lightSourceArgs = info.VfxLightSource;

            if (!string.IsNullOrEmpty(info.OnApplyVfxSpritesAnimation))
            {
                _onApplyVfxSpritesAnimation = VfxSpritesAnimationDataBase.GetVfxSpritesAnimationOrNull(info.OnApplyVfxSpritesAnimation);
            }

            _onApplyVfxSpacAnimation = info.OnApplySpacAnimation;
            _vfxLoopingSpacAnimation = info.LoopingSpacAnimation;

            if (!string.IsNullOrWhiteSpace(info.OnApplySoundEvent))
            {
                _onApplyAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(info.OnApplySoundEvent));
            }

            if (!string.IsNullOrWhiteSpace(info.SoundEvent))
            {
                _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(info.SoundEvent));
            }

            if (!string.IsNullOrWhiteSpace(info.OnUpdateParticleEmitterId))
            {
                _spawnArea = new CubeSpawnArea(DorleZa.Shared.Models.Particle.SpawnArea.RectanglePositioning.BottomMiddle);
                _onUpdateParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter(info.OnUpdateParticleEmitterId);
            }

            if (!string.IsNullOrWhiteSpace(info.OnApplyParticleEmitterId))
            {
                _onApplyParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter(info.OnApplyParticleEmitterId);
            }

            if (!string.IsNullOrWhiteSpace(info.OnRemoveParticleEmitterId))
            {
                _onFinishParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter(info.OnRemoveParticleEmitterId);
            }

            if (info.VfxSpringData != null)
            {
                _vfxSpringData = info.VfxSpringData;
            }
        }

        public void Update(EntityWrapper entity, float dt)
        {
            if (_onApplyAudioEvent != null)
            {
                _onApplyAudioEvent.SetPosition(entity.Position);
                _onApplyAudioEvent.Update(dt);
            }

            if (_audioEvent != null)
            {
                _audioEvent.SetPosition(entity.Position);
                _audioEvent.Update(dt);
            }

            if (_onUpdateParticleEmitter != null)
            {
                // The spawn volume matches the entity's bounding box width and height and its
                // collision height. The emitter sits 8 units above the entity in Y and 5 in Z.
                _spawnArea!.SetSize(new Vector3(entity.Shape.BoundingBox.Width, entity.Shape.BoundingBox.Height, entity.CollisionHeight));
                _onUpdateParticleEmitter.Position = new Vector3(entity.Position.X, entity.Position.Y + 8f, entity.Position.Z + 5f);
                _onUpdateParticleEmitter.SpawnArea = _spawnArea;
                _onUpdateParticleEmitter.Update(dt);
            }
        }

        public void OnAuraFirstApplyVisuals(EntityWrapper target, bool isStatic)
        {
            // The apply sound starts only if it is not already playing, so repeated first applies
            // don't restart it.
            if (_onApplyAudioEvent?.Playing == false)
            {
                _onApplyAudioEvent?.Play();
            }

            if (_onApplyParticleEmitter != null)
            {
                _onApplyParticleEmitter.Position = target.Position;
                _onApplyParticleEmitter.Trigger();
            }

            if (_onApplyVfxSpacAnimation != null)
            {
                VfxPlayer.PlaySpacAnimation(_onApplyVfxSpacAnimation.SpacId, _onApplyVfxSpacAnimation.AnimationName, target, _onApplyVfxSpacAnimation.SpacRenderingArgs, 1f);
            }

            if (_onApplyVfxSpritesAnimation != null)
            {
                VfxPlayer.PlayAnimation(_onApplyVfxSpritesAnimation, target, 0f, 1);
            }

            OnAuraApplyVisuals(target);

            // Static applications show no icon. Otherwise the icon floats for half a second at the
            // target's screen position shifted by (-4, -24); a missing display info or icon skips
            // it.
            if (!isStatic)
            {
                var displayInfo = AuraDisplayInfoDataBase.GetDisplayInfoOrNull(_displayInfoId);

                if (displayInfo != null)
                {
                    var icon = displayInfo.IconId;

                    if (icon != null)
                    {
                        FloatingTextSystem.AddNewFloatText(
                            string.Empty,
                            target.Position.ToScreenSpace() - new Vector2(4, 24),
                            Color.White,
                            _displayInfoId,
                            duration: 0.5f,
                            iconId: icon);
                    }
                }
            }
        }

        public void OnAuraApplyVisuals(EntityWrapper target)
        {
            if (_vfxLoopingSpacAnimation != null)
            {
                _vfxLoopingSpacInstance?.SetFinished();
                _vfxLoopingSpacInstance = VfxPlayer.PlayLoopingSpacAnimation(
                    _vfxLoopingSpacAnimation.SpacId,
                    _vfxLoopingSpacAnimation.AnimationName,
                    target,
                    _vfxLoopingSpacAnimation.SpacRenderingArgs,
                    _vfxLoopingSpacAnimation.TimeScale,
                    _vfxLoopingSpacAnimation.UniqueId);
            }

            // A spring is tethered only when the display info asks for it, an owner id was given
            // and that owner still exists in the game state. The old spring is ended first so
            // reapplying never leaves two.
            if (_vfxSpringData?.Type == VfxSpringType.TetheredToApplier && _ownerEntityId.HasValue && GameState.TryGetEntity(_ownerEntityId.Value, out EntityWrapper? owner))
            {
                _spring?.SetFinished();
                _spring = new VfxSpring(owner, target);
                VfxPlayer.CreateSpring(_spring);
            }

            // The looping sound is played again on every apply.
            _audioEvent?.Play();

            if (_lightSourceArgs.HasValue)
            {
                // With an instance id, the light is requested under a key joined from type id,
                // instance id and target id, and the previous light is not ended here. Without
                // one, the old light is marked finished before a new unkeyed light starts.
                if (!String.IsNullOrWhiteSpace(_auraInstanceId))
                {
                    _lightSource = VfxPlayer.PlayLightSource(_lightSourceArgs.Value, target, _auraTypeId + _auraInstanceId + target.Id);
                }
                else
                {
                    if (_lightSource != null)
                    {
                        _lightSource.Finished = true;
                    }

                    _lightSource = VfxPlayer.PlayLightSource(_lightSourceArgs.Value, target, null);
                }
            }
        }

        /// <summary>
        /// Only the finish burst plays here; lasting effects end in Dispose.
        /// </summary>
        public void OnAuraFinished(EntityWrapper target)
        {
            if (_onFinishParticleEmitter != null)
            {
                _onFinishParticleEmitter.Position = target.Position;
                _onFinishParticleEmitter.Trigger();
            }
        }

        /// <summary>
        /// Plays a database spac animation at the given offset under the caller's key for a
        /// duration. The instance is not stored, so Dispose does not end it.
        /// </summary>
        public void PlayLoopingVfx(string animationId, EntityWrapper target, Vector3 offset, string key, float duration)
        {
            var spacAnimationData = VfxSpacAnimationDataBase.GetAnimation(animationId);
            var renderingArgs = spacAnimationData.SpacRenderingArgs;
            renderingArgs.Offset = offset;
            VfxPlayer.PlayLoopingSpacAnimation(spacAnimationData, target, renderingArgs, key, duration);
        }

        /// <summary>
        /// The looping animation, spring and light are cleared after ending, so a later call does
        /// not end them again.
        /// </summary>
        public void Dispose()
        {
            _onUpdateParticleEmitter?.Unload();
            _onApplyParticleEmitter?.Unload();
            _onFinishParticleEmitter?.Unload();

            _onApplyAudioEvent?.Unload();
            _audioEvent?.Unload();

            _vfxLoopingSpacInstance?.SetFinished();
            _vfxLoopingSpacInstance = null;

            _spring?.SetFinished();
            _spring = null;

            if (_lightSource != null)
            {
                _lightSource.Finished = true;
                _lightSource = null;
            }
        }
    }
}
