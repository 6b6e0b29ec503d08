/*
 * Presents a lava construct with two stacked spac animation machines, upper body and legs, both
 * switched by the shared State value. Update scales their playback from State and distance walked,
 * keeps a smoke emitter behind the body, loops an idle sound while the entity renders, and ramps a
 * spin loop's "IsSpinning" parameter through _chargeTimer as the spin casts start and end. Server
 * messages trigger one-shot sounds, the fuse VFX and the jump to stop_spin. Death and removal stop
 * both loops, and removal by death throws debris parts and applies an explosion.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Models.VFX;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Messages;
using Shared.Entity.Components;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Creatures;

public class LavaConstructController : AbstractController
{
    /// <summary>
    /// 32 by 32 frames used for the debris thrown on death.
    /// </summary>
    public static readonly SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/construct1/construct_parts", 32, 32, Vector2.Zero);
    
    /// <summary>
    /// Used only by OnRemove for a death removal. RollFrames names the sheet's first eight frames
    /// as the rolling parts.
    /// </summary>
    private static readonly DeathHelper.DeathPartsArgs DeathPartsArgs = new()
    {
        PartsSpriteSheet = PartsSpriteSheet,
        BaseVelocity = 30f,
        DrawNonRollParticlesVertically = false,
        DrawRollParticlesVertically = true,
        VerticalParticleOffset = new Vector3(0f, 10f, 6f),
        RandomizeFrames = true,
        RollFrames = [0, 1, 2, 3, 4, 5, 6, 7]
    };

    private EntitySpacAnimationStateMachine? _upperAnimationStateMachine;
    private EntitySpacAnimationStateMachine? _lowerAnimationStateMachine;
    /// <summary>
    /// CountBeforeSound on this handler is rewritten every walking frame, depending on whether the
    /// construct is chasing.
    /// </summary>
    private FootstepHandler _footstepHandler;
    private ParticleEmitter _emitter;

    /// <summary>
    /// Takes Entity.Direction at the moment the server sets CastingSpell_Two.
    /// </summary>
    public float LegDirection;
    /// <summary>
    /// Both loops are created lazily in Update, so each is null until first needed and is set back
    /// to null by EntityUnload.
    /// </summary>
    private AudioEvent? _spinLoopAudio;
    private AudioEvent? _idleLoopAudio;

    /// <summary>
    /// Time for "IsSpinning" to rise from 0 to 1 while in CastingSpell_One.
    /// </summary>
    private const float SpinChargeDuration = 1.536f;
    /// <summary>
    /// Time for "IsSpinning" to fall from 1 back to 0 after the spin ends.
    /// </summary>
    private const float SpinRampDownDuration = 2.2f;
    /// <summary>
    /// Holds the spin ramp between 0 and SpinChargeDuration. A value of 0 also marks that no charge
    /// has built up, which Update uses to tell a fresh loop from one ramping down.
    /// </summary>
    private float _chargeTimer;

    public override void WorldLoad()
    {
    }

    public override void EntityUnload()
    {
        // Unloads and then clears each loop so that a later Update builds a new one instead of
        // reusing an unloaded event.
        _spinLoopAudio?.Unload();
        _spinLoopAudio = null;
        _idleLoopAudio?.Unload();
        _idleLoopAudio = null;
    }

    public override void EntityInitialize()
    {
        State = (int)EnemyState.Idle;
        Spac upperSpac = SpacDataBase.GetSpacOrCrash("lava_construct_upper_animations");
        Spac lowerSpac = SpacDataBase.GetSpacOrCrash("lava_construct_lower_animations");

        // Only the upper body has spin states. The spin cast phases CastingSpell_One to _Three map
        // to start_spin, spin and stop_spin.
        _upperAnimationStateMachine = new EntitySpacAnimationStateMachine(upperSpac, [
            new State("dormant"),
            new State("wake_up"),
            new State("idle"),
            new State("attack"),
            new State("walk", true, null, 0.9f),
            new State("start_spin"),
            new State("spin", true, null),
            new State("stop_spin"),

            new State("aoe_start"),
            new State("aoe_windup", true),
            new State("aoe_attack")
        ],
        [
            new Transition("*", "dormant", () => State == (int)EnemyState.Sleeping),
            new Transition("*", "wake_up", () => State == (int)EnemyState.WakingUp),
            new Transition("*", "idle", () => State == (int)EnemyState.Idle),
            new Transition("*", "attack", () => State == (int)EnemyState.Attacking),
            new Transition("*", "walk", () => State == (int)EnemyState.Walking || State == (int)EnemyState.ChasingTarget),
            new Transition("*", "start_spin", () => State == (int)EnemyState.CastingSpell_One),
            new Transition("*", "spin", () => State == (int)EnemyState.CastingSpell_Two),
            new Transition("*", "stop_spin", () => State == (int)EnemyState.CastingSpell_Three),

            new Transition("*", "aoe_start", () => State == (int)EnemyState.CastingSpell_Four),
            new Transition("*", "aoe_windup", () => State == (int)EnemyState.CastingSpell_Five),
            new Transition("*", "aoe_attack", () => State == (int)EnemyState.CastingSpell_Six)
        ]);

        // The legs have no spin states. Charging and stopping show idle legs, while
        // CastingSpell_Two shows walking legs, so the legs move during the spin.
        _lowerAnimationStateMachine = new EntitySpacAnimationStateMachine(lowerSpac, [
            new State("idle"),
            new State("walk", true, null, 0.9f),
            new State("attack"),
            new State("aoe_start"),
            new State("aoe_windup", true),
            new State("aoe_attack")
        ],
        [
            new Transition("*", "idle", () => State == (int)EnemyState.Sleeping || State == (int)EnemyState.WakingUp || State == (int)EnemyState.Idle || State == (int)EnemyState.CastingSpell_One ||
                                              State == (int)EnemyState.CastingSpell_Three),
            new Transition("*", "walk", () => State == (int)EnemyState.Walking || State == (int)EnemyState.ChasingTarget || State == (int)EnemyState.CastingSpell_Two),
            new Transition("*", "attack", () => State == (int)EnemyState.Attacking),
            new Transition("*", "aoe_start", () => State == (int)EnemyState.CastingSpell_Four),
            new Transition("*", "aoe_windup", () => State == (int)EnemyState.CastingSpell_Five),
            new Transition("*", "aoe_attack", () => State == (int)EnemyState.CastingSpell_Six)
        ]);

        _upperAnimationStateMachine.SetState("dormant", false);
        _lowerAnimationStateMachine.SetState("idle", false);

        Entity.UsesSpac = true;
        _upperAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _upperAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _lowerAnimationStateMachine.Args = SpacRenderingArgs.Default;
        _lowerAnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // Only the upper machine gets a depth offset (0.1), which separates the two layers when
        // they are drawn over the same spot.
        _upperAnimationStateMachine.Args.DepthOffset = .1f;

        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("smoke");
        _footstepHandler = new FootstepHandler(50, "event:/creature/lava construct/lava_construct_footstep");
    }

    public override void Update(GameTime gameTime)
    {
        // Both layers face the same eight-way direction, so the body and legs stay aligned.
        _lowerAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _upperAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

        // Animation speed multipliers
        _lowerAnimationStateMachine.TimeScale = State switch
        {
            (int)EnemyState.CastingSpell_Two => 1.5f, // spinning
            (int)EnemyState.CastingSpell_One => 1.3f, // start spin
            (int)EnemyState.CastingSpell_Three => 1.3f, // stop spin
            (int)EnemyState.Walking => 1.3f,
            (int)EnemyState.ChasingTarget => 0.8f, // run animation is faster, so scale down
            _ => 1f
        };
        _upperAnimationStateMachine.TimeScale = State switch
        {
            (int)EnemyState.ChasingTarget => 0.8f, // run animation is faster, so scale down
            (int)EnemyState.Walking => 1.3f,
            _ => 1f
        };

        // Divisor for the distance-walked rate. Walking at a rate of 96 gives a TimeScale of 1,
        // and chasing at a rate of 54 gives 54 / 27 = 2. All three spin phases share 115.
        float walkSpeed = State switch
        {
            (int)EnemyState.CastingSpell_Two => 115f, // spinning
            (int)EnemyState.CastingSpell_One => 115f, // start spin - same speed as spin to prevent sliding re-entry
            (int)EnemyState.CastingSpell_Three => 115f, // stop spin - same speed as spin to prevent sliding re-entry
            (int)EnemyState.Walking => 96f,
            (int)EnemyState.ChasingTarget => 27f, // run animation is faster, so scale it down
            _ => 60f
        };

        // walk
        if (_lowerAnimationStateMachine.CurrentState.StateName == "walk")
        {
            // Sets the per-state scale on the current walk state. The machine-wide TimeScale above
            // is a separate setting.
            _lowerAnimationStateMachine.CurrentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / walkSpeed;
            // Chasing plays footsteps after a count of 20 instead of 50, so steps sound more
            // often. Footsteps play only while the legs show walk, which includes
            // CastingSpell_Two.
            if (State == (int)EnemyState.ChasingTarget)
                _footstepHandler.CountBeforeSound = 20;
            else
                _footstepHandler.CountBeforeSound = 50;
            _footstepHandler.PlayFootstepSound(Entity);
        }

        // walk
        if (_upperAnimationStateMachine.CurrentState.StateName == "walk")
            _upperAnimationStateMachine.CurrentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / walkSpeed;

        _upperAnimationStateMachine.Update(Entity, Entity.Fdt);
        _lowerAnimationStateMachine.Update(Entity, Entity.Fdt);

        // No smoke while the construct is Sleeping.
        if (State != (int)EnemyState.Sleeping)
        {
            // Places the emitter 16 units opposite the facing direction, with 32 as the third
            // component. A facing vector of (1, 0) gives (-16, 0, 32).
            var offset = new Vector3(-VectorExtension.DirectionToVector2(Entity.Direction) * 16f, 32f);
            _emitter.Position = Entity.Position + offset;
            _emitter.Update(Entity.Fdt);
        }
        
        // Manage looping idle audio
        if (Entity.MaskRef.HasFlag(Component.IsRendering))
        {
            // Created on the first frame the entity renders, then reused.
            if (_idleLoopAudio == null)
            {
                _idleLoopAudio = AudioEventFactory.CreateAudioEvent(
                    new AudioEventArgs("event:/creature/lava construct/lava_construct_idle_looping"), false, false, Entity);
            }

            // Restarts the event whenever it has stopped, which keeps the idle sound looping.
            if (_idleLoopAudio.HasStoppedPlaying())
                _idleLoopAudio.Play();
        }
        else if (_idleLoopAudio != null && !_idleLoopAudio.HasStoppedPlaying())
        {
            // Stops the sound when rendering ends, for example after OnOutOfHealth clears
            // IsRendering. The event object is kept for reuse.
            _idleLoopAudio.Stop();
        }

        // Position and Update run every frame while the loop exists, even when it is stopped.
        _idleLoopAudio?.SetPosition(Entity.Position);
        _idleLoopAudio?.Update(Entity.Fdt);

        // Manage looping spin audio and sync with animation state. While idle, a loop that the
        // charge-up started before any charge is kept; one still ramping down after a spin goes on
        // ramping down.
        if (State is (int)EnemyState.CastingSpell_One or (int)EnemyState.CastingSpell_Two ||
            (_spinLoopAudio?.HasStoppedPlaying() == false && State == (int)EnemyState.Idle && _chargeTimer == 0f))
        {
            // Created on the first spin cast frame.
            if (_spinLoopAudio == null)
            {
                _spinLoopAudio = AudioEventFactory.CreateAudioEvent(
                    new AudioEventArgs("event:/creature/lava construct/lava_construct_spin_attack_looping"), false, false, Entity);
            }

            // Starting playback resets _chargeTimer, so each new loop ramps up from 0.
            if (_spinLoopAudio.HasStoppedPlaying())
            {
                _spinLoopAudio.Play();
                _chargeTimer = 0f;
            }
            
            switch (State)
            {
                // After 0.768 of charge, chargeT = 0.768 / 1.536 = 0.5. The clamp holds the value
                // at 1 if charging lasts longer than SpinChargeDuration.
                case (int)EnemyState.CastingSpell_One:
                    // Ramp volume up across the charge animation
                    _chargeTimer += Entity.Fdt;
                    float chargeT = MathHelper.Clamp(_chargeTimer / SpinChargeDuration, 0f, 1f);
                    _spinLoopAudio.SetFmodParameter(new FmodParameter("IsSpinning", chargeT));
                    break;

                case (int)EnemyState.CastingSpell_Two:
                    // Fully ramped once spinning fully begins
                    _chargeTimer = SpinChargeDuration;
                    _spinLoopAudio.SetFmodParameter(new FmodParameter("IsSpinning", 1f));
                    break;
            }
        }
        else if (_spinLoopAudio != null)
        {
            // Cast ended — ramp down then stop
            if (_chargeTimer > 0f)
            {
                // Removes SpinChargeDuration / SpinRampDownDuration (about 0.698) per unit of Fdt,
                // so a full 1.536 takes 2.2 to reach 0. At an Fdt of 1/60 that is about 0.0116 per
                // frame.
                _chargeTimer -= Entity.Fdt * (1f / SpinRampDownDuration * SpinChargeDuration);
                float rampT = MathHelper.Clamp(_chargeTimer / SpinChargeDuration, 0f, 1f);
                _spinLoopAudio.SetFmodParameter(new FmodParameter("IsSpinning", rampT));
            }
            else
            {
                // Clears any negative overshoot from the last ramp step, then silences and stops
                // the loop.
                _chargeTimer = 0f;
                _spinLoopAudio.SetFmodParameter(new FmodParameter("IsSpinning", 0f));
                if (!_spinLoopAudio.HasStoppedPlaying())
                    _spinLoopAudio.Stop();
            }
        }
        _spinLoopAudio?.SetPosition(Entity.Position);
        _spinLoopAudio?.Update(Entity.Fdt);
    }

    /// <summary>
    /// Legs are drawn before the upper body.
    /// </summary>
    public override void BeforeRender()
    {
        _lowerAnimationStateMachine.Draw(Entity);
        _upperAnimationStateMachine.Draw(Entity);
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        if (state == (int)EnemyState.CastingSpell_Two)
        {
            LegDirection = Entity.Direction;
        }
    }

    /// <summary>
    /// Plays the hurt sound only for damage above 1 that leaves Health minus the damage above zero.
    /// With 10 health and 10 damage, no sound plays. Zero or negative damage returns at once.
    /// </summary>
    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
            return;
        
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
            Entity.EmitSoundOneShot("event:/creature/lava construct/lava_construct_hurt");
    }

    /// <summary>
    /// Stops both loops on death and reports the kill sound as handled.
    /// </summary>
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        _spinLoopAudio?.Stop();
        _idleLoopAudio?.Stop();
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case (int)SharedEntityVfx.SpellCharge:
                Entity.EmitSoundOneShot("event:/creature/lava construct/lava_construct_spin_attack_chargeup");
                // Plays only if the spin loop already exists. A null loop is skipped here, and
                // Update creates it once the spin cast state begins.
                _spinLoopAudio?.Play();
                break;
            case (int)SharedEntityVfx.SpellCast:
                Entity.EmitSoundOneShot("event:/creature/lava construct/lava_construct_spin_attack_start");
                break;
            // Warns with a sound and plays the "fuse" sprite animation on the entity.
            case (int)SharedEntityVfx.SpellReady:
                Entity.EmitSoundOneShot("event:/effects/exploding_flash_warning");
                VfxSpritesAnimationModel fuseAnimation = VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("fuse");
                VfxPlayer.PlayAnimation(fuseAnimation, Entity, 0f, 1f, SpriteEffects.None);
                break;
        }
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        switch (animation)
        {
            // Forces stop_spin on the upper body and sets State to CastingSpell_Three. The legs
            // then turn to idle, and the spin audio leaves its keep condition and ramps down in
            // Update.
            case (int) SharedEntityAnimation.SpellAttackFinished:
                _upperAnimationStateMachine!.SetState("stop_spin", false);
                State = (int)EnemyState.CastingSpell_Three;
                break;
        }
    }

    /// <summary>
    /// Loops are stopped on every removal. Debris and the explosion occur only when the removal is
    /// a death.
    /// </summary>
    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        _spinLoopAudio?.Stop();
        _idleLoopAudio?.Stop();
        if (entityRemoveInfo.RemoveType == EntityRemoveType.Death)
        {
            VfxPlayer.HandleCreatureDeath(Entity, null, null, DeathPartsArgs, CreatureDeathHandler.Size.Large);
            ParticleSystem.ApplyExplosion(Entity.Position, 80f, 120f);
        }
    }

    /// <summary>
    /// Plays the death sound, hides the entity, stops the spin loop and zeroes the ramp so no
    /// ramp-down follows. It also sets the stun stat's base value to 1 and makes the entity
    /// immovable.
    /// </summary>
    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        Entity.EmitSoundOneShot("event:/creature/lava construct/lava_construct_die");
        Entity.MaskRef.RemoveFlag(Component.IsRendering);
        _spinLoopAudio?.Stop();
        _chargeTimer = 0f;
        
        Entity.Stats!.Stats["status:stun"].SetBaseValue(1f);
        Entity.Immovable = true;
        
        return false;
    }
}
