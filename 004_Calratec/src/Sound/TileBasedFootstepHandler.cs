/*
 * Tracks how far an entity has walked to decide when to play a footstep sound and, if enabled,
 * leave a footprint particle. Each PlayFootstepSound call skips airborne or void entities and
 * picks the ground under the entity. It then advances two separate counters, one for prints and
 * one for sound; each fires when it passes its threshold and keeps its remainder. Prints alternate
 * between the right and left foot, turn red for a while after WalkedInBlood, and add a dust puff
 * when the entity is not walking.
 */
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Entity;
using Microsoft.Xna.Framework;
using Point = Microsoft.Xna.Framework.Point;
using System;
using Calratec.World;
using Calratec;
using Calratec.Graphics;
using Calratec.Database;

namespace Calratec.Sound
{
    /// <summary>
    /// Per-entity footstep state: the sound and footprints of each step, by the ground stepped on.
    /// </summary>
    public class TileBasedFootstepHandler
    {
        /// <summary>
        /// Progress toward the next sound: distance walked scaled by speed or, when the entity
        /// barely moves, elapsed time.
        /// </summary>
        public float SoundCounter;
        public float FootstepCounter;
        /// <summary>
        /// Progress needed per sound; the constructor sets the print threshold to half of it, so
        /// prints appear about twice as often as sounds.
        /// </summary>
        public float CountBeforeSound;

        private readonly bool _drawFootPrints;
        public float CountBeforeFootstep;
        private bool _rightFoot;
        /// <summary>
        /// Set to 5 by WalkedInBlood and lowered by entity.Fdt on each print update, and prints are
        /// red while it is not negative. It only counts down when footprints are drawn.
        /// </summary>
        public float WalkedInBloodTimer;
        
        private readonly string _footstepParticle;
        private GroundTileData _currentGround;

        public TileBasedFootstepHandler(float countBeforeSound, bool drawFootPrints = false)
        {
            SoundCounter = 0;
            FootstepCounter = 0;
            WalkedInBloodTimer = 0;
            
            _currentGround = null;
            
            _rightFoot = true;
            _footstepParticle = "footstep:human";
            CountBeforeSound = countBeforeSound;
            _drawFootPrints = drawFootPrints;
            CountBeforeFootstep = countBeforeSound / 2;
        }

        public void WalkedInBlood() 
        {
            WalkedInBloodTimer = 5;
        }

        public void PlayFootstepSound(EntityWrapper entity, bool isWalking = true, float speed = 1, float volume = 1, float pitch = 1)
        {
            // Nothing happens while the entity is off the floor or at or below floor height -16.
            if (entity.HeightFromFloor > 0.01f) {
                return;
            }
            
            if (entity.FloorHeight <= -16) {
                return; // 'Void'
            }
            
            if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior && ExteriorWorldHandler.World != null)
            {
                Point worldTilePosition = ExteriorWorldHandler.World.WorldToTilePosition(entity.Position2);
                var groundType = GameModels.GameState.WorldTiles[worldTilePosition.X, worldTilePosition.Y].Ground;
                // Outside the exterior world, or without one loaded, the ground entry at index 7
                // is used.
                _currentGround = TileDataBase.Grounds[(int)groundType];
            } else {
                _currentGround = TileDataBase.Grounds[7];
            }
            
            
            if (_drawFootPrints)
            {
                HandleFootStep(entity, isWalking);
            }

            HandleSound(entity, speed, volume, pitch);
        }

        private void HandleFootStep(EntityWrapper entity, bool isWalking)
        {
            WalkedInBloodTimer -= entity.Fdt;
            
            // Moves below 0.3 advance the counter by time instead of distance, as 0.75 ×
            // CountBeforeFootstep × entity.Fdt; with a threshold of 8 and entity.Fdt 0.5, that
            // adds 3. Once the counter is within 1 of the threshold, real distance is used again.
            if (FootstepCounter < CountBeforeFootstep - 1 && entity.DistanceWalked < 0.3f)
            {
                FootstepCounter += .75f * CountBeforeFootstep * entity.Fdt;
            }
            else
            {
                FootstepCounter += entity.DistanceWalked;
            }

            if (FootstepCounter < CountBeforeFootstep)
            {
                return;
            }

            // The counter is reduced against the threshold instead of zeroed, so any overshoot
            // counts toward the next print.
            FootstepCounter = MathExtension.Mod(FootstepCounter, CountBeforeFootstep);
            // Blood overrides the ground's print settings with red prints lasting 5. A ground
            // without FootstepVfx, or one that disables drawing, leaves no print.
            FootstepVfxData? footstepVfxData = WalkedInBloodTimer >= 0 ? new FootstepVfxData() { DrawFootsteps = true, FootstepLifeLength = 5.0f, FootstepsColor = new Vector4(1.0f, 0.1f, 0.1f, 1.0f) } : _currentGround?.FootstepVfx;
            if (footstepVfxData == null || !footstepVfxData.Value.DrawFootsteps) {
                return;
            }
            
            int newParticle = ParticleSystem.NewParticleFromData(ParticleDataBase.GetParticleData(_footstepParticle));
            // The right foot sits 3 units to one side of the entity, rotated with its facing; the
            // left offset adds 6, which places it 3 units to the other side.
            Vector2 localFootPosition = new Vector2(0, -3f);
            float angle = VectorExtension.DirectionToAngle(entity.Direction);
            Vector3 footPosition = entity.Position;
            if (_rightFoot)
            {
                footPosition += CandideMathHelper.RotateByAngle(localFootPosition, angle).ToVector3Xy();
                // The print angle is a quarter turn plus entity.Direction quarter turns; for
                // Direction 2 that is π/2 + π. The left print adds π so it faces the other way.
                ParticleSystem.Position[newParticle] = new Graphics.Position()
                {
                    Angle = MathHelper.PiOver2 + entity.Direction * (MathHelper.Pi / 2),
                    Vector = footPosition
                };
                _rightFoot = false;
            }
            else
            {
                footPosition += CandideMathHelper
                    .RotateByAngle(localFootPosition + new Vector2(0, 6f), angle)
                    .ToVector3Xy();
                ParticleSystem.Position[newParticle] = new Graphics.Position()
                {
                    Angle = MathHelper.PiOver2 + entity.Direction * (MathHelper.Pi / 2) + MathHelper.Pi,
                    Vector = footPosition
                };
                
                _rightFoot = true;
            }
            
            ParticleSystem.Fade[newParticle].FadeTime = footstepVfxData.Value.FootstepLifeLength;
            ParticleSystem.General[newParticle].MaxLifeLength = footstepVfxData.Value.FootstepLifeLength;
            ParticleSystem.Drawable[newParticle].Color = footstepVfxData.Value.FootstepsColor;

            
            // The dust puff below appears only when isWalking is false.
            if (isWalking)
            {
                return;
            }
            
            
            // The dust is raised 3 units and placed 5 units behind the foot along the facing
            // direction, with a random time scale between 0.9 and 1.1.
            Graphics.VFX.VfxPlayer.PlaySpacAnimation(new Data.VfxSpacAnimationData()
            {
                SpacRenderingArgs = new()
                {
                    Scale = 1,
                    Is3D = true,
                    Horizontal3DPlane = false,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = 0
                },
                SpacId = "vfx_dust",
                AnimationName = "dustgenericsmall",
                Id = "footstep_dust",
                TimeScale = RandomHelper.NextFloat(Globals.ParticleRandom, 0.9f, 1.1f),
            }, footPosition + new Vector3(0, 0, 3) - VectorExtension.DirectionToVector3(entity.Direction) * 5);
        }

        private void HandleSound(EntityWrapper entity, float speed, float volume = 1, float pitch = 1)
        {
            
            // Sound uses the same accumulation as prints, but distance is multiplied by speed, so
            // faster movement gives more frequent steps.
            if (SoundCounter < CountBeforeSound - 1  && entity.DistanceWalked < 0.3f)
            {
                SoundCounter += .75f * CountBeforeSound * entity.Fdt;
            }
            else
            {
                SoundCounter += entity.DistanceWalked * speed;
            }

            if (SoundCounter < CountBeforeSound)
            {
                return;
            }
            
            SoundCounter = MathExtension.Mod(SoundCounter, CountBeforeSound);

            var footstepSound = _currentGround?.FootstepSound;
            // Grounds without a footstep sound stay silent, though the counter still wraps.
            if (footstepSound != null) {
                entity.EmitSoundOneShot(footstepSound, volume, pitch: RandomHelper.NextFloat(Globals.Random, pitch * 1f, pitch));
            }
        }
    }
}
