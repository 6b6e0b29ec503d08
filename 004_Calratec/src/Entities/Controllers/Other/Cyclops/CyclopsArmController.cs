/*
 * Runs one arm of the cyclops boss as a phase state machine in which every transition waits until
 * the server has a pending transition to the same target state. Setup hands over the arena, the
 * idle position and the squeeze timing. The squeeze reads the other arm's idle position through
 * the arena to find a meeting point, and it tells the arena body how long the move will take. Each
 * frame, Update drains a hurt-sound cooldown shared by both arms, pushes a grounded player out
 * from under the hand, and spawns floor particles after a slam lands. Damage taken while the arena
 * is in state 6 is scaled by a multiplier that rises over time, then added to a running total.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Entities.ControllerSets.Cyclops;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using BehaviorMachine;
using ServerCyclopsArmController = ObteRa.Entities.ControllerSets.Cyclops.ServerCyclopsArmController;

namespace Calratec.Entities.Controllers.Other.Cyclops;

using BM = global::BehaviorMachine;

/// <summary>
/// EntityInitialize reads the "side" parameter, and a missing parameter falls back to "left".
/// </summary>
[ControllerParameter("side", "left")]
public class CyclopsArmController : ServerBehaviorMachineController
{
	/// <summary>
	/// 0 is the left arm. Any parameter value other than "left" gives 1.
	/// </summary>
	public int Side;

	/// <summary>
	/// Setup assigns this, and it is null before that. Every arena-dependent path checks for null
	/// or uses a pattern match before reading State.
	/// </summary>
	[Unmanaged]
	public CyclopsArenaController? Arena;
	/// <summary>
	/// Only a SqueezeAttackArmHealth controller message writes this value.
	/// </summary>
	public float SqueezeAttackArmHealth;
	/// <summary>
	/// Collects the already-scaled damage taken during arena state 6. Nothing in this class resets
	/// it.
	/// </summary>
	public float DamageTakenDuringSqueezeAttack;

	private float _waitDurationBeforeSqueezeAttack;
	private float _squeezeAttackArmSpeed;
	/// <summary>
	/// Holds its default of 0 until the squeeze ramp starts, so damage taken in arena state 6
	/// before then scales to zero.
	/// </summary>
	private float _squeezeDamageMultiplier;

	public Vector3 IdlePosition;

	public bool SpawnGroundParticles;
	public bool Squeezing;

	private static readonly List<EntityWrapper> EntityReuseList = [];
	/// <summary>
	/// This field is static, so both arms share one cooldown, and every arm instance's Update
	/// decrements it.
	/// </summary>
	public static float HurtSoundCooldown;

	public override void EntityInitialize()
	{
		string side = Parameters.GetString("side", "left");
		Side = side == "left" ? 0 : 1;

		Entity.NoEntityCollision = false;
		Entity.TerrainStepHeight = -100f;

		ServerCyclopsArmController.SetPhase2Collision(Entity, Side == 0);

		base.EntityInitialize();

		// The arm starts hidden.
		Entity.Visible = false;
	}

	/// <summary>
	/// Call this before the squeeze state runs. The squeeze reads the idle positions of both arms
	/// and uses the wait and speed values stored here.
	/// </summary>
	public void Setup(CyclopsArenaController arenaController, Vector3 idlePosition, float waitDurationBeforeSqueezeAttack,
		float squeezeAttackArmSpeed)
	{
		Arena = arenaController;
		IdlePosition = idlePosition;
		_waitDurationBeforeSqueezeAttack = waitDurationBeforeSqueezeAttack;
		_squeezeAttackArmSpeed = squeezeAttackArmSpeed;
	}

	public override BM.StateMachine CreateStateMachine()
	{
		// Only phase2 and phase5 have substates. The top-level phases go from 1 through 5 in
		// order, and no transition leads back.
		BM.StateMachine stateMachine = new BM.SMBuilder()
			.Branch("base", out BM.State baseState)
				.Leaf("phase1", out BM.State p1)
				.Branch("phase2", out BM.State p2)
					.Leaf("idle", out BM.State p2_idle)
					.Leaf("slamAttack", out BM.State p2_slamAttack)
					.End()
				.Leaf("phase3", out BM.State p3)
				.Leaf("phase4", out BM.State p4)
				.Branch("phase5", out BM.State p5)
					.Leaf("squeeze", out BM.State p5_squeeze)
					.Leaf("idle", out BM.State p5_idle)
					.End()
				.End()
			.Build();

		// Phase 3 passes Side == 1 to the collider setup, while initialization passed Side == 0
		// for phase 2.
		p3.EnterBehaviorTree = BM.BTBuilderPool.Get()
				.Leaf(new BM.CustomVoid((context, _, _) =>
				{
					ServerCyclopsArmController.SetPhase3Collider(context.Entity, Side == 1);
				}))
			.Build();

		p3.ExitBehaviorTree = BM.BTBuilderPool.Get()
				.Leaf(new BM.CustomVoid(() =>
				{
					Entity.RemoveFlag(Component.PlayerCollider);
				}))
			.Build();

		// The slam timeline runs like this: the hand-raise sound plays; 0.3 s later the player
		// collider is dropped and the hand is tinted grey; the raise finishes at 2.1 s; after
		// another 0.55 s the smash sound plays and particles start; finally the collider comes
		// back. Running at the end keeps the tree from completing, so the arm holds here until the
		// server moves it to idle.
		p2_slamAttack.UpdateBehaviorTree = BM.BTBuilderPool.Get()
				.Composite(new BM.Sequence())
					.Leaf(new BM.CustomVoid(() =>
					{
						SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/cyclops/cyclops_handraise");
					}))
					.Composite(new BM.ParallelSequence(requireAll: true))
						.Leaf(new BM.Wait(2.1f))
						.Composite(new BM.Sequence())
							.Leaf(new BM.Wait(0.3f))
							.Leaf(new BM.CustomVoid(() =>
							{
								Entity.RemoveFlag(Component.PlayerCollider);
								Entity.Color = new Vector4(0.66f, 0.66f, 0.66f, 1f).ToColor();
							}))
						.End()
					.End()
					.Leaf(new BM.Wait(0.4f))
					.Leaf(new BM.Wait(0.15f))
					.Leaf(new BM.CustomVoid(() =>
					{
						SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/cyclops/cyclops_handsmash");
						SpawnGroundParticles = true;
					}))
					.Composite(new BM.ParallelSequence(requireAll: false))
						.Leaf(new BM.Wait(0.1f))
						.Leaf(new BM.CustomVoid(() =>
						{
							VfxPlayer.PlayScreenShake(1f, 0.25f);
						}))
					.End()
					.Leaf(new BM.CustomVoid(() =>
					{
						Entity.SetFlag(Component.PlayerCollider);
					}))
					.Leaf(new BM.Wait(0.6f))
					.Leaf(new BM.Running())
				.End()
				.Build();

		// Restores the particle flag and the tint even when the slam is left partway through.
		p2_slamAttack.ExitBehaviorTree = BM.BTBuilderPool.Get()
				.Leaf(new BM.CustomVoid(() =>
				{
					SpawnGroundParticles = false;
					Entity.Color = Vector4.One.ToColor();
				}))
			.Build();

		p5_squeeze.UpdateBehaviorTree = BM.BTBuilderPool.Get()
				.Composite(new BM.Sequence())
					.Leaf(new BM.CustomVoid(() =>
					{
						// The value goes into the blackboard because the Wait below reads its
						// duration by key.
						Blackboard.SetValue("WaitDurationBeforeSqueeze", _waitDurationBeforeSqueezeAttack);
					}))
					.Leaf(new BM.Wait("WaitDurationBeforeSqueeze"))
					.Leaf(new BM.Custom((context, _, _) =>
					{
						Entity.NoEntityCollision = true;
						Entity.SetFlag(Component.Grabbed);
						Entity.SetFlag(Component.PlayerCollider);
						// The 80-unit width matches the handDiameter that the next leaf uses to
						// compute the squeeze distance.
						Entity.Shape = new CollisionRectangle(80f, 500f)
						{
							Weight = 1000f,
							Height3D = 32f,
						};
						context.Entity.Immovable = false;

						return Node.Status.Success;
					}))
					.Leaf(new BM.Custom((context, blackboard, _) =>
					{
						CyclopsArenaController? arena = Arena;
						// Failure ends the sequence here, so with either arm missing, Squeezing is
						// never set and the arm never moves.
						if (arena?.LeftArm == null)
							return Node.Status.Failure;

						if (arena.RightArm == null)
							return Node.Status.Failure;

						Vector3 thisIdlePosition = IdlePosition;
						Vector3 otherHandIdlePosition = Side == 0 ? arena.RightArm.IdlePosition : arena.LeftArm.IdlePosition;

						float dist = Vector3.Distance(thisIdlePosition, otherHandIdlePosition);
						float handDiameter = 80f;
						// Each arm covers half of the gap left after subtracting one hand width.
						// For example, idle positions 400 apart give (400 - 80) / 2 = 160 per arm,
						// which leaves the centres 80 apart.
						float squeezeDistance = (dist - handDiameter) / 2f;

						// The left arm moves right and the right arm moves left, so the two arms
						// close toward each other.
						Vector3 squeezeTargetPosition = Side == 0 ? thisIdlePosition + Vector3.Right * squeezeDistance : thisIdlePosition + Vector3.Left * squeezeDistance;

						Entity.NoEntityCollision = true;

						// The duration is distance divided by speed, so 160 at speed 80 gives 2 s.
						// Abs keeps the duration positive when the idle positions are closer than
						// 80 and squeezeDistance comes out negative.
						arena.Body.SetupSqueeze(Math.Abs(squeezeDistance / _squeezeAttackArmSpeed));

						blackboard.SetValue("SqueezeTargetPosition", squeezeTargetPosition);
						blackboard.SetValue("SqueezeArmSpeed", _squeezeAttackArmSpeed);

						Squeezing = true;

						return Node.Status.Success;
					}))
					.Composite(new BM.ParallelSequence(requireAll: false))
						.Leaf(new BM.MoveToPosition("SqueezeTargetPosition", "SqueezeArmSpeed"))
						.Leaf(new BM.Custom((context, _, _) =>
						{
							CyclopsArenaController? arena = Arena;
							// While the arena state is below 8, or the arena is missing, the arm
							// keeps ignoring entity collision. From state 8 onward, entity
							// collision is turned back on.
							if (arena is not { State: >= 8 })
								return Node.Status.Success;

							context.Entity.NoEntityCollision = false;

							return Node.Status.Success;
						}))
						.Composite(new BM.Sequence())
						.Leaf(new BM.CustomVoid(() =>
						{
							// The multiplier steps through 17 values, from 0.2 up to 3, holding
							// each one for 2 s. That makes 34 s in total, and after that it stays
							// at 3.
							_squeezeDamageMultiplier = 0.2f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 0.3f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 0.4f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 0.5f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 0.6f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 0.8f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 1f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 1.2f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 1.4f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 1.6f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 1.8f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 2f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 2.2f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 2.4f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 2.6f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 2.8f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.Leaf(new BM.CustomVoid(() =>
						{
							_squeezeDamageMultiplier = 3f;
						}))
							.Leaf(new BM.Wait(2.0f))
						.End()
					.End()
					.Leaf(new BM.CustomVoid(() =>
					{
						// This runs only after the parallel block finishes, so Squeezing stays
						// true for the whole move and ramp.
						Squeezing = false;
					}))
				.End()
				.Build();

		ref BM.Transition p1_p2 = ref p1.AddTransition(p2);
		ref BM.Transition p2_idle_ss = ref p2_idle.AddTransition(p2_slamAttack);
		ref BM.Transition p2_slamAttack_idle = ref p2_slamAttack.AddTransition(p2_idle);

		ref BM.Transition p2_p3 = ref p2.AddTransition(p3);
		ref BM.Transition p3_p4 = ref p3.AddTransition(p4);
		ref BM.Transition p4_p5 = ref p4.AddTransition(p5);

		ref BM.Transition p5_squeeze_idle = ref p5_squeeze.AddTransition(p5_idle);

		// Each condition checks for a server-pending transition to that exact target, so the arm
		// only follows the server's state and never decides a phase on its own.
		p1_p2.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p2));
		p2_idle_ss.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p2_slamAttack));
		p2_slamAttack_idle.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p2_idle));
		p2_p3.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p3));
		p3_p4.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p4));
		p4_p5.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p5));
		p5_squeeze_idle.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(p5_idle));

		p1_p2.OnTransitionBT = BM.BTBuilderPool.Get()
				.Leaf(new BM.Custom((_, _, _) =>
				{
					// This blocks the move into phase 2 until the arena reaches state 3. A null
					// arena keeps it blocked.
					return Arena is not { State: >= 3 } ? Node.Status.Running : Node.Status.Success;
				}))
			.Build();

		return stateMachine;
	}

	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);

		// The cooldown keeps falling below zero between hits. OnDamaged only checks whether it is
		// negative.
		HurtSoundCooldown -= Entity.Fdt;

		MovePlayerOutUnderHand();

		if (SpawnGroundParticles && Arena != null)
		{
			// The anchor offset depends on the side. The left spawn area is 232 by 240, and the
			// right is 232 by 256.
			Vector2 hillPolygonPosition = Arena.Entity.Position2 +
			                              (Side == 1 ? new Vector2(8f, 16f) : new Vector2(-232f, 32f));
			RectangleF spawnArea = Side == 0
				? new RectangleF(hillPolygonPosition, new Vector2(232f, 16f * 15))
				: new RectangleF(hillPolygonPosition, new Vector2(232f, 16f * 16));

			EffectHelper.SpawnParticles(Entity.Fdt, 60f, () =>
			{
				FallingRockProjectileController.SpawnFloorParticles(spawnArea, 2);
			});
		}
	}

	private void MovePlayerOutUnderHand()
	{
		// Pushing happens only in arena states 2 through 4, and only while the hand is solid to
		// the player and shaped as a polygon.
		if (Arena is not { State: >= 2 and <= 4 })
			return;

		if (!Entity.Mask.HasFlags(Component.PlayerCollider))
			return;

		if (Entity.NoEntityCollision)
			return;

		// The rectangle used for the squeeze fails this test, so no push happens during the
		// squeeze.
		if (Entity.Shape is not CollisionPolygon polygon)
			return;

		EntityWrapper? player = Globals.Game.Player;

		if (player is null or { Removed: true })
			return;

		if (player.HeightFromFloor > 1f)
			return;

		// This is the hand's own bounding box. It serves as a cheap reject before the exact
		// polygon test.
		RectangleF playerBoundingBox = Entity.Shape.GetBoundingBoxRectangle(Entity.Position2);
		if (!playerBoundingBox.Contains(player.Position2))
			return;
		// The player's position is moved into the polygon's local space by subtracting both the
		// entity position and the polygon offset.
		if (!LinearAlgebra.PointInPolygon(player.Position2 - Entity.Position2 - polygon.Offset, polygon.Points))
			return;

		if (Side == 0)
		{
			// In arena state 3 the push origin sits near the hand. Otherwise it lies further out
			// and up. The player is moved 10 units per frame directly away from that origin.
			Vector2 origin = Entity.Position2 + (Arena.State == 3 ? new Vector2(20f, -32f) : new Vector2(-100f, -80f));
			Vector2 dirVector = (player.Position2 - origin).NormalizeReturnSafe();

			player.Position2 += dirVector * 10f;

			// A player with the Locomotion flag only gets the 10-unit nudge. Everyone else also
			// gets a short knockback of strength 64.
			if (player.Mask.HasFlags(Component.Locomotion))
				return;

			player.Knockback(new Vector3(dirVector * 64f, 0f), 0.1f);
		}
		else
		{
			// This mirrors the left-side origin offsets along x.
			Vector2 origin = Entity.Position2 + (Arena.State == 3 ? new Vector2(-20f, -32f) : new Vector2(100f, -80f));
			Vector2 dirVector = (player.Position2 - origin).NormalizeReturnSafe();

			player.Position2 += dirVector * 10f;

			if (player.Mask.HasFlags(Component.Locomotion))
				return;

			player.Knockback(new Vector3(dirVector * 64f, 0f), 0.1f);
		}
	}

	public override void OnDamaged(DamageResult damageResult)
	{
		// Zero or negative damage plays no sound and adds nothing to the squeeze total.
		if (damageResult.TotalDamageTaken <= 0f)
			return;

		// The hurt sound plays only for player-caused hits while the armor aura is absent, and at
		// most once per 0.5 s across both arms.
		if (!AuraManager.EntityHasAura("aura:cyclops_hand:armor", Entity) && PlayerHelper.IsPlayer(damageResult.SourceEntity) && HurtSoundCooldown < 0f)
		{
			HurtSoundCooldown = 0.5f;
			SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/cyclops/cyclops_hurt_above");
		}

		if (Arena == null)
			return;

		if (Arena.State == 6)
		{
			// This scales the result in place, so anything that reads it later sees the reduced
			// value. For example, 100 damage at a multiplier of 0.4 adds 40.
			damageResult.TotalDamageTaken *= _squeezeDamageMultiplier;
			DamageTakenDuringSqueezeAttack += damageResult.TotalDamageTaken;
		}
	}

	public override void ReceiveEntityControllerMessage(object roughMessage)
	{
		base.ReceiveEntityControllerMessage(roughMessage);

		if (roughMessage is not CyclopsArmMessage controllerMessage)
			return;

		// This is the only message type handled here. Any other CyclopsArmMessage type throws.
		if (controllerMessage.Type == CyclopsArmMessageTypes.SqueezeAttackArmHealth)
		{
			SqueezeAttackArmHealth = controllerMessage.Float;
		}
		else
		{
			throw new ArgumentOutOfRangeException();
		}
	}

	public override void ReceiveEntityVfxMessage(byte vfx)
	{
		// VFX id 1 adds full camera trauma, and every other id is ignored.
		if (vfx is 0x1)
		{
			Globals.Game.Camera.AddTrauma(1d);
		}
	}

	public override void BeforeRender()
	{
	}

	public override (string text, Color? color) GetToolTip(System.Text.StringBuilder tooltipBuilder)
	{
		// Returns an empty tooltip with no colour.
		return (string.Empty, null);
	}
}
