/*
 * Controls a magus variant that adds a beam attack to the shared spell visuals. Initialization
 * builds the palette-tinted animation machine, the spark emitters and a LaserBeam whose length
 * starts at 0. Each Update advances the animation first, then places the beam at the entity's
 * offset and updates it, then runs the timed charge effects, and finally moves any looping sound
 * to the entity. Signal 3 extends the beam to the configured range and starts the looping sound,
 * and signal 4 collapses the beam and stops the sound. BeforeRender draws the beam before the
 * sprite.
 */
using BM;
using Calratec;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Shared.Entity;
using Shared.Entity.Base;
using SpacSystem = DorleZa.Shared.SpacSystem;
using BehaviorMachine;

namespace Calratec.Scripts.Entities.Creatures.Magus;

/// <summary>
/// The palette_row parameter defaults to 0. Its value selects both the live palette and the
/// death-effect palette.
/// </summary>
[ControllerParameter("palette_row", 0)]
public class MagusMinervaController : AbstractController
{
    protected EntitySpacAnimationStateMachine _animationStateMachine;
    private static readonly string PalettePath = "media/sprites/creatures/hostiles/magus/magus_palette";
    private int _paletteRow;
    private ParticleEmitter _specialAttackEmitterInLeftHand;
    private ParticleEmitter _specialAttackEmitterInRightHand;
    /// <summary>
    /// Armed by VFX message 0 and cleared in Update when its timer reaches the charge duration. A
    /// repeat message during a charge does not restart the timer.
    /// </summary>
    private bool _emitSpecialAttack;
    private float _emitSpecialAttackDuration;
    private float _emitSpecialAttackDurationTimer;
    
    private ParticleEmitter _normalAttackEmitterInHands;
    private bool _emitNormalAttack;
    private float _emitNormalAttackDuration;
    private float _emitNormalAttackDurationTimer;

    /// <summary>
    /// Created in EntityInitialize with zero length, so it adds no reach until signal 3 sets a
    /// length.
    /// </summary>
    private LaserBeam Laser;
    /// <summary>
    /// Left null until the first signal 3, then reused for every later beam. The null-conditional
    /// calls skip it until it exists.
    /// </summary>
    private AudioEvent _audioEvent;
    /// <summary>
    /// Filled from normal_attack_range during initialization and copied into the beam length by
    /// each signal 3.
    /// </summary>
    private float _normalAttackRange = 0.0f;

    public override void EntityInitialize()
    {
        _paletteRow = Parameters.GetInt("palette_row", 0);
        Spac? spac = SpacCopyManager.GetPaletteVersion("magus_animations", PalettePath, _paletteRow);

        // A failed palette lookup stops initialization with EntityInitializeException, because the
        // machine cannot be built without the animation set.
        if (spac == null)
        {
            throw new EntityInitializeException();
        }

        // Each transition starts from the wildcard source and is selected by the State value
        // alone. States 1 and 2 both map to walk.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new[]
        {
            /*State 0*/    new SpacSystem.State("idle", true),
            /*State 1, 2*/ new SpacSystem.State("walk", true),
            /*State 3*/    new SpacSystem.State("channel", true),
            /*State 4*/    new SpacSystem.State("hit", false, null, 1.30f),
            /*State 5*/    new SpacSystem.State("cast_up", false),
            /*State 6*/    new SpacSystem.State("cast_forward", false),
            /*State 7*/    new SpacSystem.State("death", false, null, 1.30f),
        }, new[]
        {
            new SpacSystem.Transition("*", "idle", () => State == 0),
            new SpacSystem.Transition("*", "walk", () => State is 1 or 2),
            new SpacSystem.Transition("*", "channel", () => State == 3),
            new SpacSystem.Transition("*", "hit", () => State == 4),
            new SpacSystem.Transition("*", "cast_up", () => State == 5),
            new SpacSystem.Transition("*", "cast_forward", () => State == 6),
            new SpacSystem.Transition("*", "death", () => State == 7),
        });
        
        // Initialize State
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        
        _specialAttackEmitterInLeftHand = ParticleEmitterDataBase.GetNewParticleEmitter("blue_sparks3");
        _specialAttackEmitterInRightHand = ParticleEmitterDataBase.GetNewParticleEmitter("blue_sparks3");
        _normalAttackEmitterInHands = ParticleEmitterDataBase.GetNewParticleEmitter("green_sparks2");

        _emitSpecialAttackDuration = Parameters.GetFloat("special_attack_charge_duration");
        _emitNormalAttackDuration = Parameters.GetFloat("normal_attack_spell_trigger_delay");

        _normalAttackRange = Parameters.GetFloat("normal_attack_range");
        
        // The beam starts at the entity and points along +Y. Update moves it to the mouth offset
        // and facing on every frame where that offset is found.
        Laser = new LaserBeam
        {
            Source = Entity.Position,
            Direction = Vector3.UnitY,
            Length = 0f,
            LeaveTrail = false,
            ShootSparks = false,
            BeamWidth = 6f,
            LightStrength = 3f,
            LightColor = new Vector3(0f, 0f, 1f),
            BeamColor = new Vector3(0.1f, 0.5f, 1f),
            EffectTime = RandomHelper.NextFloat(Globals.ParticleRandom, 0f, 10000f)
        };
    }

    public override void Update(GameTime gameTime)
    {
        // Fetched before the machine updates, so the walk time scale applies to the state that was
        // current when the frame began.
        SpacSystem.ISpacAnimationState animation = _animationStateMachine.CurrentState;
        switch (State)
        {
            case 1:
                // Example: DistanceWalked 1.0 with Fdt 0.02 gives 50 per Fdt, and 50 / 30 gives a
                // playback speed of about 1.67.
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 30f;
                break;
            case 2:
                // State 2 divides by 61.5 instead, so the same 50 gives about 0.81.
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 61.5f;
                break;
        }
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity.Fdt);
        
        // Placement must come before Laser.Update, or the beam would be drawn from the previous
        // frame's position and direction.
        UpdateLaserOffsetPosition();
        // Runs every frame, including while the length is 0 between signals 3 and 4.
        Laser.Update(Entity);
        
        if (_emitNormalAttack)
        {
            _emitNormalAttackDurationTimer += Entity.Fdt;
            // With duration 0.5 and Fdt 0.2, the emitter runs at timer values 0.2 and 0.4. At 0.6
            // the effect stops and the timer returns to 0.
            if (_emitNormalAttackDurationTimer < _emitNormalAttackDuration)
            {
                // A missing offset skips both the move and the step for that frame, while the
                // timer keeps counting.
                if (EnemyUtil.TryGetDirectionalOffset(Entity, "magus_normal_attack_charge_particles", out Vector3 offset))
                {
                    _normalAttackEmitterInHands.Position = Entity.Position + offset;
                    _normalAttackEmitterInHands.Update(Entity.Fdt);
                }
            }
            else
            {
                _emitNormalAttack = false;
                _emitNormalAttackDurationTimer = 0;
            }
        }
        
        if (_emitSpecialAttack)
        {
            _emitSpecialAttackDurationTimer += Entity.Fdt;
            if (_emitSpecialAttackDurationTimer < _emitSpecialAttackDuration)
            {
                // The two hands are looked up independently. A hand with no offset stays where it
                // was but is still stepped.
                if (EnemyUtil.TryGetDirectionalOffset(Entity, "magus_special_attack_charge_particles_right_hand", out Vector3 offset))
                {
                    _specialAttackEmitterInRightHand.Position = Entity.Position + offset;
                }

                if (EnemyUtil.TryGetDirectionalOffset(Entity, "magus_special_attack_charge_particles_left_hand", out offset))
                {
                    _specialAttackEmitterInLeftHand.Position = Entity.Position + offset;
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
        // Keeps the looping beam sound at the entity while it walks. Nothing happens here before
        // the first signal 3.
        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update(Entity.Fdt);
    }

    /// <summary>
    /// Animation(byte)
    /// </summary>
    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Values other than 0, 4 and 7 leave the animation alone, and all of them are passed to
        // the base class.
        switch (animation)
        {
            case 4:
                _animationStateMachine.SetState("hit", false);
                break;
            case 7:
                _animationStateMachine.SetState("death", false);
                break;
            case 0:
                _animationStateMachine.SetState("idle", false);
                break;
        }

        base.ReceiveEntityAnimationMessage(animation);
    }

    /// <summary>
    /// Vfx(byte)
    /// </summary>
    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case 0:
                // Message 0 plays a water sound and the magus charge sound, and arms the two-hand
                // special effect.
                SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/water/water_submerge", 1f, 1f);
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Magus/magus_charge_spell", 1f, 1f);
                _emitSpecialAttack = true;
                break;
            case 1:
                SoundExtensions.EmitSoundOneShot(Entity, "event:/spells/charge_spell", 1f, 1f);
                _emitNormalAttack = true;
                break;
        }

        base.ReceiveEntityVfxMessage(vfx);
    }

    public override void ReceiveEntitySignalMessage(byte message)
    {
        switch(message)
        {
            case 3:
                // Extending the beam and starting the sound belong together. Signal 4 undoes both
                // by setting the length to 0 and stopping the sound.
                Laser.Length = _normalAttackRange;
                if (_audioEvent  == null)
                {
                    // The looping sound is created only once. Later signals 3 call Play on the
                    // same event instead of creating another.
                    AudioEventArgs audioArgs = new AudioEventArgs("event:/spells/spell_water_looping", false, 1.0f, 1.0f);
                    _audioEvent = AudioEventFactory.CreateAudioEvent(audioArgs, false, false, Entity);
                }
                _audioEvent?.Play();
                break;
            case 4:
                // The beam object stays alive and keeps updating at length 0, so a later signal 3
                // can extend it again.
                Laser.Length = 0f;
                _audioEvent?.Stop(true);
                break;
        }
        base.ReceiveEntitySignalMessage(message);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        _animationStateMachine.SetState("death", false);
        // The death animation is set before the machine is passed on. The death effect reuses the
        // live palette path and row.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Medium, PalettePath, _paletteRow, 0.5f);
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Magus/magus_die", 1f, 1f);
        // Tells the caller that this method already played the death sound.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        // The beam is prepared before the sprite draws.
        Laser.BeforeRender();
        _animationStateMachine.Draw(Entity);
    }
    
    private void UpdateLaserOffsetPosition()
    {
        // Without a mouth offset the beam keeps its last source and direction instead of jumping
        // elsewhere.
        if (!EnemyUtil.TryGetDirectionalOffset(Entity, "laser_statue_mouth", out Vector3 relativeBeamPosition))
        {
            // If we can't find the laser beam position, do nothing
            return;
        }
        Laser.Source = Entity.Position + relativeBeamPosition;
        // The beam follows the entity's current facing, converted to a vector.
        Laser.Direction = Entity.Direction.DirectionToVector3();
    }
}
