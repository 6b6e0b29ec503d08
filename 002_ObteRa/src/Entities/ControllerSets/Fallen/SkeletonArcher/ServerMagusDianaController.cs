/*
 * Drives a ranged enemy on the server through a hierarchical state machine. Tunable values are
 * declared by the ControllerParameter attributes and read in EntityInitialize, where several are
 * scaled by the entity's weapon cooldown calculation. CreateStateMachine then bakes those values
 * into behavior-tree nodes and transitions. A root tree keeps the threatening target and two
 * attack cooldown flags on the blackboard, and the transitions read those keys to move between
 * wandering, walking home, chasing, idling, two attack sequences and fleeing. OnDamaged flags a
 * knockback from a hit the entity survives, the stun transitions read that flag, and Update clears
 * it after each base update.
 */
using BehaviorMachine;
using Microsoft.Xna.Framework;

using DorleZa.Shared.Attributes;

using BM = BehaviorMachine;
using ObteRa.Entities.Controllers;
using Shared;
using Shared.Entity.Components;
using Shared.Combat;
using DorleZa.Shared.Helpers;
using Shared.Entity;

namespace ObteRa.Entities.ControllerSets.Fallen.SkeletonArcher;

// Each attribute pairs a parameter key with a value of the type shown, and EntityInitialize reads
// the same keys back through GetFloat, GetBool, GetInt and GetString, so a renamed key here must
// be renamed there too. Some are declared as integers, such as wander_home_radius,
// normal_attack_range and los_width, yet are read as floats.
[ControllerParameter("walk_speed", 0.4f)]
[ControllerParameter("run_speed", 0.6f)]
[ControllerParameter("should_wander_home", true)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("normal_attack_spell", "magus_diana_normal_attack:0")]
[ControllerParameter("normal_attack_range", 112)]
[ControllerParameter("normal_attack_charge_duration", 0.3f)]
[ControllerParameter("normal_attack_spell_trigger_delay", 0.56f)]
[ControllerParameter("normal_attack_movement_lock_duration", 0.6f)]
[ControllerParameter("normal_attack_cooldown", 0f)]
[ControllerParameter("special_attack_spell", "magus_diana_special_attack:0")]
[ControllerParameter("special_attack_range", 112f)]
[ControllerParameter("special_attack_charge_duration", 1.5f)]
[ControllerParameter("special_attack_spell_trigger_delay", 0.512f)]
[ControllerParameter("special_attack_movement_lock_duration", 0.6f)]
[ControllerParameter("special_attack_cooldown", 5f)]
[ControllerParameter("flee_range", 168f)]
[ControllerParameter("stop_fleeing_range", 102.4f)]
[ControllerParameter("min_flee_duration", 1f)]
[ControllerParameter("max_flee_duration", 2.5f)]
[ControllerParameter("max_attacks_in_a_row", 3)]
[ControllerParameter("initial_flee_chance", 0.25f)]
[ControllerParameter("flee_chance_progression", 0.15f)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
[ControllerParameter("idle_range", 112f)]
[ControllerParameter("los_width", 6)]
[ControllerParameter("is_facing_knockback_direction_angle_threshold_deg", 180f)]
public class ServerMagusDianaController :
	ServerBehaviorMachineController
{
    // Animation ids handed to PlayAnimation and PlayAnimationMsg by the trees below. The normal
    // attack tree passes the literal 6 rather than CastForward, so changing CastForward's value
    // would not change that call.
    public static class Anim
	{
		public const byte Idle = 0;
		public const byte Walk = 1;
		public const byte Run = 2;
		public const byte Channel = 3;
		public const byte Hit = 4;
		public const byte CastUp = 5;
		public const byte CastForward = 6;
		public const byte Death = 7;
	}

	// Effect ids handed to PlayVfx at the start of each attack's cast.
	public static class Vfx
	{
        public const byte SpecialAttackVfxInHands = 0;
        public const byte NormalAttackVfxInHands = 1;
        public const byte Summon = 2;
    }

	#region Controller Parameters

	// Movement
	private float _walkSpeed;
	private float _runSpeed;
	private bool _shouldWanderHome;
	private float _wanderHomeRadius;
	// Minimum and maximum distance of a wander walk, stored as (min, max) and passed to the wander
	// tree as Item1 and Item2.
	private (float, float) _wanderDistance;
	// Minimum and maximum idle time between wander walks, passed to IdleWithRange as Item1 and
	// Item2.
	private (float, float) _wanderIdleDuration;
	// Normal Attack
	private string _normalAttackSpell = "";
	private float _normalAttackRange;
	// Time spent facing the aim point before the cast animation starts; scaled in
	// EntityInitialize.
	private float _normalAttackChargeDuration;
	// Delay from the cast animation to the projectile launch; unlike the charge, lock and cooldown
	// values it is not scaled.
	private float _normalAttackSpellTriggerDelay;
	// Time the attack sequence keeps waiting after the cast before it resets the cooldown timer
	// and can finish.
	private float _normalAttackMovementLockDuration;
    private float _normalAttackCooldown;
	// Special Attack
	private string _specialAttackSpell = "";
	private float _specialAttackRange;
	private float _specialAttackChargeDuration;
	private float _specialAttackSpellTriggerDelay;
	private float _specialAttackMovementLockDuration;
	private float _specialAttackCooldown;
	// Behavior
	private float _fleeRange;
	private float _stopFleeingRange;
	private float _minFleeDuration;
	private float _maxFleeDuration;
	// Passed with the two chance values to ExitOnChanceCondition, which is part of the check after
	// each finished attack for switching to fleeing.
	private int _maxAttacksInARow;
	private float _initialFleeChance;
	private float _fleeChanceProgression;
	// Length of the pause run on the aggroed-to-passive transition.
	private float _pauseDurationAfterLosingAggro;
	private float _idleRange;
	// Width passed to every IsInLos check between this entity and its target.
	private float _losWidth;
	// Set by OnDamaged when a surviving hit carries both stun power and knockback, read by the
	// knockback condition, and cleared in Update right after base.Update.
	private bool _wasKnockbackedThisFrame = false;
	// Direction of the last flagged knockback; IsFacingKnockBackDirection negates it for the
	// facing test.
	private Vector3 _knockBackDirection;
	// Set once the entity moves downward during a stun, so the landing check only passes after a
	// descent has been seen rather than while the entity still stands on the floor at the start.
	private bool _isFalling = false;
	private float _isFacingKnockBackDirectionAngleThresholdDeg;

	#endregion

	#region Blackboard Keys

	// Written by the root tree each update and read by the chase, attack and idle trees and by the
	// transitions; a null value sends aggroed back to passive.
	private const string TargetEntity = "targetEntity";
	// Written on entering the normal attack with a point ahead of the entity and refreshed each
	// update while the target is alive; the LookAt and projectile nodes aim at it.
	private const string TargetPosition = "targetPosition";
	private const string TargetVelocity = "targetVelocity";
	// NormalAttackOnCooldown and SpecialAttackOnCooldown are flags the root CooldownTimer nodes
	// keep from their timer keys, and the attack trees reset those timers when they finish.
	private const string NormalAttackOnCooldown = "normalAttackOnCooldown";
    private const string NormalAttackCooldownTimer = "normalAttackCooldownTimer";
	private const string SpecialAttackOnCooldown = "specialAttackOnCooldown";
	private const string SpecialAttackCooldownTimer = "specialAttackCooldownTimer";
	// Flee time written by the Timer node in the flee tree and compared with the min and max flee
	// durations in the flee-to-attack conditions.
	private const string FleeTimer = "fleeTimer";

	#endregion

	// Reads all parameters into fields before calling base. CreateStateMachine copies these field
	// values into nodes as it builds them, so the machine must be built after this point for the
	// values to take effect.
	public override void EntityInitialize()
	{
		#region Controller Parameters

		_walkSpeed = Parameters.GetFloat("walk_speed");
		_runSpeed = Parameters.GetFloat("run_speed");
		_shouldWanderHome = Parameters.GetBool("should_wander_home");
		_wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
		_wanderDistance = (Parameters.GetFloat("min_wander_distance"), Parameters.GetFloat("max_wander_distance"));
		_wanderIdleDuration = (Parameters.GetFloat("min_wander_idle_duration"), Parameters.GetFloat("max_wander_idle_duration"));
		// Normal Attack
		_normalAttackSpell = Parameters.GetString("normal_attack_spell");
		_normalAttackRange = Parameters.GetFloat("normal_attack_range");
		_normalAttackChargeDuration = Parameters.GetFloat("normal_attack_charge_duration");
		_normalAttackSpellTriggerDelay = Parameters.GetFloat("normal_attack_spell_trigger_delay");
		_normalAttackMovementLockDuration = Parameters.GetFloat("normal_attack_movement_lock_duration");
		_normalAttackCooldown = Parameters.GetFloat("normal_attack_cooldown");
		// Special Attack
		_specialAttackSpell = Parameters.GetString("special_attack_spell");
		_specialAttackRange = Parameters.GetFloat("special_attack_range");
		_specialAttackChargeDuration = Parameters.GetFloat("special_attack_charge_duration");
		_specialAttackSpellTriggerDelay = Parameters.GetFloat("special_attack_spell_trigger_delay");
		_specialAttackMovementLockDuration = Parameters.GetFloat("special_attack_movement_lock_duration");
		_specialAttackCooldown = Parameters.GetFloat("special_attack_cooldown");
		// Behavior
		_fleeRange = Parameters.GetFloat("flee_range");
		_stopFleeingRange = Parameters.GetFloat("stop_fleeing_range");
		_minFleeDuration = Parameters.GetFloat("min_flee_duration");
		_maxFleeDuration = Parameters.GetFloat("max_flee_duration");
		_maxAttacksInARow = Parameters.GetInt("max_attacks_in_a_row");
		_initialFleeChance = Parameters.GetFloat("initial_flee_chance");
		_fleeChanceProgression = Parameters.GetFloat("flee_chance_progression");
		_pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro");
		_idleRange = Parameters.GetFloat("idle_range");

		_losWidth = Parameters.GetFloat("los_width");
		_isFacingKnockBackDirectionAngleThresholdDeg = Parameters.GetFloat("is_facing_knockback_direction_angle_threshold_deg");

		// Makes the weapon cooldown more accurate with the actual scripted animation speed
		_normalAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackChargeDuration);
		// Each scaled value replaces the raw parameter in place, so the unscaled number is not
		// kept; the trigger delays and ranges are left as read.
		_normalAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackMovementLockDuration);
		_normalAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackCooldown);
		_specialAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackChargeDuration);
		_specialAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackMovementLockDuration);
		_specialAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackCooldown);

		#endregion

		base.EntityInitialize();
	}

	// Clearing after base.Update lets whatever base.Update evaluates still see a knockback
	// OnDamaged flagged since the previous update; the flag then lasts for one update only.
	public override void Update(
		GameTime gameTime )
	{
		base.Update(gameTime);
		_wasKnockbackedThisFrame = false;
	}

	public override BM.StateMachine CreateStateMachine()
	{
		// Builds the hierarchy: base holds mobile and stunned, mobile holds passive (wander with
		// its player-nearby split, and walkHome) and aggroed (chasing, two attacks, idle and
		// fleeing). The out variables are the handles the rest of this method attaches trees and
		// transitions to.
		var sm = new BM.SMBuilder()
			.Branch("base", out var states)
				.Branch("mobile", out var mobileState)
					.Branch("passive", out var passiveState)
						.Branch("wander", out var wanderState)
							.Leaf("no_player_nearby", out var wanderNoPlrState)
							.Branch("player_nearby", out var wanderPlrState)
								.Leaf("walk", out var wanderWalkState)
								.Leaf("idle", out var wanderIdleState)
							.End().End()
						.Leaf("walkHome", out var atkHomeState)
					.End()
					.Branch("aggroed", out var aggroedState)
						.Leaf("chasing", out var chasingState)
						.Leaf("normalAttack", out var normalAtkState)
						.Leaf("specialAttack", out var specialAtkState)
						.Leaf("idle", out var chaseIdleState)
						.Leaf("fleeing", out var fleeState)
					.End()
				.End()
				.Leaf("stunned", out var stunnedState)
			.End()
			.Build();

		#region Threat Arbitration

		// Tree on the root state that fetches the threatening entity into TargetEntity and ticks
		// both cooldown timers, which keep the on-cooldown flags tested by the chase, idle and
		// flee transitions.
		states.UpdateBehaviorTree = BM.BTBuilderPool.Get()
			.Composite( new BM.ParallelSequence(false) )
				.Leaf( new BM.TryGetThreateningEntity(TargetEntity) )
				.Leaf( new BM.CooldownTimer( BehaviorMachine.Blackboard, _normalAttackCooldown, NormalAttackCooldownTimer, NormalAttackOnCooldown ) )
				.Leaf( new BM.CooldownTimer( BehaviorMachine.Blackboard, _specialAttackCooldown, SpecialAttackCooldownTimer, SpecialAttackOnCooldown ) )
			.End()
			.Build();

		#endregion

		#region Knockback State

		// Stun sequence: a short wait, a reset of the falling flag, a hit animation, then a wait
		// for landing while Context is updated, and a final wait; its success is what returns the
		// machine to mobile.
		stunnedState.UpdateBehaviorTree = BM.BTBuilderPool.Get()
			.Composite( new BM.Sequence() )
				.Leaf(new BM.Wait(0.1f))
				.Leaf( new BM.CustomVoid(((context, blackboard, _) =>
				{
					var entityCtx = (context as EntityBTUpdateContext)!;
					// Reset at the start of every stun, so a knockback that re-enters this state
					// through the stunned self-transition waits for its own descent.
					_isFalling = false;

					var targetEntity = blackboard.GetValue<EntityWrapper>(TargetEntity);
					var newTargetEntity = blackboard.GetValue<EntityWrapper>(TargetEntity);

					// Target lost, nothing else to do
					if (targetEntity == null || !BM.EnemyUtil.IsEntityOk(entityCtx.System, targetEntity.Id, out newTargetEntity))
						return;

					// Entity died, nothing else to do
					if (targetEntity != newTargetEntity || targetEntity.Health <= 0f)
						return;
				})) )
				.Leaf( new BM.PlayAnimationMsg(Anim.Hit) )
				.Composite( new BM.ParallelSequence(false) )
					.Leaf( new BM.CustomBool((() =>
					{
						// Work around a bug where the falling goes off by one frame
						if ( _isFalling == false && Entity.VelocityZ < 0)
						{
							_isFalling = true;
						}

						// Returns false until downward velocity has been seen and the height above
						// the floor has reached zero or below.
						return _isFalling && Entity.HeightFromFloor <= 0f;
					})) )
					.Leaf( new BM.CustomVoid((_, blackboard, _) =>
					{
						// Updates the controller's Context from the behavior machine alongside the
						// landing check.
						var entityCtx = Context;
						entityCtx.Update( BehaviorMachine );
					}) )
				.End()
				.Leaf(new BM.Wait(0.2f))
			.End()
			.Build();

		#endregion

		#region Passive States

		// Entering aggro plays a sound and calls ResetCooldownTimer on the special timer with the
		// cooldown minus 2; with an unscaled cooldown of 5 that argument is 3.
		aggroedState.EnterBehaviorTree = BM.BTBuilderPool.Get()
			.Composite( new BM.Sequence() )
				.Leaf( new BM.PlaySfxOnEntityFromServer("event:/creature/Magus/magus_aggro") )
				.Leaf(new BM.ResetCooldownTimer(SpecialAttackCooldownTimer, SpecialAttackOnCooldown, _specialAttackCooldown - 2f))
			.End()
			.Build();

		// Idles for a time between the min and max wander idle duration.
		wanderIdleState.UpdateBehaviorTree = BM.BTFactory.IdleWithRange(0, _wanderIdleDuration.Item1, _wanderIdleDuration.Item2);

		// Wander walk at walk speed, given the min and max wander distance, the spawn position and
		// the wander-home flag.
		wanderWalkState.UpdateBehaviorTree = BM.BTFactory.Wander(new BM.WanderBTSettings()
		{
			MoveAnim = Anim.Walk,
			ShouldWanderHome = _shouldWanderHome,
			SpawnPosition = SpawnPosition,
			MinWanderDistance = _wanderDistance.Item1,
			MaxWanderDistance = _wanderDistance.Item2,
			AccelerationScaling = _walkSpeed,
			Blackboard = BehaviorMachine.Blackboard
		});

		// Wander starts in player_nearby when IsOutsideFoW is false; the two sibling transitions
		// then switch between no_player_nearby and player_nearby after a 0.5 second wait and a
		// fresh IsOutsideFoW check.
		wanderState.AddStartChildTransition( wanderPlrState ).Condition = BM.ConditionHelper.Leaf( new BM.CustomBool(() =>
		{
			return BM.EnemyUtil.IsOutsideFoW(Entity) == false;
		}));
		ref var wanderPlrStateWanderNoPlrTransition = ref wanderPlrState.AddTransition( wanderNoPlrState );
		wanderPlrStateWanderNoPlrTransition.Condition = BM.ConditionHelper.Sequence(new BM.Wait(0.5f), new BM.CustomBool((() =>
		{
			return BM.EnemyUtil.IsOutsideFoW(Entity);
		})));
		ref var wanderNoPlrStateWanderPlrTransition = ref wanderNoPlrState.AddTransition( wanderPlrState );
		wanderNoPlrStateWanderPlrTransition.Condition = BM.ConditionHelper.Sequence(new BM.Wait(0.5f), new BM.CustomBool((() =>
		{
			return BM.EnemyUtil.IsOutsideFoW(Entity) == false;
		})));
		// Idle and walk each hand over to the other when the current tree succeeds, so a finished
		// idle starts a walk and a finished walk starts an idle.
		ref var idleWanderTransition = ref wanderIdleState.AddTransition(wanderWalkState);
		ref var walkWanderTransition = ref wanderWalkState.AddTransition(wanderIdleState);
		idleWanderTransition.Condition = BM.ConditionHelper.Leaf( new BM.BehaviorTreeSucceeded() );
		walkWanderTransition.Condition = BM.ConditionHelper.Leaf( new BM.BehaviorTreeSucceeded() );

		// Walk home at run speed, given the spawn position and wander_home_radius.
		atkHomeState.UpdateBehaviorTree = BM.BTFactory.WanderWalkHome(new BM.WanderWalkHomeBTSettings()
		{
			HomePosition = SpawnPosition,
			MoveAnim = Anim.Run,
			HomeRadius = _wanderHomeRadius,
			AccelerationScaling = _runSpeed
		});

		// Passive starts in walkHome only when wandering home is on and the entity is outside
		// wander_home_radius of its spawn; with radius 256, 300 units away picks walkHome and 200
		// away does not. walkHome hands over to wander idle when its tree succeeds.
		passiveState.AddStartChildTransition( atkHomeState ).Condition = BM.ConditionHelper.Sequence(
			new BM.CustomBool( () => _shouldWanderHome ),
			BM.BTHelper.InvertLeaf( new BM.IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius) ));
		atkHomeState.AddTransition( wanderIdleState ).Condition = BM.ConditionHelper.Leaf( new BM.BehaviorTreeSucceeded() );

		#endregion

		#region Aggroed State

		// Chases whatever TargetEntity holds, at run speed.
		chasingState.UpdateBehaviorTree = BM.BTFactory.Chase(new BM.ChaseBTSettings()
		{
			TargetEntity = TargetEntity,
			MoveAnim = Anim.Run,
			AccelerationScaling = _runSpeed
		});

		// On entry the aim point is seeded ahead of the entity with zero velocity, so the cast has
		// a fallback if the target cannot be refreshed.
		normalAtkState.EnterBehaviorTree = BM.BTBuilderPool.Get()
			.Leaf(new BM.CustomVoid(SetCachedTargetToTemp))
			.Build();
		// SetCachedTargetFromTempIfAlive runs beside the attack sequence so the aim follows a
		// living target. The sequence idles and faces the aim point, charges while turning toward
		// it, casts forward with the hand effect, launches the projectile after the trigger delay,
		// waits out the movement lock and then resets the normal timer. The multiplications give
		// an aim distance of 192 and a projectile height of 24.
		normalAtkState.UpdateBehaviorTree = BM.BTBuilderPool.Get()
			.Composite( new BM.ParallelSequence(false) )
				.Leaf( new BM.CustomVoid(SetCachedTargetFromTempIfAlive) )
				.Composite( new BM.Sequence() )
					.Leaf( new BM.PlayAnimation(Anim.Idle) )
					.Leaf(new BM.LookAt<Vector3>(TargetPosition))
					.Composite( new BM.ParallelSequence(false) )
						.Leaf( new BM.Wait(_normalAttackChargeDuration) )
						.Composite( new BM.Sequence() )
							.Leaf( new BM.GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition) )
							.Leaf( new BM.SmoothLookInDirection("targetEntityDirection", 360f) )
						.End()
					.End()
					.Leaf( new BM.PlayAnimation(6) ) // CastForward
					.Leaf( new BM.PlayVfx(Vfx.NormalAttackVfxInHands) )
					.Composite( new BM.ParallelSequence(false) )
						.Composite( new BM.Sequence() )
							.Leaf( new BM.GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition) )
							.Leaf( new BM.SmoothLookInDirection("targetEntityDirection", 360f) )
						.End()
						.Composite( new BM.Sequence() )
							.Leaf( new BM.Wait(_normalAttackSpellTriggerDelay) )
							.Leaf( new BM.LookAt<Vector3>(TargetPosition) )
							.Leaf( new BM.CastParabolicProjectileSpell(new BM.CastParabolicProjectileSpell.Args()
							{
								DirectionalOffsetId = "magus_normal_attack_projectile",
								ProjectileBaseGuid = EntityIds.MagicusDianaProjectile,
								MaxPerceivedTargetVelocity = 0f,
								Target = TargetEntity,
								TargetPosition = TargetPosition,
								TargetVelocity = TargetVelocity,
								AimACertainDistance = true,
								AimDistance = 12f * 16f,
								ProjectileHeight = 1.5f * 16f
							}) )
							.Leaf( new BM.PlaySfxOnEntityFromServer("event:/spells/cast_spell_nature") )
						.End()
					.End()
					.Leaf( new BM.Wait(_normalAttackMovementLockDuration) )
					.Leaf( new BM.ResetCooldownTimer(NormalAttackCooldownTimer, NormalAttackOnCooldown, 0f) )
				.End()
			.End()
			.Build();

		// Special attack: channel animation and hand effect, face the target for the charge
		// duration, switch to cast-up, wait the trigger delay, cast _specialAttackSpell, wait out
		// the movement lock and reset the special timer. It aims at TargetEntity directly and
		// caches no position.
		specialAtkState.UpdateBehaviorTree = BM.BTBuilderPool.Get()
			.Composite( new BM.Sequence() )
				.Leaf( new BM.PlayAnimation(Anim.Channel ))
				.Leaf( new BM.PlayVfx(Vfx.SpecialAttackVfxInHands))
				.Leaf( new BM.LookAt<EntityWrapper>(TargetEntity) )
				.Composite( new BM.ParallelSequence(false) )
					.Leaf( new BM.Wait(_specialAttackChargeDuration) )
					.Composite( new BM.Sequence() )
						.Leaf( new BM.GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity) )
						.Leaf( new BM.SmoothLookInDirection("targetEntityDirection", 360f) )
					.End()
				.End()
				.Leaf( new BM.PlayAnimation(Anim.CastUp) )
				.Leaf( new BM.Wait(_specialAttackSpellTriggerDelay) )
				.Leaf( new BM.CastSpellNode(new BM.CastSpellNode.Args()
				{
					SpellId = _specialAttackSpell
				}) )
				.Leaf( new BM.Wait(_specialAttackMovementLockDuration) )
				.Leaf( new BM.ResetCooldownTimer(SpecialAttackCooldownTimer, SpecialAttackOnCooldown, 0.0f) )
			.End()
			.Build();

		// Aggroed idle plays the idle animation once on entry and afterwards only keeps facing the
		// target.
		chaseIdleState.EnterBehaviorTree = BM.BTBuilderPool.Get()
			.Leaf( new BM.PlayAnimation(Anim.Idle))
			.Build();
		chaseIdleState.UpdateBehaviorTree = BM.BTBuilderPool.Get()
			.Leaf( new BM.LookAt<EntityWrapper>(TargetEntity) )
			.Build();

		// Runs the flee subtree at run speed while a Timer node writes elapsed flee time to
		// FleeTimer for the exit conditions.
		fleeState.UpdateBehaviorTree = BM.BTBuilderPool.Get()
			.Composite( new BM.ParallelSequence(false) )
				.SubTree( BM.BTFactory.Flee( new BM.FleeBTSettings()
				{
					Entity = Entity,
					PathFindArgs = new(),
					MoveAnim = Anim.Run,
					AccelerationScaling = _runSpeed
				} ) )
				.Leaf(new BM.Timer(Blackboard, FleeTimer))
			.End()
			.Build();

		#endregion

		#region Transitions

		// The stun transitions sit on mobile and on stunned itself, so a knockback can interrupt a
		// mobile state and can also restart a stun already in progress.
		ref var mobileStunTransition = ref mobileState.AddTransition( stunnedState );
		ref var stunStunTransition = ref stunnedState.AddTransition( stunnedState );
		ref var stunMobileTransition = ref stunnedState.AddTransition(mobileState);

		ref var passiveAggroedTransition = ref passiveState.AddTransition( aggroedState );
		ref var aggAggTransition = ref aggroedState.AddTransition(passiveState);

		// Shared condition: a knockback flagged this update and the entity facing against the
		// knockback direction.
		var knockbackCondition = BM.ConditionHelper.Leaf( new BM.CustomBool(() => _wasKnockbackedThisFrame && IsFacingKnockBackDirection) );
		stunStunTransition.Condition = knockbackCondition;
		mobileStunTransition.Condition = knockbackCondition;
		// A stun ends into mobile when its tree succeeds; passive becomes aggroed through
		// HasThreateningEntity, and aggroed falls back to passive once TargetEntity is null.
		stunMobileTransition.Condition = BM.ConditionHelper.Leaf( new BM.BehaviorTreeSucceeded() );
		passiveAggroedTransition.Condition = BM.ConditionHelper.Leaf( new BM.HasThreateningEntity(BM.Node.Status.Failure) );
		aggAggTransition.Condition = BM.ConditionHelper.Leaf( new BM.IsNull<EntityWrapper>(TargetEntity) );
		
		// From chasing, each attack needs its cooldown flag off and the target within that
		// attack's range and in line of sight; chase idle needs the normal attack on cooldown and
		// the target within idle range and in sight.
		chasingState.AddTransition( specialAtkState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(SpecialAttackOnCooldown, false),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange),
			new BM.IsInLos<EntityWrapper>(TargetEntity, _losWidth));
		chasingState.AddTransition( normalAtkState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(NormalAttackOnCooldown, false),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange),
			new BM.IsInLos<EntityWrapper>(TargetEntity, _losWidth));
		chasingState.AddTransition( chaseIdleState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(NormalAttackOnCooldown, true),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _idleRange),
			new BM.IsInLos<EntityWrapper>(TargetEntity, _losWidth));

		// Leaving the special attack for chasing needs the cooldown flag on, a finished tree, and
		// the target either out of range or out of sight.
		specialAtkState.AddTransition( chasingState ).Condition = BM.ConditionHelper.Tree(
			BM.BTBuilderPool.Get()
			.Composite( new BM.Sequence() )
				.Leaf( new BM.BoolCondition(SpecialAttackOnCooldown, true) )
				.Leaf( new BM.BehaviorTreeSucceeded() )
				.Composite( new BM.Selector() )
					.InvertLeaf( new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange) )
					.InvertLeaf( new BM.IsInLos<EntityWrapper>(TargetEntity, _losWidth) )
				.End()
			.End()
			.Build()
		);
		// After a finished attack with the target within flee range, the chance condition decides
		// on fleeing; it receives this attack's own update tree together with the initial chance,
		// its step and the attack cap.
		specialAtkState.AddTransition( fleeState ).Condition = BM.ConditionHelper.Sequence(
			new BM.BehaviorTreeSucceeded(),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _fleeRange),
			BM.BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard, specialAtkState.UpdateBehaviorTree, _initialFleeChance, _fleeChanceProgression, _maxAttacksInARow)
		);
		// With the cooldown on, a finished tree and the target still in range, the special attack
		// settles into chase idle instead.
		specialAtkState.AddTransition( chaseIdleState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(SpecialAttackOnCooldown, true),
			new BM.BehaviorTreeSucceeded(),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange));

		// Same exit rules as the special attack, applied to the normal attack's flag, range and
		// tree.
		normalAtkState.AddTransition( chasingState ).Condition = BM.ConditionHelper.Tree(
			BM.BTBuilderPool.Get()
			.Composite( new BM.Sequence() )
				.Leaf( new BM.BoolCondition(NormalAttackOnCooldown, true) )
				.Leaf( new BM.BehaviorTreeSucceeded() )
				.Composite( new BM.Selector() )
					.InvertLeaf( new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange) )
					.InvertLeaf( new BM.IsInLos<EntityWrapper>(TargetEntity, _losWidth) )
				.End()
			.End()
			.Build()
		);
		normalAtkState.AddTransition( fleeState ).Condition = BM.ConditionHelper.Sequence(
			new BM.BehaviorTreeSucceeded(),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _fleeRange),
			BM.BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard, normalAtkState.UpdateBehaviorTree, _initialFleeChance, _fleeChanceProgression, _maxAttacksInARow)
		);
		normalAtkState.AddTransition( chaseIdleState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(NormalAttackOnCooldown, true),
			new BM.BehaviorTreeSucceeded(),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange));

		// Flee ends into an attack whose cooldown is off once FleeTimer reaches the minimum flee
		// time and either the target is beyond stop_fleeing_range or FleeTimer reaches the
		// maximum. With the defaults, at 1.2 s and a target 90 units away the flee goes on, while
		// at 1.2 s and 110 units, or at 2.5 s at any distance, it can end.
		fleeState.AddTransition( specialAtkState ).Condition = BM.ConditionHelper.Tree(
			 BM.BTBuilderPool.Get()
				 .Composite( new BM.Sequence() )
					 .Leaf( new BM.BoolCondition(SpecialAttackOnCooldown, false) )
					 .Leaf( new BM.NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _minFleeDuration) )
					 .Composite( new BM.Selector() )
						 .InvertLeaf( new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _stopFleeingRange) )
						 .Leaf( new BM.NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration) )
					 .End()
				 .End()
				 .Build()
		 );
		fleeState.AddTransition( normalAtkState ).Condition = BM.ConditionHelper.Tree(
			BM.BTBuilderPool.Get()
				.Composite( new BM.Sequence() )
					.Leaf( new BM.BoolCondition(NormalAttackOnCooldown, false) )
					.Leaf( new BM.NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _minFleeDuration) )
					.Composite( new BM.Selector() )
						.InvertLeaf( new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _stopFleeingRange) )
						.Leaf( new BM.NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration) )
					.End()
				.End()
				.Build()
		);
		// Chase idle resumes chasing once the target leaves normal attack range, not idle range,
		// and starts either attack whose cooldown is off while the target is in that attack's
		// range; these checks do not test line of sight.
		chaseIdleState.AddTransition( chasingState ).Condition = BM.ConditionHelper.Sequence(BM.BTHelper.InvertLeaf( new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange) ));
		chaseIdleState.AddTransition( specialAtkState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(SpecialAttackOnCooldown, false),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange));
		chaseIdleState.AddTransition( normalAtkState ).Condition = BM.ConditionHelper.Sequence(new BM.BoolCondition(NormalAttackOnCooldown, false),
			new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange));

		// Dropping aggro stops movement, plays idle and pauses for
		// pause_duration_after_losing_aggro during the transition to passive.
		aggAggTransition.OnTransitionBT = BM.BTBuilderPool.Get()
						.Composite(new BM.Sequence())
							.Leaf( new BM.StopMoving() )
							.Leaf( new BM.PlayAnimation(Anim.Idle))
							.Leaf( new BM.Wait(_pauseDurationAfterLosingAggro) )
						.End()
						.Build();

		// Both attacks are marked non-interruptible, with the mobile-to-stunned transition as the
		// one entry on each whitelist, so a qualifying knockback is the outside transition allowed
		// to cut an attack short.
		normalAtkState.IsInterruptible = false;
		specialAtkState.IsInterruptible = false;
		normalAtkState.WhiteListedTransitions.SetCapacity(1);
		normalAtkState.WhiteListedTransitions.Add(ref mobileStunTransition);
		specialAtkState.WhiteListedTransitions.SetCapacity(1);
		specialAtkState.WhiteListedTransitions.Add(ref mobileStunTransition);

		#endregion

		return sm;
	}

	// Flags a knockback only when the hit does damage, the entity has a health component and
	// survives the hit, and the hit has positive stun power and knockback. For example, health 50
	// and damage 20 leave 30, so a knockback hit is flagged, while damage 60 leaves -10 and
	// nothing is flagged. A hit of zero or negative damage returns before base.OnDamaged.
	public override void OnDamaged(
		DamageResult damageResult )
	{
		if ( damageResult.TotalDamageTaken <= 0f ) return;

		if ( Entity.MaskRef.HasFlag(Component.Health) && Entity.Health - damageResult.TotalDamageTaken > 0f )
		{
			var hitInfo = damageResult.HitInfo;

			if ( hitInfo.StunPower > 0f && hitInfo.Knockback > 0f )
			{
				_wasKnockbackedThisFrame = true;
				_knockBackDirection = damageResult.HitInfo.KnockbackDirection;
			}
		}

		base.OnDamaged(damageResult);
	}

	// Seeds the aim point at the entity's position plus its facing vector, with zero velocity, so
	// the normal attack aims ahead of the entity if the target is already gone.
	private void SetCachedTargetToTemp()
	{
		var position = Entity.Position + Entity.Direction.DirectionToVector3();
		var velocity = Vector3.Zero;
		Blackboard.SetValue<Vector3>(TargetPosition, position);
		Blackboard.SetValue<Vector3>(TargetVelocity, velocity);
	}

	// Copies the target's current position and velocity to the blackboard while TargetEntity holds
	// an entity that IsEntityOk accepts. Otherwise the last cached values are left in place, so
	// the projectile aims where the target was last seen or at the seeded point.
	private void SetCachedTargetFromTempIfAlive()
	{
		var targetEntity = Blackboard.GetValue<EntityWrapper>(TargetEntity);
		if ( targetEntity == null ) return;

		if ( !BM.EnemyUtil.IsEntityOk(Entity.System, targetEntity.Id, out _) ) return;

		Blackboard.SetValue<Vector3>(TargetPosition, targetEntity.Position);
		Blackboard.SetValue<Vector3>(TargetVelocity, targetEntity.Velocity);
	}

	// Transitions

	private bool IsFacingKnockBackDirection
	{
		// True when the entity faces the opposite of the knockback direction within the threshold
		// angle; a knockback toward +X tests facing toward -X. The 180 degree parameter value is
		// passed as that threshold.
		get
		{
			return BM.EnemyUtil.IsFacingDirection(Entity, -(_knockBackDirection.ToVector2()), _isFacingKnockBackDirectionAngleThresholdDeg);
		}
	}
}
