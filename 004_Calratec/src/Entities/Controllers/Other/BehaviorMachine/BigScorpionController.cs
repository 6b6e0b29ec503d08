/*
 * Drives the big scorpion's animation and poison charge-up effect from the controller's integer
 * State, which maps 0 to idle, 1 and 2 to the two walk cycles, and 3 to 6 to the four attacks.
 * Every transition starts from any state ("*") and fires when State equals that index, so whatever
 * sets State picks the clip. Update scales the walk clips by distance moved, picks a facing,
 * advances the machine and then ticks the emitter. A VFX message of 0 arms the emitter, which then
 * follows the scorpion for a fixed time built from two controller parameters.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

using BM = global::BehaviorMachine;

public class BigScorpionController : AbstractController
{
    /// <summary>
    /// Built in EntityInitialize; every other method uses it, so nothing else may run before
    /// initialization.
    /// </summary>
    private EntitySpacAnimationStateMachine _animationStateMachine;
    
    private ParticleEmitter _poisonChargeUpEmitter;
    /// <summary>
    /// Set by VFX message 0 and cleared by HandleEmitter once the timer reaches the duration.
    /// </summary>
    private bool _emitPoisonChargeUp;
    /// <summary>
    /// Seconds the emitter runs after it is armed; computed once in EntityInitialize.
    /// </summary>
    private float _emitPoisonChargeUpDuration;
    private float _emitPoisonChargeUpDurationTimer;
    
    public override void EntityInitialize()
    {
        // State is reset first so that the idle transition's condition already holds when the
        // machine is built.
        State = 0;
        var spac = SpacDataBase.GetSpacOrNull("big_scorpion_animations");
        // A missing animation set aborts initialization with EntityInitializeException instead of
        // leaving a null machine.
        if (spac is null) {
            throw new EntityInitializeException();
        }
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            [
                new State("idle", true),
                new State("walk", true),
                new State("walk2", true),
                new State("attack_right_pincer", false),
                new State("attack_left_pincer", false),
                new State("attack_sting", false),
                new State("attack_double_pincer", false),
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "walk2", () => State == 2),
                new Transition("*", "attack_right_pincer", () => State == 3),
                new Transition("*", "attack_left_pincer", () => State == 4),
                new Transition("*", "attack_sting", () => State == 5),
                new Transition("*", "attack_double_pincer", () => State == 6),
            ]);
        
        _animationStateMachine.SetState("idle");
        Entity.UsesSpac = true;

        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        _poisonChargeUpEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("poison_flame2");
        float particleDuration = 0.1f;
        // The duration is the spell trigger delay plus the charge duration, less the 0.1 s
        // particle duration; for example 0.5 + 1.0 - 0.1 gives 1.4 s.
        _emitPoisonChargeUpDuration = Parameters.GetFloat("ranged_attack_spell_trigger_delay") + Parameters.GetFloat("ranged_attack_charge_duration") - particleDuration;
    }

    public override void Update(GameTime gameTime)
    {
        var curState = _animationStateMachine.CurrentState;
        // Only the two walk states get a new TimeScale; the idle and attack clips keep the value
        // they already have.
        if (State == 1)
        {
            //this indirectly sets the animation's speed
            curState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 25.415998f;
        }
        else if (State == 2)
        {
            // For example, walking 0.5 units in a 1/60 s frame gives 0.5 / (1/60) / 60 = 0.5, half
            // speed; standing still gives 0.
            curState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 60;
        }
        // The facing is reduced to one of 8 directions before Update, so this frame's sprites use
        // it.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        // Runs after the animation update so the emitter ticks once per frame on the same Fdt.
        HandleEmitter();
    }

    private void HandleEmitter()
    {
        if (!_emitPoisonChargeUp) return;
        _emitPoisonChargeUpDurationTimer += Entity.Fdt;
        if (_emitPoisonChargeUpDurationTimer < _emitPoisonChargeUpDuration)
        {
            // If the offset lookup fails, the emitter stays where it was placed last but still
            // updates.
            if (BM.EnemyUtil.TryGetDirectionalOffset(Entity, "big_scorpion_poison_charge_up", out Vector3 offset))
            {
                _poisonChargeUpEmitter.Position = Entity.Position + offset;
            }
            _poisonChargeUpEmitter.Update(Entity.Fdt);
        }
        else
        {
            // The timer is reset here rather than when the emitter is armed, so each new message
            // starts from zero. A message that arrives while the emitter is running does not
            // restart it.
            _emitPoisonChargeUp = false;
            _emitPoisonChargeUpDurationTimer = 0;
        }
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/scorpions/scorpion_die", 0.8f);
        // The animation state machine and the Large size are passed to the shared death handler.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, animationStateMachine: _animationStateMachine, size: CreatureDeathHandler.Size.Large);
        // Tells the caller that the death sounds were already emitted above.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        if (vfx is 0)
        {
            _emitPoisonChargeUp = true;
        }
        // The base handler still receives every message, including 0.
        base.ReceiveEntityVfxMessage(vfx);
    }
}
