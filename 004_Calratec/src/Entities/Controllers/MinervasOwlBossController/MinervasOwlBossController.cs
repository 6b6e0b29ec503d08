/*
 * Client-side controller for the owl boss. It builds two animation state machines, one for the
 * body and one for the head, whose transitions are predicates over the controller State, so
 * whatever state the server sets drives what is shown. It also registers attack and move task
 * generators keyed by action name. OnServerSetState reacts once to each new state with sounds,
 * camera shake, VFX and feathers. Update then advances animations, footsteps and rush effects, or
 * runs a timed death sequence of explosions that BeforeRender mirrors by dropping the head and
 * then the body from drawing.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Entities.ControllerSets.MinervasOwl;
using ObteRa.Entities.ControllerSets.MinervasOwl.Messages;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using TaskStatus = Shared.Entity.Base.TaskStatus;
using States = ObteRa.Entities.ControllerSets.MinervasOwl.ServerMinervasOwlBossController.States;

namespace Calratec.Entities.Controllers.MinervasOwlBossController;

public class MinervasOwlBossController : EntityControllerBase
{
	/// <summary>
	/// Sprite sheet cut into 128 by 112 cells, shared by all instances.
	/// </summary>
	public static readonly SpriteSheet PartSpriteSheet = Content.SpriteSheet("media/sprites/boss/Minervas_Owl/minervasowl_parts", 128, 112);

	/// <summary>
	/// Unflipped body draw offset from the entity position; SetSpacFlip copies it into the render
	/// args each frame, mirrored on X when flipped.
	/// </summary>
	public Vector3 OwlOffset;

	/// <summary>
	/// Unflipped head draw offset; when flipped, SetSpacFlip turns (-40, 51, 65) into (40, 51, 65).
	/// </summary>
	public Vector3 HeadOffset;

	private EntitySpacAnimationStateMachine _owlAnimationStateMachine;

	private EntitySpacAnimationStateMachine _headAnimationStateMachine;

	/// <summary>
	/// One emitter serves the wing flap, hit feathers and death explosions; each use overwrites
	/// AmountSpawned and the velocity range, so every caller must set what it needs.
	/// </summary>
	[Unmanaged]
	public ParticleEmitter FeatherParticleEmitter;

	public ParticleEmitter DustParticleEmitter;

	/// <summary>
	/// Set from a PeckAttackMessage just before DoPeckEffect reads it.
	/// </summary>
	private Vector3 _peckPosition;

	/// <summary>
	/// Seconds since the last hurt burst; OnDamaged only reacts once this passes 0.2.
	/// </summary>
	private double _emitterTimer;

	/// <summary>
	/// Seconds since the last footstep; Update resets it on each step.
	/// </summary>
	private float _clawTimer;

	/// <summary>
	/// Seconds into the death sequence; OnServerSetState starts it at 1, not 0.
	/// </summary>
	private float _deathTimer;

	/// <summary>
	/// Paces death explosions; Update resets it after each burst and primes it to 1 between phases.
	/// </summary>
	private float _explosionTimer;

	private static readonly SpriteSheet SmashCracksSheet = Content.SpriteSheet("media/particles/vfx/smash_cracks_boss", 64, 64);

	/// <summary>
	/// When true, SetupSpacs shrinks the collision shape, offsets and sprite scale to a fifth.
	/// </summary>
	private bool _mini;

	/// <summary>
	/// Countdown for the rush wing-flap sound; it is not reset on leaving the rush states, so the
	/// next rush resumes from the leftover value.
	/// </summary>
	private float _wingFlapTimer = 0.7f;

	public override void EntityInitialize()
	{
		// Must run before SetupSpacs, which copies OwlOffset and HeadOffset into the render args.
		SetupBodyParts();
		// Each generator wraps a freshly built task in QueueTask; Dictionary.Add throws on a
		// repeated key, so every action name must be unique.
		base.TaskGenerators = new Dictionary<string, Func<ControllerActionArgs, Action<TaskStatus>, AbstractControllerTask>>();
		base.Tasks = new Queue<AbstractControllerTask>();
		base.TaskGenerators.Add("BossAttack1", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) => QueueTask(new MinervasOwl_SlamAttackTask(this, args, onTaskDone)));
		base.TaskGenerators.Add("BossAttack2", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) => QueueTask(new MinervasOwl_PeckAttackTask(this, args, onTaskDone)));
		base.TaskGenerators.Add("BossAttack3", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) => QueueTask(new MinervasOwl_RushAttackTask(this, args, onTaskDone)));
		base.TaskGenerators.Add("BossAttack4", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) => QueueTask(new MinervasOwl_WingAttackTask(this, args, onTaskDone)));
		base.TaskGenerators.Add("BossAttack5", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) => QueueTask(new MinervasOwl_LightningAttackTask(this, args, onTaskDone)));
		base.TaskGenerators.Add("ApproachTask", (ControllerActionArgs args, Action<TaskStatus> onTaskDone) => QueueTask(new MinervasOwl_MoveTask(this, args, onTaskDone)));
		// Throws EntityInitializeException if either animation collection cannot be found.
		SetupSpacs();
		// Every later use checks these emitters for null, so a missing emitter only drops its
		// particles.
		FeatherParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("big_feather_emitter");
		DustParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("construction_poof_small");
	}

	public override void EntityUnload()
	{
	}

	public override void WorldLoad()
	{
	}

	private void SetupBodyParts()
	{
		OwlOffset = new Vector3(0f, 51f, 0f);
		HeadOffset = new Vector3(-40f, 51f, 65f);
	}

	/// <summary>
	/// Loads the head and body animation collections and wires their states to transitions that
	/// read State. Launch and ThunderCharge both show the head's lightning_charge clip.
	/// </summary>
	private void SetupSpacs()
	{
		DorleZa.Shared.Models.SpritesAnimationCollections.Spac headSpac = SpacDataBase.GetSpacOrNull("minerva/minerva_head_animations");
		if (headSpac == null)
		{
			throw new EntityInitializeException();
		}
		_headAnimationStateMachine = new EntitySpacAnimationStateMachine(headSpac, new DorleZa.Shared.SpacSystem.State[5]
		{
			new DorleZa.Shared.SpacSystem.State("idle", looping: true, null),
			new DorleZa.Shared.SpacSystem.State("peck_charge", looping: false, null),
			new DorleZa.Shared.SpacSystem.State("peck", looping: false, null),
			new DorleZa.Shared.SpacSystem.State("lightning_charge", looping: false),
			new DorleZa.Shared.SpacSystem.State("lightning", looping: false, null)
		}, new DorleZa.Shared.SpacSystem.Transition[5]
		{
			new DorleZa.Shared.SpacSystem.Transition("*", "idle", () => State == States.Normal),
			new DorleZa.Shared.SpacSystem.Transition("*", "peck_charge", () => State == States.PeckCharge),
			new DorleZa.Shared.SpacSystem.Transition("*", "peck", () => State == States.Peck),
			new DorleZa.Shared.SpacSystem.Transition("*", "lightning_charge", () => State == States.Launch || State == States.ThunderCharge),
			new DorleZa.Shared.SpacSystem.Transition("*", "lightning", () => State == States.ThunderTelegraph)
		});
		_headAnimationStateMachine.SetState("idle", set_directional_facing: false);
		// Both machines start from the default args and then override fields; only the head gets a
		// depth offset.
		_headAnimationStateMachine.Args = SpacRenderingArgs.Default;
		_headAnimationStateMachine.Args.Offset = HeadOffset;
		_headAnimationStateMachine.Args.DrawOffScreen = true;
		_headAnimationStateMachine.Args.DepthOffset = 0.15f;
		DorleZa.Shared.Models.SpritesAnimationCollections.Spac owlSpac = SpacDataBase.GetSpacOrNull("minerva/Minerva_animations");
		if (owlSpac == null)
		{
			throw new EntityInitializeException();
		}
		_owlAnimationStateMachine = new EntitySpacAnimationStateMachine(owlSpac, new DorleZa.Shared.SpacSystem.State[10]
		{
			new DorleZa.Shared.SpacSystem.State("idle", looping: true, null),
			new DorleZa.Shared.SpacSystem.State("blur", looping: true, null),
			new DorleZa.Shared.SpacSystem.State("walk", looping: true, null),
			new DorleZa.Shared.SpacSystem.State("fly", looping: true, null),
			new DorleZa.Shared.SpacSystem.State("flap_charge", looping: false),
			new DorleZa.Shared.SpacSystem.State("flap", looping: false, null),
			new DorleZa.Shared.SpacSystem.State("fly_charge", looping: true),
			new DorleZa.Shared.SpacSystem.State("charge_lightning", looping: false),
			new DorleZa.Shared.SpacSystem.State("fly_end", looping: false),
			new DorleZa.Shared.SpacSystem.State("death", looping: true, null)
		}, new DorleZa.Shared.SpacSystem.Transition[15]
		{
			new DorleZa.Shared.SpacSystem.Transition("*", "idle", () => State == States.Normal),
			new DorleZa.Shared.SpacSystem.Transition("*", "blur", () => State == States.InAir),
			new DorleZa.Shared.SpacSystem.Transition("blur", "idle", () => State == States.SlamCooldown || State == States.Intro),
			new DorleZa.Shared.SpacSystem.Transition("idle", "fly_charge", () => State == States.RushCharge),
			new DorleZa.Shared.SpacSystem.Transition("*", "fly", () => State == States.Rush),
			new DorleZa.Shared.SpacSystem.Transition("fly", "fly_end", () => State == States.ShortFlyEnd),
			new DorleZa.Shared.SpacSystem.Transition("fly_end", "walk", () => State == States.Walking),
			new DorleZa.Shared.SpacSystem.Transition("fly", "idle", () => State == States.RushCooldown),
			new DorleZa.Shared.SpacSystem.Transition("*", "charge_lightning", () => State == States.ThunderCharge),
			new DorleZa.Shared.SpacSystem.Transition("charge_lightning", "flap_charge", () => State == States.ThunderTelegraph),
			new DorleZa.Shared.SpacSystem.Transition("idle", "flap_charge", () => State == States.WingFlapCharge || State == States.Launch),
			new DorleZa.Shared.SpacSystem.Transition("flap_charge", "flap", () => State == States.WingFlap),
			new DorleZa.Shared.SpacSystem.Transition("flap", "idle", () => State == States.Normal),
			new DorleZa.Shared.SpacSystem.Transition("idle", "walk", () => State == States.Walking),
			new DorleZa.Shared.SpacSystem.Transition("walk", "idle", () => State == States.Normal)
		});
		_owlAnimationStateMachine.SetState("idle", set_directional_facing: false);
		_owlAnimationStateMachine.Args = SpacRenderingArgs.Default;
		_owlAnimationStateMachine.Args.Offset = OwlOffset;
		_owlAnimationStateMachine.Args.DrawOffScreen = true;
		Entity.UsesSpac = true;
		// The scaled offsets take effect because SetSpacFlip rebuilds Args.Offset from these
		// fields on each normal frame.
		if (_mini)
		{
			Entity.Shape = new CollisionCircle(9f);
			OwlOffset *= 0.2f;
			HeadOffset *= 0.2f;
			_owlAnimationStateMachine.Args.Scale *= 0.2f;
			_headAnimationStateMachine.Args.Scale *= 0.2f;
		}
	}

	public override void OnServerSetState(int state)
	{
		// State is stored first so transition predicates and SetSpacFlip see the new value.
		base.State = state;
		switch (state)
		{
		case States.DeathAnimation:
		{
			// Removing the collidable flag lets nothing collide with the owl while the death
			// sequence plays.
			ComponentExtension.RemoveFlag(ref Entity.MaskRef, Component.Collidable);
			// Starting at 1 shifts the Update phase bounds of 3.5, 4.5, 5, 5.3 and 5.5 to 2.5,
			// 3.5, 4, 4.3 and 4.5 seconds after death begins.
			_deathTimer = 1f;
			_explosionTimer = 1f;
			_headAnimationStateMachine.SetState("idle", set_directional_facing: false);
			_owlAnimationStateMachine.SetState("death", set_directional_facing: false);
			// Orients the death pose once, because Update returns early during death and never
			// calls SetSpacFlip.
			SetSpacFlip();
			SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/minerva_death");
			break;
		}
		case States.Intro:
		{
			float distance = Vector3.Distance(Globals.Game.Player.Position, Entity.Position);
			// Shake fades with distance: at 0 units it adds 0.5, at 64 units 0.25, and at 128 or
			// more nothing.
			Globals.Game.Camera.AddTrauma(0.5f * Math.Clamp(1f - distance / 128f, 0f, 1f));
			// A further full trauma is added when the owl is on screen.
			if (Globals.Game.Camera.HitBox.Contains(Entity.Position.ToScreenSpace()))
			{
				Globals.Game.Camera.AddTrauma(1.0);
			}
			break;
		}
		case States.InAir:
		{
			break;
		}
		case States.WingFlap:
		{
			float angle = Entity.Direction.DirectionToAngle();
			SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/minerva_wingflap");
			// The gust is drawn flat on the ground, 32 units back along the angle minus 1 and
			// rotated to that same angle.
			VfxPlayer.PlaySpacAnimation("minerva/minerva_vfx", "gust", Entity.Position - (angle - 1f).AngleToVector3() * 32f, new SpacRenderingArgs
			{
				Scale = 1f,
				Is3D = false,
				Horizontal3DPlane = true,
				TintColor = Vector4.One,
				AllowAngleOverride = true,
				Angle = angle - 1f
			});
			if (FeatherParticleEmitter != null)
			{
				// Five feathers leave at 120 to 180 speed in the facing direction, from 32 up on Y
				// and 32 down on Z from the owl.
				FeatherParticleEmitter.AmountSpawned = 5;
				FeatherParticleEmitter.VelocitySpan.Direction = angle.AngleToDirection().DirectionToVector3();
				FeatherParticleEmitter.VelocitySpan.MaxVelocity = 180f;
				FeatherParticleEmitter.VelocitySpan.MinVelocity = 120f;
				FeatherParticleEmitter.Position = Entity.Position + new Vector3(0f, 32f, -32f);
				for (int i = 0; i < FeatherParticleEmitter.AmountSpawned; i++)
				{
					int particleIndex = FeatherParticleEmitter.SpawnParticle();
					// A negative index ends the burst early.
					if (particleIndex < 0)
					{
						break;
					}
					FeatherParticleEmitter.SetParticleProperties(particleIndex);
				}
			}
			break;
		}
		case States.PeckCharge:
		{
			_headAnimationStateMachine.SetState("peck_charge", set_directional_facing: false);
			break;
		}
		case States.Peck:
		{
			_headAnimationStateMachine.SetState("peck", set_directional_facing: false);
			break;
		}
		// These states have no entry effect here; their animations change only through the
		// transition predicates.
		case States.WingFlapCooldown:
		case States.Launch:
		case States.ThunderCharge:
		case States.ThunderTelegraph:
		case States.ThunderStrike:
		case States.Walking:
		case States.InAirShort:
		case States.ShortFlyEnd:
		{
			break;
		}
		case States.SlamCooldown:
		{
			// The slam mark is drawn flat at the owl's position when it lands.
			VfxPlayer.PlaySpacAnimation("minerva/minerva_vfx", "slam", Entity.Position, new SpacRenderingArgs
			{
				Scale = 1f,
				Is3D = false,
				Horizontal3DPlane = true,
				TintColor = Vector4.One,
				AllowAngleOverride = false
			});
			break;
		}
		}
	}

	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);
		// Weather follows the boss every frame, including during death.
		WeatherController.MoveWeather(Entity.Id, Entity.Position2);
		// The death branch returns early, so the normal animation updates never run; the body
		// animation advances 0.1 s only with each explosion.
		if (base.State == States.DeathAnimation)
		{
			_deathTimer += Entity.Fdt;
			_explosionTimer += Entity.Fdt;
			if (_deathTimer < 3.5f)
			{
				// The wait between small explosions depends on _deathTimer, so bursts are paced by
				// how far the sequence has run.
				if (_explosionTimer >= CandideMathHelper.From1To0Between(_deathTimer, 0f, 3f) * 0.3f + 0.1f)
				{
					_explosionTimer = 0f;
					_owlAnimationStateMachine.Update(Entity, 0.1f);
					float x = RandomHelper.NextFloat(Globals.ParticleRandom, -54f, 54f);
					float y = RandomHelper.NextFloat(Globals.ParticleRandom, 40f, 40f);
					float z = RandomHelper.NextFloat(Globals.ParticleRandom, 24f, 56f);
					// Size 8 with step 4 gives x, y and z each -4, 0 and 4, so 27 feathers per
					// explosion.
					ExplodeAt(Entity.Position + new Vector3(x, y, z), new Vector3(8f, 8f, 8f), 4f, 16f, 64f);
				}
			}
			else if (_deathTimer < 4.5f)
			{
				// Primes the timer so the head explosion fires on the first frame of the next
				// phase; BeforeRender stops drawing the head at this same 4.5 mark.
				_explosionTimer = 1f;
			}
			else if (_deathTimer < 5f)
			{
				if (_explosionTimer >= 1f)
				{
					// Size 12 with step 4 gives -6, -2, 2 and 6 per axis, so 64 feathers, centred
					// beyond the head at 1.2 times its offset.
					ExplodeAt(Entity.Position + _headAnimationStateMachine.Args.Offset * 1.2f, new Vector3(12f, 12f, 12f), 4f, 32f, 200f);
					_explosionTimer = 0f;
				}
			}
			else if (_deathTimer < 5.3f)
			{
				// Primes the timer for the final burst; the body stops being drawn at 5.3.
				_explosionTimer = 1f;
			}
			else if (_deathTimer < 5.5f && _explosionTimer >= 1f)
			{
				// The timer is reset to 0 and the window lasts only 0.2 s, so this burst of eight
				// explosions fires once.
				for (int i = 0; i < 8; i++)
				{
					float x = RandomHelper.NextFloat(Globals.ParticleRandom, -54f, 54f);
					float y = RandomHelper.NextFloat(Globals.ParticleRandom, 40f, 40f);
					float z = RandomHelper.NextFloat(Globals.ParticleRandom, 24f, 56f);
					ExplodeAt(Entity.Position + new Vector3(x, y, z), new Vector3(8f, 8f, 8f), 4f, 16f, 64f, longLife: true);
				}
				_explosionTimer = 0f;
				// Clearing the drawable flag and visibility hides the entity after the last burst.
				ComponentExtension.RemoveFlag(ref Entity.MaskRef, Component.Drawable);
				Entity.Visible = false;
			}
			// After 5.5 s the death branch does nothing further.
			return;
		}
		_emitterTimer += Entity.Fdt;
		// Flip and offsets are set before both machines update so they draw with the current
		// facing.
		SetSpacFlip();
		_headAnimationStateMachine.Update(Entity, Entity.Fdt);
		_owlAnimationStateMachine.Update(Entity, Entity.Fdt);
		int state = base.State;
		// The Rush and WingFlapCharge states pull nearby particles toward the owl's floor point.
		if (state == States.Rush || state == States.WingFlapCharge)
		{
			ParticleSystem.Suck(new Vector3(Entity.Position.X, Entity.Position.Y, Entity.FloorHeight));
		}
		// The wing-flap sound repeats every 0.7 s while in either of these states.
		if (state == States.RushCharge || state == States.Rush)
		{
			// While in RushCharge or Rush, a wing-flap sound repeats every 0.7s.
			_wingFlapTimer -= Entity.Fdt;
			if (_wingFlapTimer <= 0f)
			{
				SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/minerva_wingflap");
				_wingFlapTimer = 0.7f;
			}
		}
		_clawTimer += Entity.Fdt;
		// Heavy footsteps play at most every 0.5s, and only while moving in the Walking state.
		if (Entity.Velocity.Length() > 0f && base.State == States.Walking && _clawTimer >= 0.5f)
		{
			_clawTimer = 0f;
			// Dust rises from 32 units up on Y from the owl.
			DoFootStepParticles(new Vector3(0f, 32f, 0f));
		}
	}

	/// <summary>
	/// Points the head at the entity's facing and, outside the head attack states, rebuilds both
	/// flips and offsets from the base fields so they never compound across frames.
	/// </summary>
	public void SetSpacFlip()
	{
		_headAnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
		// During the ThunderCharge, PeckCharge and Peck states, the flip and offsets stay as they
		// were, so the head does not turn mid-attack. The head is also forced to direction 4.
		if (State != States.ThunderCharge && State != States.PeckCharge && State != States.Peck)
		{
			// Head and body always share one flip value, so the two parts stay aligned.
			bool flip = Entity.Direction <= 1f || Entity.Direction >= 3f;
			_headAnimationStateMachine.Args.Flip = flip;
			_owlAnimationStateMachine.Args.Flip = flip;
			if (flip)
			{
				_headAnimationStateMachine.Args.Offset = HeadOffset * new Vector3(-1f, 1f, 1f);
				_owlAnimationStateMachine.Args.Offset = OwlOffset * new Vector3(-1f, 1f, 1f);
			}
			else
			{
				_headAnimationStateMachine.Args.Offset = HeadOffset;
				_owlAnimationStateMachine.Args.Offset = OwlOffset;
			}
		}
		else
		{
			_headAnimationStateMachine.CurrentDirection = 4;
		}
	}

	public override void ReceiveEntityControllerMessage(object message)
	{
		// Only peck messages are handled; any other message is ignored.
		if (message is PeckAttackMessage peckAttackMessage)
		{
			_peckPosition = peckAttackMessage.StrikePosition;
			DoPeckEffect();
		}
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		damageResult.GetViolenceVector(Entity.MaxHealth);
		// Throttles hurt reactions to one per 0.2 s; the hurt sound is skipped along with the
		// feathers.
		if (FeatherParticleEmitter == null || !(_emitterTimer > 0.20000000298023224))
		{
			return;
		}
		// Critical hits give 5 feathers, other hits 2.
		FeatherParticleEmitter.AmountSpawned = (damageResult.HitInfo.Critical ? 5 : 2);
		FeatherParticleEmitter.VelocitySpan.MaxVelocity = 100f;
		FeatherParticleEmitter.VelocitySpan.MinVelocity = 60f;
		FeatherParticleEmitter.Position = Entity.Position + new Vector3(0f, 32f, 0f);
		for (int i = 0; i < FeatherParticleEmitter.AmountSpawned; i++)
		{
			int particleIndex = FeatherParticleEmitter.SpawnParticle();
			if (particleIndex < 0)
			{
				break;
			}
			// Each feather gets a random direction, which also overwrites the direction a wing
			// flap left on the shared emitter.
			float dir = RandomHelper.NextFloat(SharedGlobals.Random, 0f, 8f);
			FeatherParticleEmitter.VelocitySpan.Direction = dir.DirectionToVector3();
			FeatherParticleEmitter.SetParticleProperties(particleIndex);
		}
		SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/minerva_hurt");
		_emitterTimer = 0.0;
	}

	public override OnKilledBehaviour OnKilled(EntityKillInfo info)
	{
		// The owl plays its own death sound when entering DeathAnimation, so the default kill sound is
		// replaced.
		return OnKilledBehaviour.PlayedCustomSound;
	}

	/// <summary>
	/// Takes an offset from the entity, not a world position. The shake only applies when the owl
	/// is on screen, and the sound still plays without a dust emitter.
	/// </summary>
	private void DoFootStepParticles(Vector3 position)
	{
		if (Globals.Game.Camera.HitBox.Contains(Entity.Position.ToScreenSpace()))
		{
			Globals.Game.Camera.AddTrauma(0.6000000238418579);
		}
		SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/minerva/npc_generic_footstep_heavy");
		if (DustParticleEmitter == null)
		{
			return;
		}
		DustParticleEmitter.Position = Entity.Position + position;
		// AmountSpawned is not set here, so the dust emitter's own count is used.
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

	/// <summary>
	/// Spawns one flat crack decal at the peck point, pinned to the owl's floor height, with a
	/// frame picked from 0 to 9.
	/// </summary>
	private void DoPeckEffect()
	{
		int particleIndex = ParticleSystem.NewParticle();
		ParticleSystem.Mask[particleIndex] = ParticleMasks.Drawable;
		ParticleSystem.General[particleIndex].MaxLifeLength = 600f;
		ParticleSystem.Position[particleIndex] = new Position
		{
			Vector = _peckPosition
		};
		ParticleSystem.Position[particleIndex].Vector.Z = Entity.FloorHeight;
		ParticleSystem.Position[particleIndex].Angle = 0f;
		ParticleSystem.Drawable[particleIndex] = new Drawable
		{
			Vertical = false,
			SortOffset = -16f,
			Offset = new Vector3(0f, 0.05f, 0f),
			Color = Vector4.One,
			Frame = Globals.ParticleRandom.Next(0, 10),
			Sprite = SmashCracksSheet
		};
	}

	/// <summary>
	/// While airborne only the body is drawn. During death the head drops out at 4.5 s and the body
	/// at 5.3 s, matching the Update phases.
	/// </summary>
	public override void BeforeRender()
	{
		if (base.State == States.DeathAnimation)
		{
			if (_deathTimer < 4.5f)
			{
				_headAnimationStateMachine.Draw(Entity);
			}
			if (_deathTimer < 5.3f)
			{
				_owlAnimationStateMachine.Draw(Entity);
			}
		}
		else if (base.State == States.InAir || base.State == States.InAirShort)
		{
			_owlAnimationStateMachine.Draw(Entity);
		}
		else
		{
			_owlAnimationStateMachine.Draw(Entity);
			_headAnimationStateMachine.Draw(Entity);
		}
	}

	public override bool OnOutOfHealth(DamageResult damageResult)
	{
		return false;
	}

	/// <summary>
	/// Fills a box of the given size with one feather per grid point, spaced by step, each flung
	/// outward from the centre. A missing feather emitter skips the visual explosion too.
	/// </summary>
	public void ExplodeAt(Vector3 position, Vector3 size, float step, float radius, float strength, bool longLife = false)
	{
		if (FeatherParticleEmitter == null)
		{
			return;
		}
		VisualExplosionHelper.DoExplosion(position, radius, strength);
		// The bounds are inclusive, so size 8 with step 4 yields three points per axis.
		for (float x = (0f - size.X) / 2f; x <= size.X / 2f; x += step)
		{
			for (float y = (0f - size.Y) / 2f; y <= size.Y / 2f; y += step)
			{
				for (float z = (0f - size.Z) / 2f; z <= size.Z / 2f; z += step)
				{
					FeatherParticleEmitter.AmountSpawned = 1;
					FeatherParticleEmitter.VelocitySpan.MaxVelocity = 100f;
					FeatherParticleEmitter.VelocitySpan.MinVelocity = 60f;
					// Each grid point is jittered by a random vector scaled by 2.
					Vector3 offset = new Vector3(x, y, z) + RandomHelper.NextVector3(Globals.ParticleRandom) * 2f;
					for (int i = 0; i < FeatherParticleEmitter.AmountSpawned; i++)
					{
						int particleIndex = FeatherParticleEmitter.SpawnParticle();
						if (particleIndex < 0)
						{
							break;
						}
						FeatherParticleEmitter.SetParticleProperties(particleIndex);
						ParticleSystem.Position[particleIndex].Vector = position + offset + new Vector3(0f, 0f, 8f);
						// The speed is 160 along the direction from the centre, before the
						// per-axis scaling below.
						Vector3 velocity = offset.NormalizeReturnSafe() * 160f;
						velocity.X *= 0.6f;
						velocity.Y *= 0.71f;
						// Z is cut to a tenth, so vertical speed tops out at 16.
						velocity.Z *= 0.1f;
						ParticleSystem.Velocity[particleIndex].Vector = velocity;
						ParticleSystem.Acceleration[particleIndex].Acceleration = Vector3.Zero;
						// The lifetime is scaled by a random factor plus a term that depends on
						// the vertical speed.
						ParticleSystem.General[particleIndex].MaxLifeLength *= RandomHelper.NextFloat(Globals.ParticleRandom, 0.25f, 0.4f) + CandideMathHelper.From1To0Between(velocity.Z, -7f, 10f);
						// With a maximum Z speed of 16, only feathers whose normalized offset has
						// Z of at least 0.625 get the extra 120.
						if (longLife && velocity.Z >= 10f)
						{
							ParticleSystem.General[particleIndex].MaxLifeLength += 120f;
						}
					}
				}
			}
		}
	}
}
