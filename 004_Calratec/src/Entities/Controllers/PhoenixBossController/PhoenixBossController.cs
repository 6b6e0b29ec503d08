/*
 * Client-side controller that draws and voices a phoenix boss whose behaviour follows integer
 * states sent by the server. OnServerSetState stores each state in State and fires one-off effects
 * such as sounds, particle bursts, head animation switches, damageability flags and a switch to
 * second-phase sprites. Each frame, Update advances timers, keeps the continuous emitters aimed at
 * the beak and steps two animation state machines whose transition predicates read State. In state
 * 21, Update instead runs a timed explosion sequence. BeforeRender draws the machines, and
 * EntityInitialize must run first because it builds the machines and emitters the rest relies on.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.SpacSystem;
using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.MinervasOwl.Messages;
using ObteRa.Entities.ControllerSets.PhoenixBoss;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using System;
using Calratec;
using Calratec.Database;
using Calratec.Entities;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.GameModels.Systems.Weather;
using Calratec.Sound.AudioEvent;
using Calratec.Sound;
using Calratec.Combat;
using Shared.Entity.Components;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Entities.Controllers.PhoenixBossController;

/// <summary>
/// Pairs a body animation machine with a head machine drawn at a side-dependent offset, so both
/// must be kept in step by SetSpacFlip and OnServerSetState.
/// </summary>
public class PhoenixBossController : AbstractController
{
    /// <summary>
    /// Sprite sheet sliced into 16 by 16 frames.
    /// </summary>
    public static readonly SpriteSheet PartSpriteSheet = Content.SpriteSheet("media/sprites/boss/phoenix/phoenix_poi_statue_parts", 16, 16);

    /// <summary>
    /// Sheet of 64 by 64 crack frames; DoPeckEffect picks one of its first ten frames at random for
    /// each peck mark.
    /// </summary>
    private static readonly SpriteSheet SmashCracksSheet = Content.SpriteSheet("media/particles/vfx/smash_cracks_boss", 64, 64);


    /// <summary>
    /// False only when Direction is above 1 and at most 3; every other value counts as facing
    /// right. HeadOffset, BeakOffset and SetSpacFlip all choose their side from this.
    /// </summary>
    public bool FacingRight => !(Entity.Direction is > 1 and <= 3);
    /// <summary>
    /// Countdown between wing flap sounds in states 4 and 5; it starts at 0.7 so the first flap
    /// sounds 0.7 after entering those states.
    /// </summary>
    private float _wingFlapTimer = 0.7f;
    /// <summary>
    /// Base body offset; SetSpacFlip mirrors its X when facing right.
    /// </summary>
    public Vector3 PhoenixOffset;
    /// <summary>
    /// Picks the left or right head offset constant from ServerPhoenixBossController so client
    /// visuals line up with the same numbers.
    /// </summary>
    public Vector3 HeadOffset 
    {
        get
        {
            if(!FacingRight) 
                return ServerPhoenixBossController.LeftHeadOffset;

            return ServerPhoenixBossController.RightHeadOffset;
        }
    }
    /// <summary>
    /// Added on top of HeadOffset to place the gas and flame emitters at the beak, so both offsets
    /// must describe the same side.
    /// </summary>
    public Vector3 BeakOffset
    {
        get
        {
            if (!FacingRight)
                return ServerPhoenixBossController.LeftBeakOffset;

            return ServerPhoenixBossController.RightBeakOffset;
        }
    }
    /// <summary>
    /// Both machines are replaced wholesale by SetupSpacs, so code must not keep references to an
    /// old instance across a state 13 phase switch.
    /// </summary>
    private EntitySpacAnimationStateMachine _phoenixAnimationStateMachine = null;
    private EntitySpacAnimationStateMachine _headAnimationStateMachine = null;

    /// <summary>
    /// Time since the last hurt feather burst; OnDamaged resets it and only emits again after 0.2.
    /// It only grows in Update's normal branch, so it stays frozen during states 12 and 21.
    /// </summary>
    private double _emitterTimer = 0;
    /// <summary>
    /// The emitters below are fetched by name in EntityInitialize and null-checked before most
    /// uses, so a missing database entry silences that effect instead of throwing.
    /// </summary>
    public ParticleEmitter FeatherParticleEmitter;
    public ParticleEmitter DustParticleEmitter; 
    public ParticleEmitter GasParticleEmitter;
    public ParticleEmitter FlameParticleEmitter;
    public ParticleEmitter EscapeFlameParticleEmitter;
    public ParticleEmitter PowerUpParticleEmitter;
    /// <summary>
    /// Looping breath sound created lazily on the first state 8 and then reused; states 10, 12 and
    /// 21 stop it.
    /// </summary>
    private AudioEvent _gasBreathAudioEvent = null;

    /// <summary>
    /// Counts down by Entity.Fdt in Update; state 9 only restarts the fire animation and sound once
    /// it reaches zero, then sets it to 6.
    /// </summary>
    private float _fireBreathSoundCooldown = 0;

    /// <summary>
    /// SetupBodyParts must come before SetupSpacs because SetupSpacs copies PhoenixOffset into the
    /// body machine's render offset.
    /// </summary>
    public override void EntityInitialize()
    {
        SetupBodyParts();
        SetupSpacs(false);

        FeatherParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("big_feather_emitter_phoenix");
        DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("construction_poof_small");
        GasParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("flamethrower_3");
        FlameParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("flamethrower_5");
        EscapeFlameParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("phoenix_escape_flame");

        PowerUpParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("fire_burst");

    }
    public override void EntityUnload()
    {
    }
    public override void WorldLoad()
    {
    }
    /// <summary>
    /// With X at 0, the mirrored offset SetSpacFlip uses when facing right equals this one, so only
    /// Y (51) shifts the body sprite.
    /// </summary>
    private void SetupBodyParts()
    {
        PhoenixOffset = new(0, 51, 0);
    }
    private Vector3 _peckPosition;

    /// <summary>
    /// Builds the head and body machines from either the first-phase or the second-phase animation
    /// resources. Both branches use the same state names and transitions, except that phase two
    /// makes fly_charge looping. A missing resource throws EntityInitializeException. Each
    /// transition predicate reads the controller's State, so the machines follow server states
    /// without being told directly. "*" sources fire from whichever state is current.
    /// </summary>
    private void SetupSpacs(bool phaseTwo = false)
    {
        if (!phaseTwo)
        {
            var headSpac = SpacDataBase.GetSpacOrNull("boss/phoenix/phoenix_head_animations") ?? throw new EntityInitializeException();

            _headAnimationStateMachine = new(headSpac, new State[]
            {
            new("idle", true),
            new("peck_charge"),
            new("peck"),
            new("fire_charge"),
            new("fire"),
            new("escape"),
            }, new Transition[]
            {
            new("*", "idle", () => State is 0 or 6 or 10 ? true : false),
            new("*", "peck_charge", () => State is 1 or 15),
            new("peck_charge", "peck", () => State is 2),
            new("*", "fire_charge", () => State is 7 or 14),
            new("*", "fire", () => State is 8 or 9 or 12),
            new("*", "escape", () => State is 19),
            });
            // Start idle and give the head its side offset and a 0.2 depth offset so it sorts
            // apart from the body; SetSpacFlip later overwrites Offset every frame outside the
            // locked states.
            _headAnimationStateMachine.SetState("idle", false);
            _headAnimationStateMachine.Args = SpacRenderingArgs.Default;
            _headAnimationStateMachine.Args.Offset = HeadOffset;
            _headAnimationStateMachine.Args.DrawOffScreen = true;
            _headAnimationStateMachine.Args.DepthOffset = 0.2f;
            var spac = SpacDataBase.GetSpacOrNull("boss/phoenix/phoenix_animations") ?? throw new EntityInitializeException();

            _phoenixAnimationStateMachine = new(spac, new State[]
            {
            new("idle", true),
            new("egg_crack", true),
            new("egg", true),
            new("walk", true),
            new("fly", true, 0),
            new("flap_charge"),
            new("flap"),
            new("fly_charge"),
            new("charge_fire"),
            new("fly_end", true, 0),
            new("death", true),
            new("escape", true),

            }, new Transition[]
            {
            new("*", "idle", () => State is 0 ? true : false),
            new("*", "egg", () => State is 11 ? true : false),
            new("egg", "egg_crack", () => State is 12 ? true : false),
            new("egg_crack", "idle", () => State is 13 or 18 ? true :false),
            new("idle", "fly_charge", () => State is 4),
            new("*", "fly", () => State is 5),
            new("fly", "fly_end", () => State is 20),
            new("fly_end", "walk", () => State is 17),
            new("fly", "idle", () => State is 6),
            new("*", "charge_fire", () => State is 14),
            new("charge_fire", "flap_charge", () => State is 15),
            new("idle", "flap_charge", () => State is 7),
            new("flap_charge", "flap", () => State is 8 or 9),
            new("flap", "idle", () => State is 0) ,
            new("idle", "walk", () => State is 17),
            new("walk", "idle", () => State is 0),
            new("*", "escape", () => State is 19) ,
            new("escape", "idle", () => State is 13) ,

            });
            // The body starts idle too; DrawOffScreen is set on both machines so the large sprite
            // still draws when the entity's position is off screen.
            _phoenixAnimationStateMachine.SetState("idle", false);
            _phoenixAnimationStateMachine.Args = SpacRenderingArgs.Default;
            _phoenixAnimationStateMachine.Args.Offset = PhoenixOffset;
            _phoenixAnimationStateMachine.Args.DrawOffScreen = true;
        }
        else
        {
            var headSpac = SpacDataBase.GetSpacOrNull("boss/phoenix/phoenix_head_phase2_animations") ?? throw new EntityInitializeException();

            // Same head state list and transitions as phase one, only the resource differs, so a
            // state change made in one branch should be mirrored in the other.
            _headAnimationStateMachine = new(headSpac, new State[]
            {
            new("idle", true),
            new("peck_charge"),
            new("peck"),
            new("fire_charge"),
            new("fire"),
            new("escape"),
            }, new Transition[]
            {
            new("*", "idle", () => State is 0 or 6 or 10 ? true : false),
            new("*", "peck_charge", () => State is 1 or 15),
            new("peck_charge", "peck", () => State is 2),
            new("*", "fire_charge", () => State is 7 or 14),
            new("*", "fire", () => State is 8 or 9 or 12),
            new("*", "escape", () => State is 19),
            });
            _headAnimationStateMachine.SetState("idle", false);
            _headAnimationStateMachine.Args = SpacRenderingArgs.Default;
            _headAnimationStateMachine.Args.Offset = HeadOffset;
            _headAnimationStateMachine.Args.DrawOffScreen = true;
            _headAnimationStateMachine.Args.DepthOffset = 0.2f;
            var spac = SpacDataBase.GetSpacOrNull("boss/phoenix/phoenix_phase2_animations") ?? throw new EntityInitializeException();

            // Same body states as phase one except that fly_charge is declared looping here.
            _phoenixAnimationStateMachine = new(spac, new State[]
            {
            new("idle", true),
            new("egg_crack", true),
            new("egg", true),
            new("walk", true),
            new("fly", true, 0),
            new("flap_charge"),
            new("flap"),
            new("fly_charge", true),
            new("charge_fire"),
            new("fly_end", true, 0),
            new("death", true),
            new("escape", true),

            }, new Transition[]
            {
            new("*", "idle", () => State is 0),
            new("*", "egg", () => State is 11),
            new("egg", "egg_crack", () => State is 12),
            new("egg_crack", "idle", () => State is 13 or 18),
            new("idle", "fly_charge", () => State is 4),
            new("*", "fly", () => State is 5),
            new("fly", "fly_end", () => State is 20),
            new("fly_end", "walk", () => State is 17),
            new("fly", "idle", () => State is 6),
            new("*", "charge_fire", () => State is 14),
            new("charge_fire", "flap_charge", () => State is 15),
            new("idle", "flap_charge", () => State is 7),
            new("flap_charge", "flap", () => State is 8 or 9),
            new("flap", "idle", () => State is 0) ,
            new("idle", "walk", () => State is 17),
            new("walk", "idle", () => State is 0),
            new("*", "escape", () => State is 19) ,
            new("escape", "idle", () => State is 13) ,

            });
            _phoenixAnimationStateMachine.SetState("idle", false);
            _phoenixAnimationStateMachine.Args = SpacRenderingArgs.Default;
            _phoenixAnimationStateMachine.Args.Offset = PhoenixOffset;
            _phoenixAnimationStateMachine.Args.DrawOffScreen = true;
        }

        // Marks the entity as rendered through these animation machines.
        Entity.UsesSpac = true;
    }
    /// <summary>
    /// Called for each state pushed by the server. It records the value before the switch so that
    /// SetSpacFlip and the animation predicates see the new state. Values without a case only
    /// change State.
    /// </summary>
    public override void OnServerSetState(int state)
    {
        State = state;
        switch (state)
        {
            case 18:
                // Shake falls off linearly with player distance: at 64 units it adds 0.5 × (1 −
                // 64/128) = 0.25, and at 128 or more it adds nothing.
                var distance = Vector3.Distance(Globals.Game.Player.Position, Entity.Position);

                Globals.Game.Camera.AddTrauma((0.5f) * Math.Clamp(1f - distance / 128f, 0, 1f));
                // A second, full-strength shake is added when the boss is inside the camera's
                // view, so on-screen landings stack both amounts.
                if (Globals.Game.Camera.HitBox.Contains(Entity.Position.ToScreenSpace()))
                {
                    Globals.Game.Camera.AddTrauma(1f);
                }
                break;
            case 1:
                _headAnimationStateMachine.SetState("peck_charge", false);
                break;
            case 2:
                _headAnimationStateMachine.SetState("peck", false);
                break;
            case 7:
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_breath_attack_start");
                break;
            case 8:
                _headAnimationStateMachine.SetState("fire", false);
                // The gust effect is placed 32 units back along angle direction − 1 and drawn flat
                // at that same angle.
                var direction = Entity.Direction.DirectionToAngle();
                VfxPlayer.PlaySpacAnimation("minerva/minerva_vfx", "gust", Entity.Position - (direction - 1).AngleToVector3() * 32, new SpacRenderingArgs
                {
                    Scale = 1f,
                    Is3D = false,
                    Horizontal3DPlane = true,
                    TintColor = Vector4.One,
                    AllowAngleOverride = true,
                    Angle = direction - 1
                });
                if (GasParticleEmitter != null)
                {
                    // One burst of up to 50 gas particles at the beak; afterwards Update keeps
                    // moving and updating this emitter while State stays 8.
                    GasParticleEmitter.AmountSpawned = 50;
                    GasParticleEmitter.VelocitySpan.Direction = Entity.Direction.DirectionToVector3();
                    GasParticleEmitter.VelocitySpan.MaxVelocity = 280;
                    GasParticleEmitter.VelocitySpan.MinVelocity = 180;
                    GasParticleEmitter.Position = Entity.Position + HeadOffset + BeakOffset;

                    for (int i = 0; i < GasParticleEmitter.AmountSpawned; i++)
                    {
                        // SpawnParticle returns a negative index when no particle could be
                        // created, and the loop stops there instead of writing properties to an
                        // invalid slot.
                        int entity = GasParticleEmitter.SpawnParticle();

                        if (entity < 0)
                            break;

                        GasParticleEmitter.SetParticleProperties(entity);
                    }
                }
                // Create the looping sound only once; repeated state 8 messages replay the same
                // event instead of stacking new ones.
                if (_gasBreathAudioEvent == null)
                {
                    _gasBreathAudioEvent=AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/Phoenix/boss_phoenix_breath_attack_looping", false, 1f, 1f),
                    false, false, Entity);
                }
                _gasBreathAudioEvent?.Play();
                break;
            case 9:
                // The cooldown keeps repeated state 9 messages from restarting the fire animation
                // and start sound within 6 of each other.
                if(_fireBreathSoundCooldown <= 0)
                {
                    _headAnimationStateMachine.SetState("fire", false);
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix__firebeath_start");
                    _fireBreathSoundCooldown = 6;
                }
                break;
            case 14:
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_meteor_attack");
                break;
            case 19:
                // No longer damageable until a later state 13 restores the flag.
                Entity.MaskRef.RemoveFlag(Component.Damageable);

                if (FlameParticleEmitter != null)
                {
                    FlameParticleEmitter.AmountSpawned = 50;
                    // Escape flames shoot opposite the facing direction from the head; Update then
                    // keeps the emitter at the entity's position while State is 19.
                    FlameParticleEmitter.VelocitySpan.Direction = Entity.Direction.DirectionToVector3() * -1;
                    FlameParticleEmitter.VelocitySpan.MaxVelocity = 280;
                    FlameParticleEmitter.VelocitySpan.MinVelocity = 180;
                    FlameParticleEmitter.Position = Entity.Position + HeadOffset;

                    for (int i = 0; i < FlameParticleEmitter.AmountSpawned; i++)
                    {
                        int entity = FlameParticleEmitter.SpawnParticle();

                        if (entity < 0)
                            break;

                        FlameParticleEmitter.SetParticleProperties(entity);
                    }
                }
                break;
            case 11:
                Entity.MaskRef.RemoveFlag(Component.Damageable);
                // The heal sound only plays at or below half health, the same threshold state 13
                // uses for the phase-two switch.
                if(Entity.Health <= Entity.MaxHealth / 2f)
                {
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_heal");
                }
                break;
            case 12:
                _gasBreathAudioEvent?.Stop(true);
                // Both timers start at 1, but the death timer only runs in state 21, so here they
                // only matter if the boss later enters that state.
                _deathTimer = 1;
                _explosionTimer = 1f;
                _headAnimationStateMachine.SetState("fire", false);
                // Update skips the animation machines in state 12, so these set states hold on
                // their current frame until another state arrives.
                _phoenixAnimationStateMachine.SetState("death", false);
                SetSpacFlip();
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_die");
                break;
            case 13:
                // Restores damage taken after states 11 and 19 removed it. At or below half health
                // it also rebuilds both machines with phase-two art, which resets them to idle;
                // this repeats on every such state 13.
                Entity.MaskRef.SetFlag(Component.Damageable);
                if (Entity.Health <= Entity.MaxHealth / 2f)
                {
                    SetupSpacs(true);
                    SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_rebirth_scream");
                }

				VfxPlayer.PlaySpacAnimation("boss/phoenix/phoenix_vfx", "slam", Entity.Position, new SpacRenderingArgs
				{
					Scale = 1f,
					Is3D = false,
					Horizontal3DPlane = true,
					TintColor = Vector4.One,
					AllowAngleOverride = false
				});

				break;
            case 21:
                // Starts the death sequence that Update times with _deathTimer, beginning at 1.
                // Removing Collidable and stopping the breath loop keep the dying boss from
                // blocking or sounding.
                Entity.MaskRef.RemoveFlag(Component.Collidable);
                _gasBreathAudioEvent?.Stop(true);
                _deathTimer = 1;
                _explosionTimer = 1;
                _headAnimationStateMachine.SetState("idle", false);
                _phoenixAnimationStateMachine.SetState("death", false);
                SetSpacFlip();
                SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_die");
                break;
            case 10:
                _gasBreathAudioEvent?.Stop(true);
                break;
        }
    }
    /// <summary>
    /// Work that runs in every state comes first: the cooldown, emitters tied to a state, and
    /// weather. State 21 then runs only the death sequence and returns early. State 12 only emits
    /// power-up particles, and all other states update animations and sounds.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if(_fireBreathSoundCooldown > 0)
        {
            _fireBreathSoundCooldown -= Entity.Fdt;
        }
        // Gas and flame emitters are re-aimed each frame so the stream follows the beak as the
        // boss turns.
        if (GasParticleEmitter != null && State == 8)
        {
            GasParticleEmitter.Position = Entity.Position + HeadOffset + BeakOffset;
            GasParticleEmitter.VelocitySpan.Direction = Entity.Direction.DirectionToVector3();
            GasParticleEmitter.Update(Entity.Fdt);
        }
        if (FlameParticleEmitter != null && State == 9)
        {
            FlameParticleEmitter.Position = Entity.Position + HeadOffset + BeakOffset;
            FlameParticleEmitter.VelocitySpan.Direction = Entity.Direction.DirectionToVector3();
            FlameParticleEmitter.RotationSpan = new()
            {
                RadsMaxAngle = Entity.Direction.DirectionToAngle(),
                RadsMinAngle = Entity.Direction.DirectionToAngle(),
            };
            FlameParticleEmitter.Update(Entity.Fdt);
        }
        if (FlameParticleEmitter != null && State == 19)
        {
            FlameParticleEmitter.Position = Entity.Position;
            FlameParticleEmitter.Update(Entity.Fdt);
        }
        // While State is 10 and both emitters exist, both are unloaded on every frame.
        if(FlameParticleEmitter != null && GasParticleEmitter !=null && State == 10)
        {
            FlameParticleEmitter.Unload();
            GasParticleEmitter.Unload();
        }
        if (PowerUpParticleEmitter != null && State == 12)
        {
            PowerUpParticleEmitter.Update(Entity.Fdt);
        }
        // Moves the weather tied to this entity's id to its 2D position every frame, whatever the
        // state.
        WeatherController.MoveWeather(Entity.Id, Entity.Position2);
        if (State == 21)
        {
            // Death phases by _deathTimer, which started at 1. Below 3.5 there are repeated small
            // blasts. From 3.5 to 4.5 the timer is held at 1, and from 4.5 to 5 one larger blast
            // comes at the head. From 5 to 5.3 it is held again. From 5.3 to 5.5 eight blasts fire
            // once and the boss is hidden. BeforeRender stops drawing the head at 4.5 and the body
            // at 5.3.
            _deathTimer += Entity.Fdt;

            _explosionTimer += Entity.Fdt;

            if(_deathTimer < 3.5f)
            {
				// The gap between blasts is From1To0Between(0, 3) of the death timer × 0.3 + 0.1.
				// Because _explosionTimer starts at 1, the first blast fires on the first frame.
				if (_explosionTimer >= _deathTimer.From1To0Between(0, 3) * 0.3f + 0.1f)
				{
					_explosionTimer = 0;

					// Animations are not otherwise updated in state 21, so each blast advances the
					// death animation by a fixed 0.1.
					_phoenixAnimationStateMachine.Update(Entity, 0.1f);

					var offsetX = RandomHelper.NextFloat(Globals.ParticleRandom, -54, 54);
					var offsetZ = RandomHelper.NextFloat(Globals.ParticleRandom, 40, 40);
					var offsetY = RandomHelper.NextFloat(Globals.ParticleRandom, 24, 56);
					// Each small blast is an 8-unit cube sampled every 4 units, giving 27 feather
					// particles plus a visual explosion.
					ExplodeAt(Entity.Position + new Vector3(offsetX, offsetZ, offsetY), new Vector3(8, 8, 8), 4, 16, 64);
				}
			}else if(_deathTimer < 4.5f)
            {
                // Holding the timer at 1 makes the head blast fire on the very first frame after
                // 4.5.
                _explosionTimer = 1;
            }
            else if(_deathTimer < 5f)
            {
                if (_explosionTimer >= 1f)
                {

                    // The larger blast uses a 12-unit cube with step 4, giving 64 particles, at
                    // 1.2 times the head offset, with radius 32 and strength 200.
                    ExplodeAt(Entity.Position + _headAnimationStateMachine.Args.Offset*1.2f, new Vector3(12, 12, 12), 4, 32, 200);
					_explosionTimer = 0;
				}
            }else if(_deathTimer<5.3f)
            {
				// Held at 1 so the final burst fires on the first frame past 5.3; it then resets
				// to 0 and cannot reach 1 again before 5.5, so the burst happens once.
				_explosionTimer = 1;
			}
            else if(_explosionTimer >= 1 && _deathTimer < 5.5f)
            {
                for (int i = 0; i < 8; i++)
                {
					var offsetX = RandomHelper.NextFloat(Globals.ParticleRandom, -54, 54);
					var offsetZ = RandomHelper.NextFloat(Globals.ParticleRandom, 40, 40);
					var offsetY = RandomHelper.NextFloat(Globals.ParticleRandom, 24, 56);
					// The final blasts pass longLife, so fast upward particles linger longer after
					// the boss is hidden.
					ExplodeAt(Entity.Position + new Vector3(offsetX, offsetZ, offsetY), new Vector3(8, 8, 8), 4, 16, 64, true);
					
				}
				_explosionTimer = 0;
                Entity.MaskRef.RemoveFlag(Component.Damageable);
                Entity.Visible = false;
            }
            return;
        }
        // In state 12 the emitter is triggered twice per frame around Entity.Position + (0, 96,
        // 96), jittered by up to 4 per axis.
        if (State == 12)
        {
            PowerUpParticleEmitter.Trigger();
            PowerUpParticleEmitter.AmountSpawned = 10;
            PowerUpParticleEmitter.VelocitySpan.MaxVelocity = 16;
            PowerUpParticleEmitter.VelocitySpan.MinVelocity = 8;
            var offset = new Vector3(0, 64, 64) + RandomHelper.NextVector3(Globals.ParticleRandom) * 4;
            PowerUpParticleEmitter.Position = Entity.Position + offset + new Vector3(0, 32, 32);
            PowerUpParticleEmitter.Trigger();
            
        }
        else
		{
			// Only this branch advances _emitterTimer and the animation machines, so hit feathers
			// and animation freeze during state 12.
			_emitterTimer += Entity.Fdt;
			SetSpacFlip();
			_headAnimationStateMachine.Update(Entity, Entity.Fdt);
			_phoenixAnimationStateMachine.Update(Entity, Entity.Fdt);

			// Force the escape animation whenever State is 19, in case the transition predicates
			// have not moved the body there.
			if (State == 19 && _phoenixAnimationStateMachine.CurrentState.StateName != "escape")
			{
				_phoenixAnimationStateMachine.SetState("escape", false);
			}

			switch (State)
			{
				case 4:
				case 5:
					_wingFlapTimer -= Entity.Fdt;
					if (_wingFlapTimer <= 0)
					{
						SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/minerva_wingflap");
						_wingFlapTimer = 0.7f;
					}
					break;
				case 12:
					_eggCrackTimer -= Entity.Fdt;
					if(_eggCrackTimer  <= 0)
					{
						SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/phoenix_boss_hatching_pulse");
						_eggCrackTimer = 1f;
					}
					break;
			}
			_clawTimer += Entity.Fdt;
			// Footstep shake, sound and dust at most every 0.5 while State is 17 and the entity is
			// moving.
			if (Entity.Velocity.Length() > 0 &&  State == 17 && _clawTimer >= 0.5f)
			{
				_clawTimer = 0;
				DoFootStepParticles(new Vector3(0, 32, 0));
			}
			// The looping breath sound follows the boss each frame once it exists.
			_gasBreathAudioEvent?.Update(Entity.Fdt);
			_gasBreathAudioEvent?.SetPosition(Entity.Position);
		}
    }
    private float _clawTimer = 0;
    private float _eggCrackTimer = 0;
    private float _deathTimer = 0;
    private float _explosionTimer = 0;
    /// <summary>
    /// Updates the head's direction, and outside the locked states the flip and offsets for both
    /// machines. In states 1, 2, 8, 9, 11, 12, 13 and 14 the head direction is forced to 4 and flip
    /// and offsets keep their last values.
    /// </summary>
    public void SetSpacFlip()
    {
        _headAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

		// Note this range excludes 3, while FacingRight includes it, so at exactly 3 flip and
		// offset side are chosen by different tests.
		bool flip = !(Entity.Direction > 1 && Entity.Direction < 3);
		if (State is 14 or 1 or 2 or 9 or 8 or 11 or 13 or 12)
            _headAnimationStateMachine.CurrentDirection = 4;
        else
        {
            _headAnimationStateMachine.Args.Flip = flip;
            _phoenixAnimationStateMachine.Args.Flip = flip;
            if (FacingRight)
            {
                _headAnimationStateMachine.Args.Offset = ServerPhoenixBossController.RightHeadOffset;
                // The body offset's X is mirrored when facing right to match the flipped sprite;
                // with PhoenixOffset at (0, 51, 0) the result is unchanged.
                _phoenixAnimationStateMachine.Args.Offset = PhoenixOffset * new Vector3(-1, 1, 1);
            }
            else
            {
                _headAnimationStateMachine.Args.Offset = ServerPhoenixBossController.LeftHeadOffset;
                _phoenixAnimationStateMachine.Args.Offset = PhoenixOffset;
            }
        }
    }
    /// <summary>
    /// Only peck messages are handled: the strike position is stored, then DoPeckEffect reads it.
    /// Any other message is ignored.
    /// </summary>
    public override void ReceiveEntityControllerMessage(object message)
    {
        if(message is PeckAttackMessage peckMessage)
        {
            _peckPosition = peckMessage.StrikePosition;
            DoPeckEffect();
        }
    }

    /// <summary>
    /// Damage whose source shares this entity's BaseGuid is zeroed and ends processing, so the boss
    /// never hurts itself. Other hits get a violence vector scaled by max health.
    /// </summary>
    public override void OnDamaged(DamageResult damageResult)
    {
        if(damageResult.SourceEntity != null && damageResult.SourceEntity.BaseGuid == Entity.BaseGuid)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }
        else
        {
			DamageResultHelper.GetViolenceVector(damageResult, Entity.MaxHealth);
        }

		// Feather bursts and the hurt sound are throttled to one per 0.2 of _emitterTimer. A
		// critical hit sends 5 feathers and a normal one 2.
		if (FeatherParticleEmitter != null && _emitterTimer > 0.2f)
        {
            FeatherParticleEmitter.AmountSpawned = damageResult.HitInfo.Critical ? 5 : 2;
            FeatherParticleEmitter.VelocitySpan.MaxVelocity = 100;
            FeatherParticleEmitter.VelocitySpan.MinVelocity = 60;
            FeatherParticleEmitter.Position = Entity.Position + new Vector3(0, 32, 0);

            for (int i = 0; i < FeatherParticleEmitter.AmountSpawned; i++)
            {
                int entity = FeatherParticleEmitter.SpawnParticle();

                if (entity < 0)
                    break;

                // A random direction value between 0 and 8 is picked for each feather, so each
                // feather flies its own way.
                var angle = RandomHelper.NextFloat(Shared.SharedGlobals.Random, 0, 8);

                FeatherParticleEmitter.VelocitySpan.Direction = angle.DirectionToVector3();

                FeatherParticleEmitter.SetParticleProperties(entity);
            }
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/Phoenix/boss_phoenix_hurt");
            _emitterTimer = 0;
        }

    }
    /// <summary>
    /// Reports that a custom sound was played, since the death sound comes from states 12 and 21
    /// instead.
    /// </summary>
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        return OnKilledBehaviour.PlayedCustomSound;
    }

    /// <summary>
    /// The position argument is an offset from the entity, not a world position. The shake and
    /// sound happen even when the dust emitter is missing, and the dust count comes from the
    /// emitter's own AmountSpawned.
    /// </summary>
    private void DoFootStepParticles(Vector3 position)
    {
        if (Globals.Game.Camera.HitBox.Contains(Entity.Position.ToScreenSpace()))
        {
            Globals.Game.Camera.AddTrauma(0.6f);
        }
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/npc_generic_footstep_heavy");
        if (DustParticleEmitter == null) return;

        DustParticleEmitter.Position = Entity.Position + position;

        for (int i = 0; i < DustParticleEmitter.AmountSpawned; i++)
        {
            int entity = DustParticleEmitter.SpawnParticle();

            if (entity < 0)
                break;

            DustParticleEmitter.SetParticleProperties(entity);
        }
    }

    /// <summary>
    /// Drops one flat crack decal at the stored peck position, bypassing emitters. Its Z is pinned
    /// to the entity's floor height, so the mark sits on the ground whatever the strike height. It
    /// lasts 10 × 60 = 600 life units and uses a random frame 0 to 9.
    /// </summary>
    private void DoPeckEffect()
    {
        var particle = ParticleSystem.NewParticle();
        ParticleSystem.Mask[particle] = ParticleMasks.Drawable;
        ParticleSystem.General[particle].MaxLifeLength = 10 * 60;

        ParticleSystem.Position[particle] = new Calratec.Graphics.Position
        {
            Vector = _peckPosition,
        };

        ParticleSystem.Position[particle].Vector.Z = Entity.FloorHeight;
        ParticleSystem.Position[particle].Angle = 0;

        ParticleSystem.Drawable[particle] = new Drawable
        {
            Vertical = false,
            SortOffset = -16,
            Offset = new Vector3(0, 0.05f, 0),
            Color = Vector4.One,
            Frame = Globals.ParticleRandom.Next(0, 10),
            Sprite = SmashCracksSheet,
        };
    }

    /// <summary>
    /// In state 21 the head stops drawing at 4.5 and the body at 5.3, matching the explosion phases
    /// in Update. States 11 and 19 draw only the body, and every other state draws body then head.
    /// </summary>
    public override void BeforeRender()
    {
        if(State == 21)
        {
            if(_deathTimer < 4.5f)
                _headAnimationStateMachine.Draw(Entity);
            if(_deathTimer < 5.3f)
                _phoenixAnimationStateMachine.Draw(Entity);

            return;
        }
        if (State != 11 && State != 19)
        {
            _phoenixAnimationStateMachine.Draw(Entity);
            _headAnimationStateMachine.Draw(Entity);
        }
        else
            _phoenixAnimationStateMachine.Draw(Entity);
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        return false;
    }
    /// <summary>
    /// Returns at once without a power-up emitter.
    /// </summary>
    public void ExplodeFireAt(Vector3 position, Vector3 size, float step, float radius, float strength, bool longLife = false)
    {
        
        if (PowerUpParticleEmitter == null) return;
        for (float i = -size.X / 2; i <= size.X / 2; i += step)
        {
            for (float l = -size.Y / 2; l <= size.Y / 2; l += step)
            {
                for (float j = -size.Z / 2; j <= size.Z / 2; j += step)
                {
                }
            }
        }
    }
    /// <summary>
    /// Fires one visual explosion with light and shake at position, then places one feather
    /// particle per point of a grid spanning size, sampled every step per axis. Size 8 with step 4
    /// gives −4, 0 and 4 per axis, so 27 particles. The whole call, including the visual explosion,
    /// is skipped when the feather emitter is missing.
    /// </summary>
    public void ExplodeAt(Vector3 position, Vector3 size, float step, float radius, float strength, bool longLife = false)
    {
        if (FeatherParticleEmitter == null) return;

        VisualExplosionHelper.DoExplosion(position, radius, strength, 1, makeLight: true, makeScreenshake: true, lightColor: Vector3.One);

        for (float i = -size.X / 2; i <= size.X / 2; i += step)
        {
            for (float l = -size.Y / 2; l <= size.Y / 2; l += step)
            {
                for (float j = -size.Z / 2; j <= size.Z / 2; j += step)
                {
                    FeatherParticleEmitter.AmountSpawned = 1;
                    FeatherParticleEmitter.VelocitySpan.MaxVelocity = 100;
                    FeatherParticleEmitter.VelocitySpan.MinVelocity = 60;
                    // Each grid point gets up to 2 units of random jitter. The particle is placed
                    // at position + end, lifted by 8 on Z, and pushed outward along end.
                    var end = new Vector3(i, l, j) + RandomHelper.NextVector3(Globals.ParticleRandom) * 2;
                    for (int k = 0; k < FeatherParticleEmitter.AmountSpawned; k++)
                    {
                        int particleIndex = FeatherParticleEmitter.SpawnParticle();

                        if (particleIndex < 0)
                            break;

                        FeatherParticleEmitter.SetParticleProperties(particleIndex);
                        ParticleSystem.Position[particleIndex].Vector = position + end + new Vector3(0, 0, 8);
                        // Outward speed is 160, scaled to 0.6 on X, 0.71 on Y and 0.1 on Z, so
                        // vertical speed never exceeds 16.
                        var velocity = end.NormalizeReturnSafe() * 160;
                        velocity.X = velocity.X*0.6f;
                        velocity.Y = velocity.Y * 0.71f;
                        velocity.Z = velocity.Z * 0.1f;
                        ParticleSystem.Velocity[particleIndex].Vector = velocity;
                        ParticleSystem.Acceleration[particleIndex].Acceleration = Vector3.Zero;

						// Lifetime is multiplied by a random 0.25 to 0.4 plus From1To0Between(−7,
						// 10) of the Z speed.
						ParticleSystem.General[particleIndex].MaxLifeLength *= (RandomHelper.NextFloat(Globals.ParticleRandom, 0.25f, 0.4f) + velocity.Z.From1To0Between(-7, 10));
						// Since Z speed is at most 16, only particles whose outward direction has
						// a Z share of at least 0.625 qualify for the extra 120.
						if (longLife && velocity.Z >= 10)
                        {
							ParticleSystem.General[particleIndex].MaxLifeLength += 120;
						}
                    }
                }
            }
        }
    }

    #region Utilities
    /// <summary>
    /// Aims from one entity toward where the target will be after predictionStrength times its
    /// velocity, in 2D. With no checker or no target it returns zero and shootDirection is zero. If
    /// the predicted offset is exactly zero it returns zero but sets shootDirection to UnitY.
    /// Otherwise the return value and shootDirection are equal.
    /// </summary>
    public Vector2 GetPredictedDirectionToTarget(
    EntityWrapper checkingEntity,
    EntityWrapper targetEntity,
    out Vector2 shootDirection,
    float predictionStrength = 1.2f,
    float width = 0f,
    float heightFromGround = 2f)
    {
        shootDirection = Vector2.Zero;
        if (checkingEntity == null)
            return Vector2.Zero;
        if (targetEntity == null)
            return Vector2.Zero;

        // Direction to the target's current position (normalized)
        Vector2 currentDirection = (targetEntity.Position2 - checkingEntity.Position2).NormalizeReturnSafe();

        // Predicted target position based on velocity
        Vector2 predictedDirection = targetEntity.Position2 + (targetEntity.Velocity.ToVector2() * predictionStrength) - checkingEntity.Position2;

        float predictedLength = predictedDirection.Length();
        if (predictedLength == 0)
        {
            shootDirection = Vector2.UnitY;
            return Vector2.Zero;
        }

        // Normalize predicted direction
        Vector2 predictedNormalized = predictedDirection / predictedLength;

        // Fall back to the current direction when the prediction points away from it
        Vector2 result = Vector2.Dot(currentDirection, predictedNormalized) < 0 ? currentDirection : predictedNormalized;

        shootDirection = result;
        return result;
    }

    /// <summary>
    /// Same prediction as GetPredictedDirectionToTarget, but from a fixed start point, so only the
    /// target can be null.
    /// </summary>
    public Vector2 GetPredictedDirectionFromPosToTarget(
        Vector2 start,
        EntityWrapper targetEntity,
        out Vector2 shootDirection,
        float predictionStrength = 1.2f,
        float width = 0f,
        float heightFromGround = 2f)
    {
        shootDirection = Vector2.Zero;
        if (targetEntity == null)
            return Vector2.Zero;

        // Direction to the target's current position (normalized)
        Vector2 currentDirection = (targetEntity.Position2 - start).NormalizeReturnSafe();

        // Predicted target position based on velocity
        Vector2 predictedDirection = targetEntity.Position2 + (targetEntity.Velocity.ToVector2() * predictionStrength) - start;

        float predictedLength = predictedDirection.Length();
        if (predictedLength == 0)
        {
            shootDirection = Vector2.UnitY;
            return Vector2.Zero;
        }

        // Normalize predicted direction
        Vector2 predictedNormalized = predictedDirection / predictedLength;

        // Fall back to the current direction when the prediction points away from it
        Vector2 result = Vector2.Dot(currentDirection, predictedNormalized) < 0 ? currentDirection : predictedNormalized;

        shootDirection = result;
        return result;
    }
    #endregion
}
