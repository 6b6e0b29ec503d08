/*
 * Runs a red-tinted magus creature's animation, hand sparks, spell sounds and death effect from a
 * chosen palette row. EntityInitialize has to succeed before anything else, because it creates the
 * state machine and the three emitters that the other methods read. Update turns the numeric State
 * into an animation, matches walk speed to movement, and ticks down the special and normal charge
 * effects. Incoming VFX messages play sounds and switch those effects on. Animation messages and
 * OnKilled force specific animations immediately.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using DeathPartsArgs = Calratec.Combat.DeathHelper.DeathPartsArgs;
using EnemyUtil = BehaviorMachine.EnemyUtil;

namespace BM;

    /// <summary>
    /// Declares the palette_row parameter read at initialisation.
    /// </summary>
    [ControllerParameter("palette_row", [0])]
    public class MagusMarsController : AbstractController
    {
        /// <summary>
        /// Assigned in EntityInitialize and dereferenced by every other override.
        /// </summary>
        protected EntitySpacAnimationStateMachine _animationStateMachine;
        /// <summary>
        /// Shared by the animation load and the death effect, so both use the same palette.
        /// </summary>
        private static readonly string PalettePath = "media/sprites/creatures/hostiles/magus/magus_palette";
        private int _paletteRow;
        
        // SpecialAttackParticles
        private ParticleEmitter _specialAttackEmitterInLeftHand;
        private ParticleEmitter _specialAttackEmitterInRightHand;
        /// <summary>
        /// Raised by VFX message 0, and lowered by Update when its timer passes
        /// _emitSpecialAttackDuration.
        /// </summary>
        private bool _emitSpecialAttack;
        private float _emitSpecialAttackDuration;
        /// <summary>
        /// Added to each emitting frame and zeroed only when the window closes, so a second message
        /// during emission extends nothing.
        /// </summary>
        private float _emitSpecialAttackDurationTimer;
        
        // NormalAttackParticles
        private ParticleEmitter _normalAttackEmitterInHands;
        /// <summary>
        /// Raised by VFX message 1 and timed the same way as the special charge.
        /// </summary>
        private bool _emitNormalAttack;
        private float _emitNormalAttackDuration;
        private float _emitNormalAttackDurationTimer;
        
        public override void EntityInitialize()
        {
            _paletteRow = Parameters.GetInt("palette_row");
            
            // Picks the palette row's copy of the animation set. If it is null, initialisation
            // fails with EntityInitializeException.
            Spac spac = SpacCopyManager.GetPaletteVersion("magus_animations", PalettePath, _paletteRow);


            if (spac == null)
            {
                throw new EntityInitializeException();
            }

            // Seven states with State-driven transitions. States 1 and 2 share the walk animation,
            // and Update gives each its own TimeScale. cast_up plays at default speed here.
            _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
                {
                    new("idle"),
                    new("walk"),
                    new("channel"),
                    new("hit",false,timeScale:1.3f),
                    new("cast_up",false),
                    new("cast_forward",false),
                    new("death",false,timeScale:1.3f),
                },
                new Transition[]
                {
                    new("*", "idle", () => State == 0 ),
                    new("*", "walk",() => State is 1 or 2),
                    new("*", "channel",() => State == 3),
                    new("*", "hit",() => State == 4),
                    new("*", "cast_up",() => State == 5),
                    new("*", "cast_forward",() => State == 6),
                    new("*", "death", () => State == 7),
                    
                }
            );
            
            _animationStateMachine.SetState("idle", false);
            

            Entity.UsesSpac = true;

            _animationStateMachine.Args = SpacRenderingArgs.Default;
            // Fixes the sprite offset to this entity before any drawing.
            _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

            // Separate instances per hand let each one follow its own directional offset.
            _specialAttackEmitterInLeftHand = ParticleEmitterDataBase.GetNewParticleEmitter("red_sparks");
            _specialAttackEmitterInRightHand = ParticleEmitterDataBase.GetNewParticleEmitter("red_sparks");
            _normalAttackEmitterInHands = ParticleEmitterDataBase.GetNewParticleEmitter("red_sparks2");
            
            // Both windows are in Fdt time units, since the timers add Fdt each frame.
            _emitSpecialAttackDuration = Parameters.GetFloat("special_attack_charge_duration");
            _emitNormalAttackDuration = Parameters.GetFloat("normal_attack_spell_trigger_delay");
        }

        public override void Update(GameTime gameTime)
        {
            // Set animation speed variable
            // set to a long animation, 
            // then make sure entity movement speed => animation duration
            var curr = _animationStateMachine.CurrentState;
            // Walk TimeScale is the speed DistanceWalked/Fdt divided by a reference speed. Walking
            // 0.5 with Fdt 1/60 gives 30 per unit time, so State 1 plays at 1.0 and State 2 at
            // 30/61.5, about 0.49. A speed of 61.5 in State 2 gives exactly 1.0.
            switch (State)
            {
                case 1:
                    // 30 seems to be the default movement speed, then we go from there
                    curr.TimeScale =  Entity.DistanceWalked / Entity.Fdt/30f;
                    break;
                case 2:
                    // 61.5 seems to be the default movement speed, then we go from there
                    curr.TimeScale =  Entity.DistanceWalked / Entity.Fdt/61.5f;
                    break;
            }

            // offset based on direction 
            _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
            
            // handle animation and such
            _animationStateMachine.Update(Entity.Fdt);

            // The emitter moves and advances only when a directional offset is found for the
            // current facing. When the timer reaches the duration, the flag and timer are both
            // reset in the same frame, without a final update.
            if (_emitNormalAttack)
            {
                _emitNormalAttackDurationTimer  += Entity.Fdt;
                if (_emitNormalAttackDurationTimer < _emitNormalAttackDuration)
                {
                    // Temp offset based on entity direction in stateMachine
                    if (EnemyUtil.TryGetDirectionalOffset(Entity, "magus_normal_attack_charge_particles", out var tempOffset))
                    {
                        _normalAttackEmitterInHands.Position = Entity.Position + tempOffset;
                        _normalAttackEmitterInHands.Update(Entity.Fdt);
                    }
                }
                else
                {
                    _emitNormalAttack = false;
                    _emitNormalAttackDurationTimer = 0;
                }
                
            }
            
            // A failed offset lookup leaves that hand emitter at its last position, yet both are
            // updated each frame until the window ends.
            if (_emitSpecialAttack)
            {
                _emitSpecialAttackDurationTimer  += Entity.Fdt;
                if (_emitSpecialAttackDurationTimer < _emitSpecialAttackDuration)
                {
                    // Temp offset based on entity direction in stateMachine
                    if (EnemyUtil.TryGetDirectionalOffset(Entity, "magus_special_attack_charge_particles_right_hand", out var tempOffset))
                    {
                        _specialAttackEmitterInRightHand.Position = Entity.Position + tempOffset;
                    }
                    
                    if (EnemyUtil.TryGetDirectionalOffset(Entity, "magus_special_attack_charge_particles_left_hand", out var tempOffset2))
                    {
                        _specialAttackEmitterInLeftHand.Position = Entity.Position + tempOffset2;
                    }
            
                    _specialAttackEmitterInLeftHand.Update(Entity.Fdt);
                    _specialAttackEmitterInRightHand.Update(Entity.Fdt);

                }
                else
                {
                    _emitSpecialAttack = false;
                    _emitSpecialAttackDurationTimer = 0;
                }
                
            }
        }
        
        /// <summary>
        /// Hit, Die and Idle jump straight to their animation, and all values, including unmatched
        /// ones, still reach the base.
        /// </summary>
        public override void ReceiveEntityAnimationMessage(byte animation)
        {
            switch (animation)
            {
                case (int)EnemyAnimationEntities.EntityAnimState.Hit:
                    _animationStateMachine.SetState("hit", false);
                    break;
                case (int)EnemyAnimationEntities.EntityAnimState.Die:
                    _animationStateMachine.SetState("death", false);
                    break;
                case (int)EnemyAnimationEntities.EntityAnimState.Idle:
                    _animationStateMachine.SetState("idle", false);
                    break;
            }

            base.ReceiveEntityAnimationMessage(animation);
        }
        
        /// <summary>
        /// Message 0 plays an ignite sound with the arguments 0.7 and 0.7 plus the charge sound,
        /// then starts the two-hand sparks. Message 1 plays a charge sound and starts the single
        /// hand sparks.
        /// </summary>
        public override void ReceiveEntityVfxMessage(byte vfx)
        {
            switch (vfx)
            {
                case 0:
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/effects/ignite",0.7f,0.7f);
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Magus/magus_charge_spell");
                    _emitSpecialAttack = true;
                    break;
                case 1:
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/spells/charge_spell");
                    _emitNormalAttack = true;
                    break;
            }

            base.ReceiveEntityVfxMessage(vfx);
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            // The death state is set first so the death effect sees it. The die sound is emitted
            // here, and PlayedCustomSound reports it.
            _animationStateMachine.SetState("death", false);
            
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, 
                size: CreatureDeathHandler.Size.Medium, 
                palettePath: PalettePath, paletteRow: _paletteRow);
            
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Magus/magus_die");

            return OnKilledBehaviour.PlayedCustomSound;
        }

        public override void BeforeRender()
        {
            // Renders the frame and direction produced by the most recent Update.
            _animationStateMachine.Draw(Entity);
        }
    }
