/*
 * Animates a flying phoenix that ignores entity collision and carries a fire particle emitter at
 * its position. The animation machine has transitions only for State 1 (looping fly) and State 3
 * (looping attack). Update advances both the animation and the emitter by the entity's frame
 * delta. Animation message 3 forces the attack animation. VFX message 0 plays a stun effect
 * lasting the stunned_duration parameter, together with a stun sound. On death the stun status is
 * set to 1 before the death effect runs.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using AnimationState = DorleZa.Shared.SpacSystem.State;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

using BM = global::BehaviorMachine;

public class PhoenixController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private ParticleEmitter _emitter = null!;
    /// <summary>
    /// From stunned_duration, defaulting to 0. It is the lifetime passed to the looping stun
    /// animation.
    /// </summary>
    private float _stunDuration;

    public override void EntityInitialize()
    {
        Entity.NoEntityCollision = true;
        State = 0;

        var spac = SpacDataBase.GetSpacOrNull("new_phoenix_animations");

        if (spac == null) throw new EntityInitializeException();

        // No transition tests State 0, the value set above, so fly is chosen by the explicit
        // SetState below rather than by a transition.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new AnimationState("fly", loop: true),
            new AnimationState("attack", loop: true),
        ], [
            new Transition("*", "fly", () => State == 1),
            new Transition("*", "attack", () => State == 3),
        ]);

        _animationStateMachine.SetState("fly");

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("phoenix_fire");

        // Read once at initialization, so later parameter changes do not affect the stun length.
        _stunDuration = Parameters.GetFloat("stunned_duration", 0f);
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        // Moved before its update so particles emitted this frame start at the entity's current
        // position.
        _emitter.Position = Entity.Position;
        _emitter.Update(Entity.Fdt);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0) return;

        if (damageResult.TotalDamageTaken > 1f && (Entity.Health - damageResult.TotalDamageTaken) > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/birds/bird_hurt");
        }

        base.OnDamaged(damageResult);
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Only message 3 is handled, and base.ReceiveEntityAnimationMessage is not called for any
        // message.
        if (animation == 3) _animationStateMachine.SetState("attack");
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        if (vfx == 0)
        {
            var vfxAnimation = VfxSpacAnimationDataBase.GetAnimation("vfx:stun");
            var args = vfxAnimation.SpacRenderingArgs;
            // The stun visual plays only when the boar_stun_vfx directional offset is found. Its
            // key includes the entity id, so each phoenix has its own loop. The stun sound plays
            // either way.
            if (BM.EnemyUtil.TryGetDirectionalOffset(Entity, "boar_stun_vfx", out var offset))
            {
                args.Offset = offset;
                VfxPlayer.PlayLoopingSpacAnimation(vfxAnimation, Entity, args, $"stun{Entity.Eid}", _stunDuration);
            }

            SoundPlayer.Play3DEventOneShot("event:/effects/stun", Entity.Position);
        }

        // Every VFX message, including 0, is still passed to the base handler.
        base.ReceiveEntityVfxMessage(vfx);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Set before HandleCreatureDeath runs, so the stun stat already has base value 1 during
        // the death effect.
        Entity.Stats.Stats["status:stun"].SetBaseValue(1);
        Entity.EmitSoundOneShot("event:/creature/birds/bird_die");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
