/*
 * Drives the look and sound of one magus creature. EntityInitialize builds a palette-tinted sprite
 * animation machine, and each Update advances it from the shared State value and the entity's
 * facing, then runs two timed spark effects. VFX messages 0 and 1 arm those effects, and each one
 * switches itself off once its timer reaches a duration read from parameters. Animation messages
 * 0, 4 and 7 jump straight to idle, hit or death. On death the machine is forced to the death
 * animation and the rest is handed to VfxPlayer.
 */
using BM;
using Calratec;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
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
/// Declares a palette_row parameter with 0 as its default, which EntityInitialize reads back to
/// choose the sprite palette row.
/// </summary>
[ControllerParameter("palette_row", 0)]
public class MagusMercuryController : AbstractController
{
    /// <summary>
    /// Built in EntityInitialize and used by every later method, so none of them may run before
    /// initialization succeeds.
    /// </summary>
    protected EntitySpacAnimationStateMachine _animationStateMachine;
    private static readonly string PalettePath = "media/sprites/creatures/hostiles/magus/magus_palette";
    /// <summary>
    /// Kept after initialization because OnKilled passes it to the death effect, so the corpse uses
    /// the same colours as the live sprite.
    /// </summary>
    private int _paletteRow;
    private ParticleEmitter _specialAttackEmitterInLeftHand;
    private ParticleEmitter _specialAttackEmitterInRightHand;
    /// <summary>
    /// Set by VFX message 0 and cleared by Update once the timer reaches the duration. Setting it
    /// again during a charge does not reset the timer, so the charge keeps the time it has already
    /// run.
    /// </summary>
    private bool _emitSpecialAttack;
    private float _emitSpecialAttackDuration;
    private float _emitSpecialAttackDurationTimer;
    
    private ParticleEmitter _normalAttackEmitterInHands;
    private bool _emitNormalAttack;
    private float _emitNormalAttackDuration;
    private float _emitNormalAttackDurationTimer;
    
    public override void EntityInitialize()
    {
        _paletteRow = Parameters.GetInt("palette_row", 0);
        Spac? spac = SpacCopyManager.GetPaletteVersion("magus_animations", PalettePath, _paletteRow);

        // A missing animation set stops initialization with EntityInitializeException rather than
        // leaving the machine unset.
        if (spac == null)
        {
            throw new EntityInitializeException();
        }

        // Every transition starts from the wildcard source and is chosen by State alone. States 1
        // and 2 share the walk animation and differ only in how Update scales its speed.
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
        
        _specialAttackEmitterInLeftHand = ParticleEmitterDataBase.GetNewParticleEmitter("blue_sparks5");
        _specialAttackEmitterInRightHand = ParticleEmitterDataBase.GetNewParticleEmitter("blue_sparks5");
        _normalAttackEmitterInHands = ParticleEmitterDataBase.GetNewParticleEmitter("blue_sparks7");

        // If a duration is 0 or less, the first Update after arming ends that effect without
        // stepping its emitters.
        _emitSpecialAttackDuration = Parameters.GetFloat("special_attack_charge_duration");
        _emitNormalAttackDuration = Parameters.GetFloat("normal_attack_spell_trigger_delay");
    }

    public override void Update(GameTime gameTime)
    {
        // Read before the machine updates, so the time scale applies to the state that was current
        // at the start of this frame.
        SpacSystem.ISpacAnimationState animation = _animationStateMachine.CurrentState;
        switch (State)
        {
            case 1:
                // Walk speed follows the distance covered per Fdt. For example, DistanceWalked 1.0
                // with Fdt 0.02 gives 50, and 50 / 30 is about 1.67.
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 30f;
                break;
            case 2:
                // The larger divisor slows the same walk. With the same 50, this gives about 0.81.
                animation.TimeScale = Entity.DistanceWalked / Entity.Fdt / 61.5f;
                break;
        }
        // Facing is set before Update so the frame picked this tick matches the entity's current
        // eight-way direction.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity.Fdt);
        
        if (_emitNormalAttack)
        {
            _emitNormalAttackDurationTimer += Entity.Fdt;
            // With duration 0.5 and Fdt 0.2, the timer reads 0.2 and then 0.4 while the emitter
            // runs. At 0.6 the else branch stops the charge and resets the timer.
            if (_emitNormalAttackDurationTimer < _emitNormalAttackDuration)
            {
                // If no offset is found, the emitter is neither moved nor stepped that frame, but
                // the timer still advances.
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
                // Each hand is looked up separately. A hand with no offset keeps its last position
                // but is still stepped below.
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
        // Only 0, 4 and 7 switch the animation directly. Every value, handled or not, still
        // reaches the base class.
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
        // The death state is set first so the machine handed on is already in it. The palette path
        // and row match the live sprite.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Medium, PalettePath, _paletteRow, 0.5f);
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Magus/magus_die", 1f, 1f);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        // Only the animation is drawn here. The emitters are stepped in Update but are not drawn
        // by this method.
        _animationStateMachine.Draw(Entity);
    }
}
