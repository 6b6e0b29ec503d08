/*
 * Drives the client-side visuals and sound of a skeleton warrior. It builds a sprite animation
 * state machine from one of two animation sets, chosen by the is_ashen parameter, and keeps it in
 * step with the integer State that server messages set. Each Update scales walk playback by
 * distance moved, plays footsteps, turns the animation to face the entity's direction and advances
 * the windup particle effect. A VFX message starts a timed shadow-cloud emission, and death plays
 * a sound and scatters sprite parts from the matching sheet. EntityInitialize must run before
 * Update, BeforeRender or any message handler, since they use the objects it creates.
 */
using BM;
using Calratec.Combat;
using static Calratec.Combat.DeathHelper;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using EnemyUtil = BehaviorMachine.EnemyUtil;

public class SkeletonWarriorController : AbstractController
{
    /// <summary>
    /// Loaded once for the type and shared by every instance; EntityInitialize picks between the
    /// two sheets using is_ashen.
    /// </summary>
    private static readonly SpriteSheet NormalPartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/skeleton/skeleton_parts", 32, 32);
    private static readonly SpriteSheet AshenPartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/skeleton/skeleton_parts_ash", 32, 32);
    
    private EntitySpacAnimationStateMachine _animationStateMachine;
    private TileBasedFootstepHandler _footstepHandler;
    private ParticleEmitter _secondaryAttackWindupParticleEmitter;
    private DeathHelper.DeathPartsArgs DeathPartsArgs;

    private bool _emitWindupParticle;
    private float _emitWindupParticleDuration;
    private float _emitWindupParticleDurationTimer;

    public override void EntityInitialize()
    {
        var ashen = Parameters.GetBool("is_ashen");
        var spac = SpacDataBase.GetSpacOrCrash(ashen ? "skeleton_ash_animations" : "skeleton_animations");
        // The "*" transitions fire only for State 0, 1 and 2. The windup and swing states (State 4
        // and 5) have no transition and are entered only through direct SetState calls in
        // ReceiveEntityAnimationMessage.
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            new[]
            {
                new State("idle", true),
                new State("walk", true),
                new State("attack", false, timeScale: 1.1f),
                new State("attack_windup", false, timeScale: 1.1f),
                new State("attack_swing", false, timeScale: 1.1f),
            },
            new[]
            {
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "attack", () => State == 2),
            }
        );
        _animationStateMachine.SetState("idle");
        
        Entity.UsesSpac = true;

        _animationStateMachine.Args = Calratec.Graphics.VFX.SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        _footstepHandler = new TileBasedFootstepHandler(24f);

        // The emission window is the parameter minus 0.1, so a windup value of 0.6 emits for 0.5
        // in Entity.Fdt units.
        var durationOffset = 0.1f;
        _emitWindupParticleDuration = Parameters.GetFloat("secondary_attack_windup_duration") - durationOffset;
        _secondaryAttackWindupParticleEmitter = ParticleEmitterDataBase
                .GetNewParticleEmitter("shadow_cloud");
        
        DeathPartsArgs = new DeathHelper.DeathPartsArgs()
        {
            PartsSpriteSheet = ashen ? AshenPartsSpriteSheet : NormalPartsSpriteSheet,
            BaseVelocity = 30f,
            DrawNonRollParticlesVertically = false,
            DrawRollParticlesVertically = true,
            VerticalParticleOffset = new Vector3(0f, 7f, 6f),
            MaxFrames = 7,
            RandomizeFrames = false,
            RollFrame = null
        };
    }

    public override void Update(GameTime gameTime)
    {
        ISpacAnimationState animationState = _animationStateMachine.CurrentState;

        if (State == 1) // walking state
        {
            // Distance walked this frame divided by frame time gives movement speed, and dividing
            // by 63.299995 turns that into a playback scale. Moving at 31.65 per unit time plays
            // the walk at half speed.
            animationState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 63.299995f;
            _footstepHandler.PlayFootstepSound(Entity);
        }
        
        // The facing is set before Update so this frame's advance and the later Draw both use the
        // current direction.
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);

        UpdateWindupParticle();
    }

    private void UpdateWindupParticle()
    {
        if (!_emitWindupParticle)
            return;
        
        // The timer counts only while emitting. Once it reaches the duration, the flag and timer
        // reset, so the next VFX message starts a full-length emission. A duration of zero or less
        // ends on the first update without emitting.
        _emitWindupParticleDurationTimer += Entity.Fdt;
        if (_emitWindupParticleDurationTimer < _emitWindupParticleDuration)
        {
            // If no offset is found, the emitter keeps its previous position.
            if (EnemyUtil.TryGetDirectionalOffset(Entity, "skeleton_warrior_windup", out var offset)) 
                _secondaryAttackWindupParticleEmitter.Position = Entity.Position + offset;

            _secondaryAttackWindupParticleEmitter.Update(Entity.Fdt);
        }
        else
        {
            _emitWindupParticle = false;
            _emitWindupParticleDurationTimer = 0f;
        }
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/skeletons/skeleton_die");
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, DeathPartsArgs);
        // Reports that a custom sound was played, since the death sound is emitted above.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void OnServerSetState(int state)
    {
        // Only state 1 is mirrored here; the other states arrive through animation messages.
        if (state == 1)
        {
            _animationStateMachine.SetState("walk");
            State = 1;
        }
        base.OnServerSetState(state);
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Each case sets the animation directly and mirrors it into State, so the "*" transitions
        // keep matching the same state. Unlisted bytes change nothing here but still reach the
        // base.
        switch (animation)
        {
            case 4:
                _animationStateMachine.SetState("attack_windup");
                State = 4;
                break;
            case 5:
                _animationStateMachine.SetState("attack_swing");
                State = 5;
                break;
            case 0:
                _animationStateMachine.SetState("idle");
                State = 0;
                break;
            case 2:
                _animationStateMachine.SetState("attack");
                State = 2;
                break;
        }
        base.ReceiveEntityAnimationMessage(animation);
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        // Setting the flag again while an emission is running does not reset the timer, so the
        // current window is not extended.
        if (vfx == 0)
        {
            _emitWindupParticle = true;
        }

        base.ReceiveEntityVfxMessage(vfx);
    }
}
