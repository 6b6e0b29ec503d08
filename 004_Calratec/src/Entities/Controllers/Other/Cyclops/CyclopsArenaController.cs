/*
 * Runs the client side of a multi-part cyclops boss arena. A hierarchical behavior machine moves
 * through inactive, active, five phases and dead, and each step waits for the server to have that
 * transition pending. The numeric State and Timer are copied in by ReceiveSync, and Update uses
 * State to pick the music parameter and to decide when to re-link the eye. Every frame the
 * controller scans the entity system to find the body, arms, eye and pop-out eye and wires them to
 * each other. It also bounces the pop-out eye off the hole and the entrance, prunes particles
 * around the hole, draws and explodes a rock pile while the world is locked, and plays a timed
 * chain of explosions on death.
 */
using System;
using System.Text;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using Calratec.Combat;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using ObteRa.Entities.ControllerSets.Cyclops;
using ObteRa.Entities.Controllers;
using ObteRa.MessageModels.RobotBoss;
using ObteRa.Models.Boss;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using BehaviorMachine;

namespace Calratec.Entities.Controllers.Other.Cyclops
{
    using BM = global::BehaviorMachine;

    /// <summary>
    /// State and Timer are inherited; in the shown code only ReceiveSync and Reset write them, so
    /// the switch in Update reflects the last synced or reset value.
    /// </summary>
    public class CyclopsArenaController : ServerBehaviorMachineController
    {
        /// <summary>
        /// The server's arena states that the client names: phase 2, where the hands come up and
        /// squeeze, begins at state 3 (see the phase 1 to phase 2 transition).
        /// </summary>
        public static class CyclopsState
        {
            public const int TwoFingers = 3;
        }

        /// <summary>
        /// These references are never created here; the SetUp methods fill them by scanning every
        /// entity wrapper for a matching controller type, and a later match in the same scan
        /// replaces an earlier one.
        /// </summary>
        [Unmanaged]
        public CyclopsEyeController Eye;
        [Unmanaged]
        public CyclopsBodyController Body;
        [Unmanaged]
        public CyclopsPopOutEyeController PopOutEye;
        [Unmanaged]
        public CyclopsArmController LeftArm;
        [Unmanaged]
        public CyclopsArmController RightArm;
        /// <summary>
        /// Frames 1 and 2 of this 48x48 sheet make up the rock pile that BeforeRender draws over
        /// the entrance while the world is locked.
        /// </summary>
        public static readonly SpriteSheet FallingRockSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/boss/cyclops/cyclops_fallingrocks", 48, 48);


        /// <summary>
        /// Holds the last value sent to the music system, so SetMusicParameterValue only sends on a
        /// change; because it starts at 0, a first request for 0 sends nothing.
        /// </summary>
        [Unmanaged] 
        int _musicParameterValue;
        float _baseDamageToTriggerSlamAttack;
        float _damageToTriggerSlamAttack;
        float _slamAttackHeight;
        /// <summary>
        /// Forced to 0 in EntityInitialize and handed, with the arm speed, to each arm's Setup when
        /// that arm is found.
        /// </summary>
        float _waitDurationBeforeSqueezeAttack;
        float _squeezeAttackArmSpeed;
        /// <summary>
        /// Both timers grow by Entity.Fdt only while UpdateDeathExplosions runs with a body
        /// present, and Reset does not clear them.
        /// </summary>
        float _deathTimer;
        float _explosionTimer;
        /// <summary>
        /// Holds the last world-locked flag seen by Update, so the entrance explosions play once
        /// per change, on locking and again on unlocking.
        /// </summary>
        bool _playedEntranceBlockVfx;
	    /// <summary>
	    /// Each missing parameter key falls back to 0, so an arena without
	    /// "squeeze_attack_arm_speed" passes speed 0 to both arms.
	    /// </summary>
	    public override void EntityInitialize()
	    {
		    _baseDamageToTriggerSlamAttack = Parameters.GetFloat("base_damage_to_trigger_slam_attack", 0);
		    _slamAttackHeight = Parameters.GetFloat("slam_attack_height", 0);
		    _waitDurationBeforeSqueezeAttack = 0;
		    _squeezeAttackArmSpeed = Parameters.GetFloat("squeeze_attack_arm_speed", 0);
			base.EntityInitialize();
	    }

	    /// <summary>
	    /// The out variable named active holds the "base" branch, and unactive holds the "active"
	    /// branch that contains the phases; the wiring below uses those names as they stand.
	    /// </summary>
	    public override BM.StateMachine CreateStateMachine()
        {
            var sm = new BM.SMBuilder()
				.Branch("base", out var active, 0, 0)
				.Leaf("inactive", out var inactive, 1, 0)
				.Branch("active", out var unactive, 0, 0)
					.Branch("phase1", out var phase1, 1, 0)
						.Leaf("phaseA", out var phase1A, 1, 0)
						.Leaf("phaseB", out var phase1B, 1, 0)
						.Leaf("phaseC", out var phase1C, 1, 0)
					.End()
					.Leaf("phase2", out var phase2, 1, 0)
					.Leaf("phase3", out var phase3, 1, 0)
					.Branch("phase4", out var phase4, 1, 0)
						.Leaf("phaseA", out var phase4A, 1, 0)
						.Leaf("phaseB", out var phase4B, 1, 0)
					.End()
					.Leaf("phase5", out var phase5, 1, 0)
					.Leaf("dead", out var dead, 0, 0)
				.End()
			.End().Build();


            //---------------------------------------------------------------
            unactive.EnterBehaviorTree = BM.BTBuilderPool.Get()
				.Leaf(new BM.Custom(((context, blackboard, _) =>
				{
					// Entering the active branch zeroes State and Timer before the first sync,
					// then links every eye controller currently present.
					Reset();
					SetUpEye();
				
					return BM.Node.Status.Success;
				})))
			.Build();
            // The three phase-1 leaves form a loop A→B→C→A, and each step is taken only when the
            // server has that exact sub-state pending.
            phase1A.AddTransition(phase1B).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase1B));
            phase1B.AddTransition(phase1C).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase1C));
            phase1C.AddTransition(phase1A).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase1A));


			//---------------------------------------------------------------
			phase2.EnterBehaviorTree = BM.BTBuilderPool.Get()
				.Leaf(new BM.Custom(((context, blackboard, _) =>
				{
					// SetUpBody returns at once if a live body is already linked, so entering
					// phase 2 after the phase-1 transition has found the body costs only that
					// check.
					SetUpBody();
				
					return BM.Node.Status.Success;
				})))
				.Build();


            //---------------------------------------------------------------
			phase3.EnterBehaviorTree = BM.BTBuilderPool.Get()
				.Leaf(new BM.Custom(((context, blackboard, _) =>
				{
					SetUpPopOutEye();

					return BM.Node.Status.Success;
				})))
				.Build();
            // Phase 4 toggles between its two leaves in both directions, each toggle gated on the
            // server.
            phase4A.AddTransition(phase4B).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase4B));
            phase4B.AddTransition(phase4A).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase4A));
            
            
            //--------------------------------------------------
            phase5.UpdateBehaviorTree = BM.BTBuilderPool.Get()
	            .Leaf(new BM.Custom((((context, blackboard, _) =>
		            {
			            // Phase 5 only reports Success each tick; all work there comes from Update
			            // and from the transition to dead.
			            return BM.Node.Status.Success;
		            }))))
	            .Build();



	        //---------------------------------------------------------------
	        dead.EnterBehaviorTree = BM.BTBuilderPool.Get()
		        .Leaf(new BM.CustomVoid((((context, blackboard, _) =>
			        {
				        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_death");
				        // The arm with less health is the one the body treats as having died; with
				        // left at 10 and right at 40 LeftArmDied is true, and with equal health it
				        // is false.
				        if (LeftArm != null && RightArm != null && Body != null)
				        {
					        Body.LeftArmDied = LeftArm.Entity.Health < RightArm.Entity.Health;
				        }

				        // Deletion goes through the null-conditional so an arm that was never
				        // found is skipped, and the field is cleared afterwards.
				        LeftArm?.Entity.Delete();
				        LeftArm = null;
			            RightArm?.Entity.Delete();
			            RightArm = null;
			        }))))
		        .Build();
	        // Runs every tick in the dead state, and UpdateDeathExplosions times its stages from
	        // the frame delta.
	        dead.UpdateBehaviorTree = BM.BTBuilderPool.Get()
		        .Leaf(new BM.Custom((((context, blackboard, _) =>
			        {
				       UpdateDeathExplosions();
			
				        return BM.Node.Status.Success;
			        }))))
		        .Build();


			//---------------------------------------------------------------
			ref var activationTransition = ref inactive.AddTransition(unactive);
			// Leaving inactive depends only on the server having the active branch pending.
			activationTransition.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(unactive));
            ref var phase1ToPhase2Transition = ref phase1.AddTransition(phase2);
            phase1ToPhase2Transition.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase2));
            // Phases 2 to dead form a straight chain with no way back, and each link is gated on
            // the server's pending state.
            phase2.AddTransition(phase3).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase3));
            ref var phase3ToPhase4Transition = ref phase3.AddTransition(phase4);
            phase3ToPhase4Transition.Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase4));
            phase4.AddTransition(phase5).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(phase5));
            phase5.AddTransition(dead).Condition = BM.ConditionHelper.Leaf(new IsServerStateTransitionPending(dead));

			//---------------------------------------------------- Transitions ------------------------------------
			// ActivationEvent
			activationTransition.OnTransitionBT =
		        BM.BTBuilderPool.Get()
					.Leaf(new BM.CustomVoid((() =>
			        {
			            // Played once, on the activation transition, together with a short screen
			            // shake.
			            Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_roar_intro");
				        VfxPlayer.PlayScreenShake(0.1f, 0.5f);
		            })))
					.Build();


			// A sequence whose first leaf retries every tick until both arms are linked, and whose
			// second leaf then holds until the synced State reaches 3.
			phase1ToPhase2Transition.OnTransitionBT =
				BM.BTBuilderPool.Get()
				       .Composite(new BM.Sequence())
					          .Leaf(new BM.Custom(((context, blackboard, _) =>
					          {
						          SetUpBody();
						          TrySetUpLeftArm();
						          TrySetUpRightArm();
	
						          // With the left arm found and the right arm still null this
						          // returns Running, so the next tick rescans; only when both are
						          // set does the sequence move on.
						          return LeftArm == null || RightArm == null ? BM.Node.Status.Running : BM.Node.Status.Success;
					          })))
			                  .Leaf(new BM.Custom((context, blackboard, _) =>
			                  {
				                  // State changes here only through ReceiveSync, so this leaf
				                  // keeps the sequence Running until a sync message carries 3.
				                  return State == 3
					                  ? BM.Node.Status.Success
					                  : BM.Node.Status.Running;
			                  }))
			                  .End()
			       .Build();

			phase3ToPhase4Transition.OnTransitionBT =
				BM.BTBuilderPool.Get()
				       .Composite(new BM.Sequence())
					          .Leaf(new BM.Custom(((context, blackboard, _) =>
					          {
						          // The sequence finishes only when the synced State is 5 and the
						          // current eye's entity exists and is not removed; then SetUpEye
						          // rescans and re-runs Setup on the eye.
						          if (State == 5)
						          {
							          var eye = Eye;
							          if (eye != null)
							          {
								          var entity = eye.Entity;
								          if (entity != null && !entity.Removed)
								          {
									          SetUpEye();
									          return BM.Node.Status.Success;
								          }
							          }
						          }

						          return BM.Node.Status.Running;
					          })))
			                  .End()
			                  .Build();

            return sm;
        }

        /// <summary>
        /// Overwrites both values as they come, with no ordering check, so an older message can
        /// move State backwards.
        /// </summary>
        public void ReceiveSync(SyncCyclopsArenaMessage msg)
        {
	        State = msg.State;
	        Timer = msg.Timer;
        }
        public void Reset()
        {
	        Timer = 0;
	        State = 0;
        }

        /// <summary>
        /// Has no early return, so every call repeats Setup on each eye controller found; Update
        /// calls it on every frame while State is 5.
        /// </summary>
        public void SetUpEye()
        {
	        foreach (var entity in Entity.System.GetEntityWrappers())
	        {
		        if (entity.Mask.HasFlags(Component.Controller))
		        {
			        if (entity.Controller is CyclopsEyeController eye)
			        {
				        Eye = eye;

				        Eye.Setup(this);
			        }
		        }
	        }
        }
        
		/// <summary>
		/// Returns early while the linked body is alive. Otherwise it scans, keeps the last body
		/// found, and passes any arms already linked, so the arm-body link holds whichever of the
		/// two was found first.
		/// </summary>
		public void SetUpBody()
		{
			var body = Body;
			if (body != null)
			{
				var entity = body.Entity;
				if (entity != null && !entity.Removed)
				{
					return;
				}
			}

			foreach (var entity in Entity.System.GetEntityWrappers())
			{
				if (entity.Mask.HasFlags(Component.Controller))
				{
					if (entity.Controller is CyclopsBodyController body2)
					{
						Body = body2;
						if (LeftArm != null)
						{
							Body.LeftArm = LeftArm;
						}
						if (RightArm != null)
						{
							Body.RightArm = RightArm;
						}
					}
				}
			}
		}


		/// <summary>
		/// An arm controller counts as the left arm when its Side is 0. Its target is the arena
		/// position plus the shared body target offset plus the left-arm offset, and Setup runs
		/// only when a new arm is picked up.
		/// </summary>
		public void TrySetUpLeftArm()
		{
			var arm = LeftArm;
			if (arm != null)
			{
				var entity = arm.Entity;
				if (entity != null && !entity.Removed)
				{
					return;
				}
			}

			foreach (var entity in Entity.System.GetEntityWrappers())
			{
				if (entity.Mask.HasFlags(Component.Controller))
				{
					if (entity.Controller is CyclopsArmController arm2 && arm2.Side == 0)
					{
						LeftArm = arm2;
						LeftArm.Setup(this, Entity.Position + ServerCyclopsArenaController.BodyTargetOffset + ServerCyclopsArenaController.LeftArmOffset, _waitDurationBeforeSqueezeAttack, _squeezeAttackArmSpeed);
						// Body may still be null here; the arm is then linked to the body when the
						// body is found in SetUpBody.
						if (Body != null)
						{
							Body.LeftArm = arm2;
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors TrySetUpLeftArm for Side 1, using the right-arm offset.
		/// </summary>
		public void TrySetUpRightArm()
		{
			var arm = RightArm;
			if (arm != null)
			{
				var entity = arm.Entity;
				if (entity != null && !entity.Removed)
				{
					return;
				}
			}

			foreach (var entity in Entity.System.GetEntityWrappers())
			{
				if (entity.Mask.HasFlags(Component.Controller))
				{
					if (entity.Controller is CyclopsArmController arm2 && arm2.Side == 1)
					{
						RightArm = arm2;
						RightArm.Setup(this, Entity.Position + ServerCyclopsArenaController.BodyTargetOffset + ServerCyclopsArenaController.RightArmOffset, _waitDurationBeforeSqueezeAttack, _squeezeAttackArmSpeed);
						if (Body != null)
						{
							Body.RightArm = arm2;
						}
					}
				}
			}
		}

        /// <summary>
        /// Like SetUpEye it rescans and re-runs Setup every time; it is called on entering phase 3.
        /// </summary>
        public void  SetUpPopOutEye()
        {
	        foreach (var entity in Entity.System.GetEntityWrappers())
	        {
		        if (entity.Mask.HasFlags(Component.Controller))
		        {
			        if (entity.Controller is CyclopsPopOutEyeController popOutEye)
			        {
				        PopOutEye = popOutEye;
				        PopOutEye.Setup(this);
			        }
		        }
	        }
        }

        /// <summary>
        /// The parts are relinked on every frame after the base update, so a body or arm spawned
        /// later, or one whose entity was removed, is picked up without any phase change.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
	        base.Update(gameTime);
	        
	        
	        SetUpBody();
	        TrySetUpLeftArm();
	        TrySetUpRightArm();
	        // Maps the synced State to the music "Transition" value: 1, 2, 7 give 0; 3, 8 give 1;
	        // 4, 9 give 2; 5, 6, 10–12 give 3; 13 gives 4. Any other State, such as 0, keeps the
	        // last value sent.
	        switch (State)
	        {
				case 1:
				case 2:
				case 7:
					SetMusicParameterValue(0);
					break;
				case 3:
				case 8:
					SetMusicParameterValue(1);
					break;
				case 4:
				case 9:
					SetMusicParameterValue(2);
					break;
				case 5:
				case 6:
				case 10:
				case 11:
				case 12:
					SetMusicParameterValue(3);
					break;
				case 13:
					SetMusicParameterValue(4);
					break;
	        }

	        if (State == 5)
	        {
		        SetUpEye();
	        }

	        // The predicate returns true only for entities whose controller is the arena, body,
	        // arm, phase-2 laser or eye, and false for any entity without a controller.
	        ServerCyclopsArenaController.SharedHandleHoleCollision(Entity, OnEntityInHole, entity =>
	        {
		        if (!entity.Mask.HasFlags(Component.Controller))
		        {
			        return false;
		        }

		        var c = entity.Controller;
		        if (c is CyclopsArenaController || c is CyclopsBodyController || c is CyclopsArmController || c is CyclopsLaserPhase2Controller || c is CyclopsEyeController)
		        {
			        return true;
		        }

                return false;
	        });

			// With no active boss fight for the current world this counts as unlocked, so the
			// entrance is not checked and no rocks are drawn.
			var worldLocked = GetBossFightModel()?.WorldLocked ?? false;
			if (worldLocked)
			{
				ServerCyclopsArenaController.SharedHandleEntranceCollision(Entity, OnEntityInEntrance);
			}

			if (_playedEntranceBlockVfx != worldLocked)
			{
				_playedEntranceBlockVfx = worldLocked;
                PlayEntranceBlockVfx();
			}
		}

        /// <summary>
        /// Only pop-out eyes react; each one is bounced off the hole around the given center point
        /// and plays its bounce sound.
        /// </summary>
        private void OnEntityInHole(EntityWrapper entity, Vector2 holeCollisionCenter)
        {
	        if (!entity.Mask.HasFlags(Component.Controller))
	        {
		        return;
	        }
	        
	        if (entity.Controller is CyclopsPopOutEyeController popOutEye)
	        {
		        popOutEye.SharedCyclopsPopOutEyeBehavior.HoleBounce(entity, holeCollisionCenter);
                popOutEye.BounceSound();
	        }
        }

        /// <summary>
        /// The same as OnEntityInHole, but it uses the entrance bounce.
        /// </summary>
        private void OnEntityInEntrance(EntityWrapper entity, Vector2 holeCollisionCenter)
        {
	        if (!entity.Mask.HasFlags(Component.Controller))
	        {
		        return;
	        }
	        
	        if (entity.Controller is CyclopsPopOutEyeController popOutEye)
	        {
		        popOutEye.SharedCyclopsPopOutEyeBehavior.EntranceBounce(entity, holeCollisionCenter);
                popOutEye.BounceSound();
	        }
        }

        /// <summary>
        /// Keeps particles only in a ring around a point 320 units below the arena in Y. Squared
        /// distances are compared against 405² and 600², and against 580² for colliding particles
        /// standing on a floor above 0.
        /// </summary>
        public static void RemoveParticlesInHole(EntityWrapper arenaEntity)
        {
	        var holeBottom = arenaEntity.Position2 + new Vector2(0, -256 - 64);
	        
	        var minHoleSizeX = 405 * 405;
	        var maxHoleSizeX = 600 * 600;
	        
	        
	        var maxDroppinpSizeWhileAboveHalf = 580 * 580;
	        
	        // Walks every slot up to the highest active index and skips empty slots, whose mask is
	        // None.
	        for (var i = 0; i < ParticleSystem.HighestActive; i++)
	        {
		        var particleMask = ParticleSystem.Mask[i];
		        if (particleMask == ParticleMasks.None)
		        {
			        continue;
		        }
		        var position = ParticleSystem.Position[i].Vector;

		        // A moving particle at height 1.3 or more that is more than 0.005 away from its
		        // collision floor is treated as airborne and left alone. A moving particle without
		        // a collision flag is still tested.
		        if (particleMask.HasFlags(ParticleMasks.Velocity) && position.Z >= 1.3f)
		        {
			        if (particleMask.HasFlags(ParticleMasks.Collision) && Math.Abs(ParticleSystem.Collision[i].FloorHeight - position.Z) > 0.005f)
			        {
				        continue;
			        }
		        }
		        
		        var v = position.ToVector2() - holeBottom;


		        var sizeX = v.LengthSquared();
		        // A particle 500 units away gives 250000, which lies between 164025 and 360000 and
		        // stays. One 590 away on a raised floor gives 348100, which is over 336400 and is
		        // removed.
		        if (sizeX < minHoleSizeX || sizeX > maxHoleSizeX || (particleMask.HasFlags(ParticleMasks.Collision) && ParticleSystem.Collision[i].FloorHeight > 0f && sizeX > maxDroppinpSizeWhileAboveHalf))
		        {
			        ParticleSystem.RemoveParticle(i);
		        }
	        }
        }

        /// <summary>
        /// Particles are pruned before anything is drawn on every frame. While the world is locked,
        /// nine rocks in two rows are drawn 280 units down in Y from the arena, with frames 1 and 2
        /// alternating.
        /// </summary>
        public override void BeforeRender()
        {
	        base.BeforeRender();
	        
	        RemoveParticlesInHole(Entity);
	        if (GetBossFightModel()?.WorldLocked ?? false)
	        {
		        var pos = Entity.Position + new Vector3(0, 35 * 8, 0);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 26, -7) + new Vector3(-58, -7, 0), FallingRockSpriteSheet, 2);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 26, -7) + new Vector3(-29, -3, 0), FallingRockSpriteSheet, 1);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 26, -7), FallingRockSpriteSheet, 2);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 26, -7) + new Vector3(29, -3, 0), FallingRockSpriteSheet, 2);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 26, -7) + new Vector3(58, -7, 0), FallingRockSpriteSheet, 1);
		        
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 49, -7) + new Vector3(-41, -7, 0), FallingRockSpriteSheet, 1);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 49, -7) + new Vector3(-2 * 8, -3, 0), FallingRockSpriteSheet, 2);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 49, -7) + new Vector3(11, -1, 0), FallingRockSpriteSheet, 1);
		        DeferredRenderer.DrawSprite(pos + new Vector3(0, 49, -7) + new Vector3(5 * 8, -6, 0), FallingRockSpriteSheet, 2);
	        }
        }

        /// <summary>
        /// Scans all active fights each call and returns the first whose world id matches the
        /// current world, or null; Update and BeforeRender each call it once per frame.
        /// </summary>
        public BossFightModel GetBossFightModel()
        {
	        foreach (var bossFight in GameState.ActiveBossFights.Values)
	        {
		        if (bossFight.WorldId == GameState.CurrentWorld.Id)
		        {
			        return bossFight;
		        }
	        }

	        return null;
        }

        /// <summary>
        /// Code 0 adds camera trauma and a quieter rumble, 2 a short strong shake, and 3 the slam
        /// effects on both sides with a hand-smash sound; any other code does nothing.
        /// </summary>
        public override void ReceiveEntityVfxMessage(byte vfx)
        {
	        if (vfx == 0)
	        {
		        Globals.Game.Camera.AddTrauma(1);
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 0.5f);
	        }
	        else if (vfx == 2)
	        {
		        VfxPlayer.PlayScreenShake(1f, 0.1f);
		        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_cave_rumble", 1);
	        }
	        else if (vfx == 3)
	        {
		        VfxPlayer.PlayScreenShake(1f, 0.4f);
		        PlayBodyEmergyEndVfx(0);
		        PlayBodyEmergyEndVfx(1);
		        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_handsmash", 1);
            }
        }

		/// <summary>
		/// Side 0 uses the left-arm offset and a floor rectangle starting 232 units left and 32
		/// down, 232x240 in size. Side 1 starts 8 right and 16 down, 232x256. Each spawns 45 floor
		/// particles, and the slam animation is flipped for side 0.
		/// </summary>
		void PlayBodyEmergyEndVfx(int side)
		{
			var position = Entity.Position + ServerCyclopsArenaController.BodyTargetOffset + (side == 0 ? ServerCyclopsArenaController.LeftArmOffset : ServerCyclopsArenaController.RightArmOffset);
            var floorPosition = Entity.Position2 + (side == 1 ? new Vector2(1 * 8, 2 * 8) : new Vector2(-29 * 8, 4 * 8));
            
            // slam shock wave
            FallingRockProjectileController.SpawnFloorParticles2(side == 0 ?
            new RectangleF(
                floorPosition, 
                new Vector2(29 * 8, 30 * 8)
            ) :
            new RectangleF(
	            floorPosition,
                new Vector2(29 * 8, 32 * 8)
            ), 45);
			var offset = side == 0 ? new Vector3(4 * 8, 4 * 8 + 4, -4 * 8) : new Vector3(-4 * 8, 4 * 8 + 4, -4 * 8);
            
			VfxPlayer.PlaySpacAnimation(side == 0 ? "cyclops_slam_flip" : "cyclops_slam", position + offset);
			// The particle push is centered 56 units above the animation point.
			ParticleSystem.ApplyExplosion(position + offset + new Vector3(0, 0, 7 * 8), 80, 120);

        }
        /// <summary>
        /// The nine explosions sit at the same offsets as the rocks drawn in BeforeRender, but at z
        /// +16 instead of -7. Only the middle front one makes sound and light; the other eight use
        /// the silent, unlit settings.
        /// </summary>
        void  PlayEntranceBlockVfx()
        {
	        var pos = Entity.Position + new Vector3(0, 35 * 8, 0);

	        var visualExplosionData = new VisualExplosionData()
	        {
		        DrawExplosionSprites = true,
		        MakeSound = true,
		        LightColor = Vector3.One,
		        ParticleAmount = 4,
		        Screenshake = true,
		        SmokeInShockwave = true,
		        SpawnDirtParticles = true,
		        Speed = 1f,
		        Radius = 48f,
		        Strength = 20f,
		        UseLightSource = true
	        };
	        var silentUnlitVisualExplosionData = new VisualExplosionData()
	        {
		        DrawExplosionSprites = true,
		        MakeSound = false,
		        LightColor = Vector3.One,
		        ParticleAmount = 4,
		        Screenshake = true,
		        SmokeInShockwave = true,
		        SpawnDirtParticles = true,
		        Speed = 1f,
		        Radius = 48f,
		        Strength = 20f,
		        UseLightSource = false
	        };
	        
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 26, 2 * 8) + new Vector3(-58, -7, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 26, 2 * 8) + new Vector3(-29, -3, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 26, 2 * 8), visualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 26, 2 * 8) + new Vector3(29, -3, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 26, 2 * 8) + new Vector3(58, -7, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 49, 2 * 8) + new Vector3(-41, -7, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 49, 2 * 8) + new Vector3(-2 * 8, -3, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 49, 2 * 8) + new Vector3(11, -1, 0), silentUnlitVisualExplosionData);
	        VisualExplosionHelper.DoExplosion(pos + new Vector3(0, 49, 2 * 8) + new Vector3(5 * 8, -6, 0), silentUnlitVisualExplosionData);
        }

        /// <summary>
        /// Fires one visual explosion, whose heavy flag toggles several effects, then spawns
        /// falling-rock particles on a grid across the box. A size of 8 with step 4 gives 3×3×3 =
        /// 27 spawns, and (24, 5, 24) gives 7×2×7 = 98.
        /// </summary>
        public void ExplodeAt(Vector3 position, Vector3 size, float step, float radius, float strength, bool heavy = true)
        {
	        VisualExplosionHelper.DoExplosion(position, radius, strength, 1f, heavy, true, true, heavy, false, false, false, heavy,
		        Vector3.One, false, default(Vector3), 5, 10, 10f);
	        for (var x = -size.X / 2; x <= size.X / 2; x += step)
	        {
		        for (var y = -size.Y / 2; y <= size.Y / 2; y += step)
		        {
			        for (var z = -size.Z / 2; z <= size.Z / 2; z += step)
			        {
				        FallingRockProjectileController.SpawnParticlesHorizontallyDownwards(position + new Vector3(x, y, z) + Globals.ParticleRandom.NextVector3() * 2);
			        }
		        }
	        }
        }

        /// <summary>
        /// Does nothing until a body is linked, then marks it dead and lets it explode its arms
        /// from the same timers. The stages are: small explosions until 3.5 s, a pause until 4.5,
        /// one large blast before 5, a pause until 5.3, and one burst of 40 blasts before 6, after
        /// which the entity is hidden.
        /// </summary>
        void UpdateDeathExplosions()
        {
	        if (Body == null)
	        {
		        return;
	        }

	        Body.Dead = true;
	        
	        _deathTimer += Entity.Fdt;
	        _explosionTimer += Entity.Fdt;

	        Body.ExplodeArms(_deathTimer, _explosionTimer);

	        if (_deathTimer < 3.5f)
	        {
		        // The wait between small blasts is the helper's result for 0–3 s times 0.3, plus
		        // 0.1 s; for helper values between 0 and 1 it lies between 0.1 and 0.4 s.
		        if (_explosionTimer >= CandideMathHelper.From1To0Between(_deathTimer, 0, 3) * 0.3f + 0.1f)
		        {
			        _explosionTimer = 0;
			        // Each small blast lands within ±64 units in x and between 0 and 108 units in
			        // z of the arena.
			        var x = Globals.ParticleRandom.NextFloat(-64, 64);
			        var y = Globals.ParticleRandom.NextFloat(65, 65);
			        var z = Globals.ParticleRandom.NextFloat(0, 108);
			        ExplodeAt(Entity.Position + new Vector3(x, y, z), new Vector3(8), 4f, 16, 64f);
		        }
	        }
	        else if (_deathTimer < 4.5f)
	        {
		        // Holding the timer at 1 makes the large blast fire on the first frame after 4.5
		        // s; after the timer resets to 0, one second does not pass before 5 s, so it fires
		        // once.
		        _explosionTimer = 1;
	        }
	        else if (_deathTimer < 5)
	        {
		        if (_explosionTimer >= 1)
		        {
			        ExplodeAt(Entity.Position + new Vector3(0, 65, 65), new Vector3(24, 5, 24), 4f, 32, 200f);
			        _explosionTimer = 0;
		        }
	        }
	        else if (_deathTimer < 5.3f)
	        {
				_explosionTimer = 1;
	        }
	        else if (_deathTimer < 6)
	        {
		        if (_explosionTimer >= 1)
		        {
			        for (var i = 0; i < 40; i++)
			        {
				        var x = Globals.ParticleRandom.NextFloat(-88, 88);
				        var y = Globals.ParticleRandom.NextFloat(40, 40);
				        var z = Globals.ParticleRandom.NextFloat(-24, 120);
				        // Every twelfth blast is heavy (i = 0, 12, 24, 36), so the burst has four
				        // heavy and 36 light explosions; the timer is again held at 1 beforehand,
				        // so the burst fires once.
				        ExplodeAt(Entity.Position + new Vector3(x, y, z), new Vector3(8), 4f, 16, 64f, i % 12 == 0);
			        }
			        _explosionTimer = 0;
					Entity.MaskRef.RemoveFlag(Component.SuppressRendering);
					Entity.Visible = false;
				}
	        }
        }

        /// <summary>
        /// Sends the FMOD "Transition" parameter only when the value differs from the one last
        /// sent, so calling it every frame is cheap.
        /// </summary>
        void SetMusicParameterValue(int value)
        {
	        if (value == _musicParameterValue)
	        {
		        return;
	        }
	        _musicParameterValue = value;

	        Calratec.Sound.MusicAmbienceSystems.MusicSoundSystem.SetBossMusicFMODParameter(
		        new FmodParameter("Transition", _musicParameterValue)
	        );
        }
        
        
        #region TOOL TIEP

        /// <summary>
        /// Always returns an empty tooltip with no color, and the builder argument is not used.
        /// </summary>
        public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
        {
            return (string.Empty, null);
        }

        #endregion
		
    }
}
