/*
 * Controls the visuals and sounds of a magus variant with black-and-green special sparks.
 * EntityInitialize builds the palette-tinted animation machine and the emitters, and reads the two
 * effect durations. Each Update scales the walk animation, sets the facing and advances the
 * machine, then steps whichever spark effects are armed until their timers expire. VFX messages 0
 * and 1 arm the effects, and animation messages 0, 4 and 7 force idle, hit or death. OnKilled
 * forces death and delegates the death visuals, and BeforeRender draws the sprite.
 */
using Calratec;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using BM;
using Microsoft.Xna.Framework;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Shared.Entity;
using Shared.Entity.Base;
using SpacSystem = DorleZa.Shared.SpacSystem;
using BehaviorMachine;

namespace Calratec.Scripts.Entities.Creatures.Magus;

/// <summary>
/// Registers palette_row with a default of 0. EntityInitialize and OnKilled both rely on the row
/// read from it.
/// </summary>
[ControllerParameter("palette_row", 0)]
public class MagusOrcusController : AbstractController
{
    /// <summary>
    /// Assigned in EntityInitialize, so Update, the message handlers, OnKilled and BeforeRender all
    /// depend on initialization having succeeded.
    /// </summary>
    protected EntitySpacAnimationStateMachine _animationStateMachine;
    private static readonly string PalettePath = "media/sprites/creatures/hostiles/magus/magus_palette";
    private int _paletteRow;
    /// <summary>
    /// Both hands use the same template but separate emitters, so each can sit at its own offset.
    /// </summary>
    private ParticleEmitter _specialAttackEmitterInLeftHand;
    private ParticleEmitter _specialAttackEmitterInRightHand;
    /// <summary>
    /// Raised by VFX message 0 and lowered by Update when the timer reaches the duration. Arming
    /// again mid-charge leaves the running timer as it is.
    /// </summary>
    private bool _emitSpecialAttack;
    private float _emitSpecialAttackDuration;
    private float _emitSpecialAttackDurationTimer;
    
    private ParticleEmitter _normalAttackEmitterInHands;
    private bool _emitNormalAttack;
    private float _emitNormalAttackDuration;
    /// <summary>
    /// Advances by Entity.Fdt per Update while armed and is reset to 0 when the effect ends.
    /// </summary>
    private float _emitNormalAttackDurationTimer;
    
    public override void EntityInitialize()
    {
        _paletteRow = Parameters.GetInt("palette_row", 0);
        Spac? spac = SpacCopyManager.GetPaletteVersion("magus_animations", PalettePath, _paletteRow);

        // With no animation set for this palette row, initialization throws
        // EntityInitializeException.
        if (spac == null)
        {
            throw new EntityInitializeException();
        }

        // All transitions come from the wildcard source and depend only on State. Walk serves both
        // State 1 and 2, whose speeds differ in Update.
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
        
        _specialAttackEmitterInLeftHand = ParticleEmitterDataBase.GetNewParticleEmitter("black_and_green_sparks");
        _specialAttackEmitterInRightHand = ParticleEmitterDataBase.GetNewParticleEmitter("black_and_green_sparks");
        _normalAttackEmitterInHands = ParticleEmitterDataBase.GetNewParticleEmitter("green_sparks2");

        // A duration of 0 or less makes the effect end on the first Update after arming, with no
        // emitter steps.
        _emitSpecialAttackDuration = Parameters.GetFloat("special_attack_charge_duration");
        _emitNormalAttackDuration = Parameters.GetFloat("normal_attack_spell_trigger_delay");
    }

    public override void Update(GameTime gameTime)
    {
        SpacSystem.ISpacAnimationState animation = _animationStateMachine.CurrentState;
        switch (State)
        {
            case 1:
                // Playback follows distance per Fdt. For example, 1.0 walked over Fdt 0.02 is 50,
                // and 50 / 30 is about 1.67.
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 30f;
                break;
            case 2:
                // The 61.5 divisor gives the same 50 a slower speed of about 0.81.
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 61.5f;
                break;
        }
        // Direction is set before the machine updates, so this tick's frame uses the current
        // eight-way facing.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity.Fdt);
        
        if (_emitNormalAttack)
        {
            _emitNormalAttackDurationTimer += Entity.Fdt;
            // With duration 0.5 and Fdt 0.2, the emitter runs at 0.2 and 0.4. The step that
            // reaches 0.6 disarms the effect and clears the timer.
            if (_emitNormalAttackDurationTimer < _emitNormalAttackDuration)
            {
                // If the offset lookup fails, that frame neither moves nor steps the emitter,
                // though the timer still counts.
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
                // A hand whose offset is missing keeps its previous position, and both emitters
                // are stepped either way.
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
    }

    /// <summary>
    /// Animation(byte)
    /// </summary>
    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Only 0, 4 and 7 force an animation here. Every value is still forwarded to the base
        // handler.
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
                // Message 0 adds an ignite sound, with its last argument at 0.7 rather than 1, on
                // top of the shared charge sound.
                SoundExtensions.EmitSoundOneShot(Entity, "event:/effects/ignite", 1.0f, 0.7f);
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

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        _animationStateMachine.SetState("death", false);
        // The death state is set before the machine is passed on. The death effect uses the same
        // palette path and row as the live sprite.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Medium, PalettePath, _paletteRow, 0.5f);
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Magus/magus_die", 1f, 1f);
        // Signals that this method already emitted the death sound.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        // Draws only the animation. The spark emitters are stepped in Update, not here.
        _animationStateMachine.Draw(Entity);
    }
}
