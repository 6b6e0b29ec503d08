/*
 * Runs the shared behaviour of the crab family around one sprite animation state machine built
 * from the subclass's GetSpac. EntityInitialize reads sound event names, the particle sheet and
 * both attack time scales from parameters. It then builds the machine, whose clip follows the
 * controller's State value. Update scales the walk clip to movement speed, sprinkles ground
 * particles while walking, plays footsteps and advances the machine. Vfx messages play claw-snap
 * effects and sounds for normal and hidden attacks. Damage and death spray particles from the same
 * sheet, and BeforeRender always draws a single fixed direction.
 */
using ObteRa.Entities.ControllerSets;
using System;
using Calratec.Data;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using ObteRa.Entities.Controllers.Enemies;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.CrabController;

[ControllerParameter("ambush_sound_event", "")]
[ControllerParameter("attack_sound_event", "")]
[ControllerParameter("hurt_sound_event", "")]
[ControllerParameter("death_sound_event", "")]
[ControllerParameter("footstep_sound_event", "")]
[ControllerParameter(typeof(SpriteSheet), "particles_sheet")]
public abstract class CrabController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private SpriteSheet _particlesSheet = null!;
    private string _ambushSoundEvent = "";
    private string _attackSoundEvent = "";
    private string _hurtSoundEvent = "";
    private string _deathSoundEvent = "";
    private string _footStepSoundEvent = "";
    /// <summary>
    /// Both scales come from parameters and are handed to the attack and sneakattack states as they
    /// are built.
    /// </summary>
    private float _normalAttackAnimationTimeScale;
    private float _sneakAttackAnimationTimeScale;
    /// <summary>
    /// Counts seconds spent in the walk clip and resets only after a walk particle is spawned.
    /// </summary>
    private float _particleTimer;
    /// <summary>
    /// Stays null when no footstep event is configured, which is why Update calls it with ?.
    /// </summary>
    private FootstepHandler _footstepHandler;
    private readonly float _footstepTime = 35f;
    private readonly float _footstepVolume = 1f;
    /// <summary>
    /// Each subclass supplies the animation data, and a null result makes EntityInitialize throw
    /// EntityInitializeException.
    /// </summary>
    public abstract Spac GetSpac();
    

    public override void EntityInitialize()
    {
        _ambushSoundEvent = Parameters.GetString("ambush_sound_event", "");
        _attackSoundEvent = Parameters.GetString("attack_sound_event", "");
        _hurtSoundEvent = Parameters.GetString("hurt_sound_event", "");
        _deathSoundEvent = Parameters.GetString("death_sound_event", "");
        _footStepSoundEvent = Parameters.GetString("footstep_sound_event", "");
        _particlesSheet = Parameters.GetSprite("particles_sheet");
        _normalAttackAnimationTimeScale = Parameters.GetFloat("normal_attack_animation_time_scale");
        _sneakAttackAnimationTimeScale = Parameters.GetFloat("sneak_attack_animation_time_scale");
        _particleTimer = 0f;
        
        var spac = GetSpac();
        if (spac == null) throw new EntityInitializeException();

        // Each "*" transition can fire from any clip. State 5 selects sneakattack, 3 selects
        // hidden and 4 selects hidden_eyes.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            [
                new State("idle"),
                new State("walk", true),
                new State("attack", false, null, _normalAttackAnimationTimeScale),
                new State("sneakattack", false, null, _sneakAttackAnimationTimeScale),
                new State("hidden"),
                new State("hidden_eyes")
            ],
            [
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "walk", () => State == 1),
                new Transition("*", "attack", () => State == 2),
                new Transition("*", "sneakattack", () => State == 5),
                new Transition("*", "hidden", () => State == 3),
                new Transition("*", "hidden_eyes", () => State == 4)
            ]);

        // Starting on idle means Update has a CurrentState to read on its first frame.
        _animationStateMachine.SetState("idle", false);
        
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        
        // An empty footstep event name leaves the crab silent while walking, with no handler
        // created.
        if (!string.IsNullOrEmpty(_footStepSoundEvent))
        {
            _footstepHandler = new FootstepHandler(_footstepTime, _footStepSoundEvent);
        }
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            // Both normal attacks share this path, and only dirMult, Angle and Flip depend on
            // which id arrived.
            case (byte)VfxId.CrabNormalAttack:
            case (byte)VfxId.CrabSecondNormalAttack:
            {
                if (!string.IsNullOrEmpty(_attackSoundEvent))
                {
                    Entity.EmitSoundOneShot(_attackSoundEvent);
                }

                var directionAngle = Entity.Direction.DirectionToAngle();
                // The first attack turns the snap half a radian one way from the facing angle, the
                // second the other way, so the two attacks appear on opposite sides of the crab.
                var dirMult = vfx == (uint)VfxId.CrabNormalAttack ? 1f : -1f;
                const float angleOffset = 0.5f;
                var angle = CandideMathHelper.TurnAngle(directionAngle, dirMult * angleOffset);
                // Lowers every snap effect 10 units.
                var yPos = Vector3.Down * 10f;

                // The snap effect sits 24 units out along the turned angle and 10 units down,
                // lying flat on the ground plane; the second is mirrored with Flip and rotated
                // differently so both claws read correctly.
                VfxPlayer.PlaySpacAnimation("vfx_crab_snap", "crab_snap", Entity.Position + angle.AngleToVector3() * 24f + yPos, new SpacRenderingArgs()
                {
                    Scale = 1f,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Angle = vfx == (uint)VfxId.CrabNormalAttack ? angle + MathF.PI - 0.4f : angle + 0.4f,
                    Flip = vfx != (uint)VfxId.CrabNormalAttack
                });
                break;
            }
            // The hidden attack plays two snaps fixed 20 units left and right on the X axis,
            // regardless of facing. The right snap is flipped, so the pair mirror each other. It
            // then adds 10 particles.
            case (byte)VfxId.CrabHiddenAttack:
            {
                if (!string.IsNullOrEmpty(_ambushSoundEvent))
                {
                    Entity.EmitSoundOneShot(_ambushSoundEvent);
                }
                var yPos = Vector3.Down * 10f;

                VfxPlayer.PlaySpacAnimation("vfx_crab_snap", "crab_snap", Entity.Position + Vector3.Right * 20f + yPos, new SpacRenderingArgs()
                {
                    Scale = 1f,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Flip = true
                });
                
                VfxPlayer.PlaySpacAnimation("vfx_crab_snap", "crab_snap", Entity.Position + Vector3.Left * 20f + yPos, new SpacRenderingArgs()
                {
                    Scale = 1f,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = false,
                    Flip = false
                });

                SpawnSneakAttackParticles();
                break;
            }
        }
    }

    public override void Update(GameTime gameTime)
    {
        var currentState = _animationStateMachine.CurrentState;

        // The walk clip's speed follows movement, with 70 units per second as normal rate; for
        // example, 35 units per second plays it at 0.5x.
        if (currentState.StateName == "walk")
        {
            _particleTimer += Entity.Fdt;
            currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 70f;

            // At most one particle per second of walking. If the crab is slower than 10 units per
            // second, the timer keeps growing, so a particle appears on the first fast enough
            // frame.
            if (_particleTimer > 1f)
            {
                if (Entity.Velocity.Length() > 10f)
                {
                    var random = Globals.ParticleRandom;
                    var particleSpawnSpeed = random.NextFloat(1f, 3f) * 5f;

                    // Frame is drawn from 0 to 10 inclusive here.
                    var drawable = new Drawable()
                    {
                        Sprite = _particlesSheet,
                        Frame = random.Next(0, 11),
                        Offset = new Vector3(0f, 0.5f, 6f),
                        Vertical = false,
                        Color = Vector4.One,
                        SortOffset = 0f
                    };

                    // The spawn point is where the crab will be after one more frame of movement,
                    // plus a random jitter.
                    ParticleHelper.SpawnBouncyPushableParticle(
                        Entity.Position + Entity.Velocity * Entity.Fdt + random.NextVector3(),
                        ParticleHelper.GetRandomDirectionVelocity(particleSpawnSpeed), ref drawable, 1f, -1f, 0f);

                    _particleTimer = 0f;
                }
            }
        }

        // Runs in every clip, not only walk, leaving the handler to decide whether a step sounds.
        _footstepHandler?.PlayFootstepSound(Entity, _footstepVolume);

        // Advanced after TimeScale is set, so the new walk speed applies this frame.
        _animationStateMachine.Update(Entity, Entity.Fdt);
        
        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Zero or negative damage returns before base.OnDamaged, so such hits skip the base
        // handling too.
        if (damageResult.TotalDamageTaken <= 0f) return;
        
        var random = Globals.ParticleRandom;
        var dir = damageResult.HitInfo.KnockbackDirection;

        for (var i = 0; i < 3; i++)
        {
            var drawable = new Drawable()
            {
                Sprite = _particlesSheet,
                Frame = random.Next(0, 10),
                Offset = new Vector3(0f, 0.5f, 6f),
                Vertical = false,
                Color = Vector4.One,
                SortOffset = 0f
            };

            // Three particles fly along the knockback direction at 40 horizontal speed, with an
            // upward Z between 80 and 120, plus a random push scaled by 40. They start 20.5 units
            // out along that direction.
            var spawnVelocity = dir * 40f;
            spawnVelocity.Z = random.NextFloat(80f, 120f);

            ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + dir * 20.5f,
                spawnVelocity + random.NextVector3() * 40f, ref drawable, 1f);
        }

        // The hurt sound needs more than 1 damage and a hit that leaves health above zero. With
        // health 5, a 5-damage hit gives 0, so no hurt sound plays and OnKilled's sounds take
        // over.
        if (damageResult.TotalDamageTaken > 1f && ((Entity.Health - damageResult.TotalDamageTaken) > 0f) && !string.IsNullOrEmpty(_hurtSoundEvent))
        {
            Entity.EmitSoundOneShot(_hurtSoundEvent);
        }
        
        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // The gore sound always plays, while the configured death sound plays only when set.
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
        SpawnDeathParticles();
        
        if (!string.IsNullOrEmpty(_deathSoundEvent))
        {
            Entity.EmitSoundOneShot(_deathSoundEvent);
        }

        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Medium);
        
        // Reports PlayedCustomSound since the crab's own sounds were emitted above.
        return OnKilledBehaviour.PlayedCustomSound;
    }

    /// <summary>
    /// Bursts 25 particles at speeds between 50 and 65 from just ahead of the crab's position.
    /// </summary>
    public void SpawnDeathParticles()
    {
        var random = Globals.ParticleRandom;
        
        for (var i = 0; i < 25; i++)
        {
            var particleSpawnSpeed = random.NextFloat(10f, 13f) * 5f;

            var drawable = new Drawable()
            {
                Sprite = _particlesSheet,
                Frame = random.Next(0, 10),
                Offset = new Vector3(0f, 0.5f, 6f),
                Vertical = false,
                Color = Vector4.One,
                SortOffset = 0f
            };

            ParticleHelper.SpawnBouncyPushableParticle(
                Entity.Position + Entity.Velocity * Entity.Fdt + random.NextVector3(),
                ParticleHelper.GetRandomDirectionVelocity(particleSpawnSpeed), ref drawable);
        }
    }
    
    /// <summary>
    /// Same burst as the death particles but with 10 particles, used by the hidden attack.
    /// </summary>
    public void SpawnSneakAttackParticles()
    {
        var random = Globals.ParticleRandom;
        
        for (var i = 0; i < 10; i++)
        {
            var particleSpawnSpeed = random.NextFloat(10f, 13f) * 5f;

            var drawable = new Drawable()
            {
                Sprite = _particlesSheet,
                Frame = random.Next(0, 10),
                Offset = new Vector3(0f, 0.5f, 6f),
                Vertical = false,
                Color = Vector4.One,
                SortOffset = 0f
            };

            ParticleHelper.SpawnBouncyPushableParticle(
                Entity.Position + Entity.Velocity * Entity.Fdt + random.NextVector3(),
                ParticleHelper.GetRandomDirectionVelocity(particleSpawnSpeed), ref drawable);
        }
    }

    public override void BeforeRender()
    {
        // Pinning the direction to 1 each frame means the entity's facing never selects the sprite
        // direction.
        _animationStateMachine.CurrentDirection = 1;
        _animationStateMachine.Draw(Entity);
    }

    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // The attack message switches to the ordinary attack clip; "sneakattack" is reached only
        // through the State == 5 transition.
        if (animation == (byte)CrabAnimationState.AttackEnter)
        {
            _animationStateMachine.SetState("attack", false);
        }
        base.ReceiveEntityAnimationMessage(animation);
    }
}
