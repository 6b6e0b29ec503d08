/*
 * Drives a goat's client-side look and sound: two sprite animation machines, one for the body and
 * one for a head that depends on sex, both follow the same server-set State value and are drawn
 * together. Update sets the playback speed from how far the goat moves, points both machines in
 * its facing direction and adds dust while charging. Charge dust is switched on and off by
 * GoatMessage controller messages and is spaced by distance travelled. VFX messages trigger
 * footstep dust or a looping stun effect, and the damage and kill hooks add hurt and death sounds.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Calratec.Data;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Guid = System.Guid;
using Shared.Entity;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.GoatController;

using BM = global::BehaviorMachine;

public class GoatController : AbstractController
{
    /// <summary>
    /// Body and head machines use the same State-to-animation transitions, so both always show the
    /// same animation and direction.
    /// </summary>
    EntitySpacAnimationStateMachine _bodyAnimationStateMachine;
    EntitySpacAnimationStateMachine _headAnimationStateMachine;
    bool _isMale;
    public ParticleEmitter? DustParticleEmitter;
    /// <summary>
    /// Distance the goat must travel between two charge dust puffs.
    /// </summary>
    readonly float _chargeVfxIntervalDistance = 13;
    /// <summary>
    /// Distance gathered toward the next charge puff; it keeps its value across charges.
    /// </summary>
    float _chargeVfxDistance;
    bool _playChargeVfx;
    /// <summary>
    /// Length of the looping stun effect, read from the "dazed_duration" parameter.
    /// </summary>
    float _stunDuration;
    public override void EntityInitialize()
    {
        DorleZa.Shared.Models.SpritesAnimationCollections.Spac? spac = SpacDataBase.GetSpacOrNull("goat_body_animations");
        if (spac == null)
        {
            throw new EntityInitializeException();
        }

        _isMale = Parameters.GetBool("is_male");
        // The head sprites are picked once from the "is_male" parameter; a missing set aborts
        // setup just like a missing body set.
        DorleZa.Shared.Models.SpritesAnimationCollections.Spac? spacHead = SpacDataBase.GetSpacOrNull(_isMale ? "goat_male_head_animations" : "goat_female_head_animations");
        if (spacHead == null)
        {
            throw new EntityInitializeException();
        }

        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("footstep_poof");
        // Starting the counter at a full interval makes the first moving frame of the first charge
        // emit a puff at once.
        _chargeVfxDistance = _chargeVfxIntervalDistance;
        
        _bodyAnimationStateMachine = new EntitySpacAnimationStateMachine(spac, new State[]
        {
            new State("idle",true,null,0.8f, false),
            new State("walk",true,null,0.6f, false),
            new State("run",true,null,1.2f, false),
            new State("charge",true,null,1.2f, false),
        }, new Transition[]
        {
            new Transition("*","idle",() => State == 0, "", false),
            new Transition("*","walk",() => State == 1, "", false),
            new Transition("*","run",() => State == 2, "", false),
            new Transition("*","charge",() => State == 3, "", false),
        }
        );
        _bodyAnimationStateMachine.SetState("idle", false);

        _headAnimationStateMachine = new EntitySpacAnimationStateMachine(spacHead, new State[]
        {
            new State("idle",true,null,0.8f, false),
            new State("walk",true,null,0.6f, false),
            new State("run",true,null,1.2f, false),
            new State("charge",true,null,1f, false),
        }, new Transition[]
        {
            new Transition("*","idle",() => State == 0, "", false),
            new Transition("*","walk",() => State == 1, "", false),
            new Transition("*","run",() => State == 2, "", false),
            new Transition("*","charge",() => State == 3, "", false),
        }
        );
        _headAnimationStateMachine.SetState("idle", false);

        _bodyAnimationStateMachine.Args = SpacRenderingArgs.Default;
        // Each machine gets its own copy of the default rendering args before applying the
        // entity's default offset.
        _bodyAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _headAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _headAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);

        Entity.UsesSpac = true;
        _stunDuration = Parameters.GetFloat("dazed_duration");
    }

    public override void Update(GameTime gameTime)
    {
        ISpacAnimationState bodyState = _bodyAnimationStateMachine.CurrentState;
        ISpacAnimationState headState = _headAnimationStateMachine.CurrentState;
        switch (bodyState.StateName)
        {
            case "walk":
                // Speed is distance this frame over frame time; walking 0.5 units in 1/60 s gives
                // 30 units/s, so 30 / 31 ≈ 0.97 playback speed, and the head is matched so it
                // stays in step with the body.
                bodyState.TimeScale = (Entity.DistanceWalked / Entity.Fdt) / 31;
                headState.TimeScale = (Entity.DistanceWalked / Entity.Fdt) / 31;
                break;
            case "run":
                // Running uses a larger divisor, so running at 72 units/s plays the run cycle at
                // normal speed.
                bodyState.TimeScale = (Entity.DistanceWalked / Entity.Fdt) / 72;
                headState.TimeScale = (Entity.DistanceWalked / Entity.Fdt) / 72;
                break;
        }

        // The facing vector is reduced to one of 8 directions to pick the sprite row.
        _bodyAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _bodyAnimationStateMachine.Update(Entity, Entity.Fdt);
        _headAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _headAnimationStateMachine.Update(Entity, Entity.Fdt);
        // Runs after the animation update so dust uses this frame's walked distance and facing.
        HandleChargeVfx();
        base.Update(gameTime);
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case 0: //Dust VFx
                if (DustParticleEmitter == null) return;
                DustParticleEmitter.AmountSpawned = 1;
                // The puff sits 16 units up on Y and 16 units behind the goat, opposite its facing
                // direction.
                DustParticleEmitter.Position = Entity.Position + new Vector3(0, 16, 0) - Entity.Direction.DirectionToVector3()*16;

                for (int i = 0; i < DustParticleEmitter.AmountSpawned; i++)
                {
                    int particleIndex = DustParticleEmitter.SpawnParticle();
                    // A negative index means no particle could be spawned, so the loop stops.
                    if (particleIndex < 0)
                    {
                        break;
                    }
                    DustParticleEmitter.SetParticleProperties(particleIndex);
                }
                break;
            case 1: //Stunned Vfx
            {
                 VfxSpacAnimationData data = VfxSpacAnimationDataBase.GetAnimation("vfx:stun");
                 // The stun sprite plays only when a directional offset named "goat_stun_vfx"
                 // exists; the stun sound below plays either way.
                 if (BM.EnemyUtil.TryGetDirectionalOffset(Entity, "goat_stun_vfx", out Vector3 offset))
                 {
                     SpacRenderingArgs renderingArgs = data.SpacRenderingArgs;
                     renderingArgs.Offset = offset;
                     // The key includes the entity id, so each goat has its own stun effect, which
                     // lasts the dazed duration.
                     VfxPlayer.PlayLoopingSpacAnimation(data, Entity,renderingArgs, "stun" + Entity.Eid, _stunDuration);
                 }
                 SoundPlayer.Play3DEventOneShot("event:/creature/goat/goat_stunned", Entity.Position);
                 break;
            }
        }
        base.ReceiveEntityVfxMessage(vfx);
    }

    public void HandleChargeVfx()
    {
        if (!_playChargeVfx) return;
        if (DustParticleEmitter == null) return;
        _chargeVfxDistance += Entity.DistanceWalked;
        // Only one puff is emitted per frame: with 10 stored and 30 walked, 40 drops to 27 and the
        // rest carries into later frames.
        if (_chargeVfxDistance < _chargeVfxIntervalDistance) return;
        _chargeVfxDistance -= _chargeVfxIntervalDistance;
        DustParticleEmitter.AmountSpawned = 1;
        DustParticleEmitter.Position = Entity.Position + new Vector3(0, 16, 0) - Entity.Direction.DirectionToVector3()*16;

        for (int i = 0; i < DustParticleEmitter.AmountSpawned; i++)
        {
            int particleIndex = DustParticleEmitter.SpawnParticle();
            if (particleIndex < 0)
            {
                break;
            }
            DustParticleEmitter.SetParticleProperties(particleIndex);
        }
    }
    
    
    public override void ReceiveEntityControllerMessage(object roughMessage)
    {
        // Any message that is not a GoatMessage is ignored.
        if (roughMessage is not GoatMessage message) return;
        switch (message.Type)
        {
            case GoatMessageType.ChargeUp:
                _playChargeVfx = true;
                Entity.EmitSoundOneShot("event:/creature/goat/goat_charge");
                break;
            case GoatMessageType.ChargeDown:
                _playChargeVfx = false;
                break;
        }
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
            return;
        if (damageResult.TotalDamageTaken > 1)
        {
            // The hurt sound is for hits above 1 that leave health above zero; health 5 and damage
            // 3 plays it, while damage 1 or a killing hit does not.
            if (Entity.Health - damageResult.TotalDamageTaken > 0)
            {
                Entity.EmitSoundOneShot("event:/creature/goat/goat_hurt");
            }
        }
        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/goat/goat_die");
        // The head machine is passed alongside the body so the death effect covers both sprites.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _bodyAnimationStateMachine, new List<EntitySpacAnimationStateMachine>(1){_headAnimationStateMachine}, null, CreatureDeathHandler.Size.Medium);
        return OnKilledBehaviour.PlayedCustomSound;
    }
    public override void BeforeRender()
    {
        // The head is drawn after the body.
        _bodyAnimationStateMachine.Draw(Entity);
        _headAnimationStateMachine.Draw(Entity);
    }
}
