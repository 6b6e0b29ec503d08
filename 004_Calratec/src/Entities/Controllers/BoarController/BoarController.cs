/*
 * Animates a boar as two sprite layers, a body state machine and a head state machine built from
 * separate animation data, both chosen by the controller's State value and given the same facing
 * direction each frame. Update sets both layers' playback speed from the distance moved this frame
 * and plays footsteps while moving. It also spawns dust puffs at a fixed cadence while the
 * _playChargeVfx flag is on. StartCharge and EndCharge controller messages set and clear that
 * flag, while animation messages put the head alone into its charge or attack clips. BeforeRender
 * locks the head's frame to the running body's frame when their clips match in pace, then draws
 * body and head.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BM;
using Calratec.Data;
using Calratec.Entities.Animations;
using Calratec.Database;
using Calratec.Combat;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.Controllers.Enemies;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.SpacSystem;
using EnemyUtil = BehaviorMachine.EnemyUtil;

namespace Calratec.Entities.Controllers.BoarController;

public class BoarController : AbstractController
{
    private EntitySpacAnimationStateMachine _bodyAnimationStateMachine = null!;
    private EntitySpacAnimationStateMachine _headAnimationStateMachine = null!;
    private FootstepHandler _footstepHandler;
    public ParticleEmitter DustParticleEmitter = null!;
    /// <summary>
    /// Dust puffs are spawned once per 0.15 seconds of charging, and _chargeVfxTimer carries the
    /// leftover time from one frame to the next.
    /// </summary>
    private float _chargeVfxInterval = 0.15f;
    private float _chargeVfxTimer;
    /// <summary>
    /// Turned on by a StartCharge message and off by EndCharge, and also forced off in Update
    /// whenever State is 1.
    /// </summary>
    private bool _playChargeVfx;
    /// <summary>
    /// Read from the dazed_duration parameter at initialization and used as the looping stun
    /// effect's duration.
    /// </summary>
    private float _stunDuration;

    public override void EntityInitialize()
    {
        var bodySpac = SpacDataBase.GetSpacOrCrash("boar_body_animations");
        var headSpac = SpacDataBase.GetSpacOrCrash("boar_head_animations");
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");
        
        // No body transition tests State 3 or 4, and the body has no charge or attack clip.
        _bodyAnimationStateMachine = new EntitySpacAnimationStateMachine(
            bodySpac,
            [
                new State("idle", true),
                new State("walk", true, null, 0.7f),
                new State("run", true),
                new State("attack_to_idle"),
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "run", () => State == 2),
                new Transition("*", "attack_to_idle", () => State == 5),
            ]);

        // Both machines start on idle before Update first reads CurrentState.
        _bodyAnimationStateMachine.SetState("idle", false);

        // No head transition targets charge or attack, so those clips are entered only through
        // SetState in ReceiveEntityAnimationMessage.
        _headAnimationStateMachine = new EntitySpacAnimationStateMachine(
            headSpac,
            [
                new State("idle", true),
                new State("walk", true, null, 0.7f),
                new State("run", true),
                new State("charge", true),
                new State("attack", true),
                new State("attack_to_idle"),
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "run", () => State == 2),
                new Transition("*", "attack_to_idle", () => State == 5),
            ]);
        
        _headAnimationStateMachine.SetState("idle", false);
        
        Entity.UsesSpac = true;
        _bodyAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _bodyAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _headAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _headAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _footstepHandler = new FootstepHandler(64f, "event:/creature/boar/boar_run");
        _stunDuration = Parameters.GetFloat("dazed_duration");
    }

    public override void Update(GameTime gameTime)
    {
        var bodyState = _bodyAnimationStateMachine.CurrentState;
        var headState = _headAnimationStateMachine.CurrentState;

        // DistanceWalked / Fdt is the speed in units per second, and each divisor is the speed at
        // which that clip plays at normal rate. For example, moving 2 units in a 1/60 s frame
        // gives 120 units per second, so the walk clip plays at 4x and the run clip at 1.2x. A
        // boar standing still freezes the clip at 0.
        if (State == 1)
        {
            bodyState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 30f;
            headState.TimeScale = bodyState.TimeScale;
            _footstepHandler.PlayFootstepSound(Entity, 0.5f, 0.9f);
        }
        else if (State == 2)
        {
            bodyState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 100f;
            headState.TimeScale = bodyState.TimeScale;
            _footstepHandler.PlayFootstepSound(Entity, 0.5f, 0.9f);
        }
        else if (State == 3)
        {
            bodyState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 116f;
            headState.TimeScale = bodyState.TimeScale;
            _footstepHandler.PlayFootstepSound(Entity, 0.5f, 0.9f);
        }
        else
        {
            // States without movement-based speed play at normal rate, and the head always copies
            // the body's scale.
            bodyState.TimeScale = 1;
            headState.TimeScale = bodyState.TimeScale;
        }
        
        if (State == 1)
        {
            _playChargeVfx = false;
        }

        // Both layers get the same 8-way direction, so head and body sprites face the same way.
        _bodyAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _bodyAnimationStateMachine.Update(Entity, Entity.Fdt);

        _headAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _headAnimationStateMachine.Update(Entity, Entity.Fdt);

        HandleChargeVfx();

        base.Update(gameTime);
    }

    public void HandleChargeVfx()
    {
        if (!_playChargeVfx) return;
        if (DustParticleEmitter == null) return;

        // Advances only while charging, so the timer keeps whatever remainder it held when the
        // charge stopped.
        _chargeVfxTimer += Entity.Fdt;

        if (_chargeVfxTimer < _chargeVfxInterval)
            return;
        
        // Subtracting the interval instead of zeroing it keeps the cadence. With Fdt 0.1, the
        // second frame reaches 0.2, spawns one puff and keeps 0.05.
        _chargeVfxTimer -= _chargeVfxInterval;

        DustParticleEmitter.AmountSpawned = 1;
        // The puff sits 16 units up on Y and 16 units behind the boar's facing direction.
        DustParticleEmitter.Position = Entity.Position + new Vector3(0, 16f, 0) - Entity.Direction.DirectionToVector3() * 16f;

        for (var i = 0; i < DustParticleEmitter.AmountSpawned; i++)
        {
            var particleIndex = DustParticleEmitter.SpawnParticle();
            // A negative index means no particle was spawned, so the loop stops there.
            if (particleIndex < 0)
                break;

            DustParticleEmitter.SetParticleProperties(particleIndex);
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/boar/boar_die");
        Entity.EmitSoundOneShot("event:/hits/destruction/gore");

        // The head machine is passed alongside the body so both layers take part in the death
        // effect.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult,
            _bodyAnimationStateMachine,
            new List<EntitySpacAnimationStateMachine> { _headAnimationStateMachine },
            null, CreatureDeathHandler.Size.Small);
        
        // Reports PlayedCustomSound because the boar's own death and gore sounds were already
        // emitted.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void ReceiveEntityControllerMessage(object roughMessage)
    {
        // Messages that are not a BoarMessage are ignored.
        if (roughMessage is not BoarMessage message) return;

        // Any other message type leaves the flag unchanged.
        _playChargeVfx = message.Type switch
        {
            BoarMessageType.StartCharge => true,
            BoarMessageType.EndCharge => false,
            _ => _playChargeVfx
        };
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        if (vfx == (byte)BoarVfx.Stun)
        {
            var spac = VfxSpacAnimationDataBase.GetAnimation("vfx:stun");
            var spacRenderingArgs = spac.SpacRenderingArgs;

            // The looping stun animation plays only when a directional offset exists, keyed per
            // entity by its Eid. The stun sound plays either way.
            if (EnemyUtil.TryGetDirectionalOffset(Entity, "boar_stun_vfx", out var overrideOffset))
            {
                spacRenderingArgs.Offset = overrideOffset;
                VfxPlayer.PlayLoopingSpacAnimation(spac, Entity, spacRenderingArgs, $"stun{Entity.Eid}", _stunDuration);
            }
            
            SoundPlayer.Play3DEventOneShot("event:/effects/stun", Entity.Position);
        }
        
        // The base handler runs for every vfx id, stun or not.
        base.ReceiveEntityVfxMessage(vfx);
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        var message = (BoarMessageAnim)animation;
        
        // Other animation values change no head clip here, but they still reach the base handler.
        switch (message)
        {
            case BoarMessageAnim.Charge:
                _headAnimationStateMachine.SetState("charge", false);
                break;
            case BoarMessageAnim.Attack:
                _headAnimationStateMachine.SetState("attack", false);
                break;
        }
        
        base.ReceiveEntityAnimationMessage(animation);
    }

    public override void BeforeRender()
    {
        var headState = _headAnimationStateMachine.CurrentState.StateName;

        // The head follows the body's frame index only while the body runs and the head is in run,
        // attack or charge, so the two sprites move in step. In every other case the lock is
        // cleared and the head animates on its own.
        var shouldLockFrames = headState is "run" or "attack" or "charge";
        if (shouldLockFrames && _bodyAnimationStateMachine.CurrentState.StateName == "run")
        {
            _headAnimationStateMachine.LockFrameIndex = _bodyAnimationStateMachine.CurrentState.GetCurrentFrameIndex();
        }
        else
        {
            _headAnimationStateMachine.LockFrameIndex = null;
        }

        // The body is drawn first, then the head.
        _bodyAnimationStateMachine.Draw(Entity);
        _headAnimationStateMachine.Draw(Entity);
    }
}
