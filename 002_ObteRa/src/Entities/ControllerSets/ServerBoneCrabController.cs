/*
 * Drives a server-side bone crab enemy by reading tuning values into fields and building a
 * hierarchical state machine from them. A base state holds two branches: passive, where the crab
 * wanders, walks home or stays hidden, and aggro, where it hides, peeks, ambushes, chases, idles
 * or does a two-hit attack. The base state's update tree fills the targetEntity blackboard key and
 * ticks the normal-attack and peek cooldown flags that the aggro transitions test. The isHidden
 * flag is shared across both branches: hiding sets it, wander and ambush clear it, and it decides
 * whether passive starts hidden and whether the post-aggro pause runs. EntityInitialize must fill
 * every field before CreateStateMachine, because the trees and conditions copy those values when
 * they are built.
 */
using BehaviorMachine;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using static BehaviorMachine.BTBuilderPool;
using static BehaviorMachine.BTFactory;
using static BehaviorMachine.BTHelper;
using static BehaviorMachine.StateMachine;
using static BehaviorMachine.ConditionHelper;

using State = BehaviorMachine.State;
using DorleZa.Shared.Attributes;
using Shared.Entity;

namespace ObteRa.Entities.ControllerSets;

// Each attribute declares a parameter name and its default; EntityInitialize reads them back by
// exactly these names, so a rename here must be matched in the corresponding Get call.
[ControllerParameter("walk_speed", 0.5f)]
[ControllerParameter("run_speed", 1.0f)]
[ControllerParameter("should_wander_home", true)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32.0f)]
[ControllerParameter("max_wander_distance", 128.0f)]
[ControllerParameter("min_wander_idle_duration", 1f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("first_normal_attack_spell", "bone_crab_normal_attack:0")]
[ControllerParameter("second_normal_attack_spell", "bone_crab_normal_attack:0")]
[ControllerParameter("normal_attack_range", 10.0f)]
[ControllerParameter("normal_attack_charge_time", 0.2f)]
[ControllerParameter("first_normal_attack_spell_trigger_delay", 0.29f)]
[ControllerParameter("second_normal_attack_spell_trigger_delay", 0.145f)]
[ControllerParameter("normal_attack_movement_lock_duration", 0.3f)]
[ControllerParameter("normal_attack_cooldown", 0.0f)]
[ControllerParameter("normal_attack_animation_time_scale", 1.1f)]
[ControllerParameter("sneak_attack_spell", "bone_crab_sneak_attack:0")]
[ControllerParameter("sneak_attack_range", 50f)]
[ControllerParameter("sneak_attack_charge_time", 1.0f)]
[ControllerParameter("sneak_attack_spell_trigger_delay", 0.32f)]
[ControllerParameter("sneak_attack_movement_lock_duration", 0.5f)]
[ControllerParameter("sneak_attack_animation_time_scale", 1.0f)]
[ControllerParameter("hide_threshold", 64f)]
[ControllerParameter("peek_cooldown", 4.0f)]
[ControllerParameter("peek_threshold", 160f)]
[ControllerParameter("peek_duration", 1f)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
public class ServerBoneCrabController : ServerBehaviorMachineController
{
	// Blackboard keys shared between the behavior trees and the transition conditions; a tree that
	// writes a key and a condition that reads it must use the same constant.
	private const string TargetEntity = "targetEntity";
	private const string NormalAttackCooldownTimer = "normalAttackCooldownTimer";
	private const string NormalAttackOnCooldown = "normalAttackOnCooldown";
	private const string PeekCooldownTimer = "peekCooldownTimer";
	private const string PeekOnCooldown = "peekOnCooldown";
	private const string IsHidden = "isHidden";
	private const string FirstAttackDirection = "firstAttackDirection";
	private const string SecondAttackDirection = "secondAttackDirection";
	
	public enum CrabTypes
	{
		Bush,
		Rock
	}
	
	private CrabTypes _crabType;
	
	private float _walkSpeed;
	private float _runSpeed;
	private bool _shouldWanderHome;
	private float _wanderHomeRadius;
	// Stored as (min, max) pairs; Item1 is the minimum and Item2 the maximum wherever they are
	// passed on.
	private (float, float) _wanderDistance;
	private (float, float) _wanderIdleDuration;

	private string _firstNormalAttackSpell = "";
	private string _secondNormalAttackSpell = "";
	private float _normalAttackRange;
	private float _normalAttackChargeDuration;
	private float _firstNormalAttackSpellTriggerDelay;
	private float _secondNormalAttackSpellTriggerDelay;
	private float _normalAttackMovementLockDuration;
	private float _normalAttackCooldown;
	private float _normalAttackAnimationTimeScale;
	
	private string _sneakAttackSpell = "";
	private float _sneakAttackRange;
	private float _sneakAttackChargeDuration;
	private float _sneakAttackSpellTriggerDelay;
	private float _sneakAttackMovementLockDuration;
	private float _sneakAttackAnimationTimeScale;

	private float _hideThreshold;
	private float _peekCooldown;
	private float _peekThreshold;
	private float _peekDuration;
	private float _pauseDurationAfterLosingAggro;

	// Angle added to and subtracted from the facing angle to split the two normal-attack casts, in
	// whatever angle units DirectionToAngle uses.
	private float _attackAngleOffset;
	
	public override void EntityInitialize()
	{
		_walkSpeed = Parameters.GetFloat("walk_speed");
		_runSpeed = Parameters.GetFloat("run_speed");
		_shouldWanderHome = Parameters.GetBool("should_wander_home");
		_wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
		_wanderDistance = (Parameters.GetFloat("min_wander_distance"),
		                  Parameters.GetFloat("max_wander_distance"));
		_wanderIdleDuration = (Parameters.GetFloat("min_wander_idle_duration"), 
		                       Parameters.GetFloat("max_wander_idle_duration"));

		_firstNormalAttackSpell = Parameters.GetString("first_normal_attack_spell");
		_secondNormalAttackSpell = Parameters.GetString("second_normal_attack_spell");
		_normalAttackRange = Parameters.GetFloat("normal_attack_range");
		_normalAttackChargeDuration = Parameters.GetFloat("normal_attack_charge_time");
		_firstNormalAttackSpellTriggerDelay = Parameters.GetFloat("first_normal_attack_spell_trigger_delay");
		_secondNormalAttackSpellTriggerDelay = Parameters.GetFloat("second_normal_attack_spell_trigger_delay");
		_normalAttackMovementLockDuration = Parameters.GetFloat("normal_attack_movement_lock_duration");
		_normalAttackCooldown = Parameters.GetFloat("normal_attack_cooldown");
		_normalAttackAnimationTimeScale = Parameters.GetFloat("normal_attack_animation_time_scale");
		
		_sneakAttackSpell = Parameters.GetString("sneak_attack_spell");
		_sneakAttackRange = Parameters.GetFloat("sneak_attack_range");
		_sneakAttackChargeDuration = Parameters.GetFloat("sneak_attack_charge_time");
		_sneakAttackSpellTriggerDelay = Parameters.GetFloat("sneak_attack_spell_trigger_delay");
		_sneakAttackMovementLockDuration = Parameters.GetFloat("sneak_attack_movement_lock_duration");
		_sneakAttackAnimationTimeScale = Parameters.GetFloat("sneak_attack_animation_time_scale");
		
		_hideThreshold = Parameters.GetFloat("hide_threshold");
		_peekCooldown = Parameters.GetFloat("peek_cooldown");
		_peekThreshold = Parameters.GetFloat("peek_threshold");
		_peekDuration = Parameters.GetFloat("peek_duration");

		_pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro");
		
		// Only these five durations go through the entity's weapon-cooldown calculation; the spell
		// trigger delays are instead divided by the animation time scales inside the trees.
		_normalAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackChargeDuration);
		_normalAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackMovementLockDuration);
		_normalAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackCooldown);
		_sneakAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_sneakAttackChargeDuration);
		_sneakAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_sneakAttackMovementLockDuration);

		// Fixed here rather than read from a parameter, so it cannot be tuned per entity.
		_attackAngleOffset = 0.4f;

		// Called last so that anything the base setup triggers sees every field already filled.
		base.EntityInitialize();
	}
	
	public override global::BehaviorMachine.StateMachine CreateStateMachine()
	{
		// Seeding isHidden as false means the passive branch's start-child check for hidePassive
		// fails on first entry, so the crab begins in wander.
		BehaviorMachine.Blackboard.SetValue(IsHidden, false);
		
		var machine = new SMBuilder()
			.Branch("base", out State baseState, 0, 0) // base State so that peek and aggro transitions run concurrently along side all other transitions
				.Branch("passive", out State passive, 1, 1)
					.Branch("wander", out State wander, 0, 1) // These two branches is to have a transition marked with 1 run concurrently with the rest of the wander transitions
						.Leaf("no_player_nearby", out State idle, 1, 0)
						.Branch("player_nearby", out State playerInView, 1, 1)
							.Leaf("walk", out State walk, 1, 0)
							.Leaf("idle", out State idleInRange, 1, 0)
							.Leaf("walkHome", out State walkHome, 1, 0)
						.End()
					.End()
					.Leaf("hiddenPassive", out State hidePassive, 1, 0)
				.End()
				.Branch("aggro", out State aggroed, 1, 1)
					.Leaf("hiddenAggroed", out State hide, 2, 0)
					.Leaf("peek", out State peek, 1, 0)
					.Leaf("chase", out State chase, 2, 0)
					.Leaf("attack", out State attack, 2, 0)
					.Leaf("idle", out State aggroedIdle, 2, 0)
					.Leaf("ambushAttack", out State ambushAttack, 1, 0)
					.End()
				.End().Build();
		
		// Every aggro condition depends on this tree: it stores the threatening entity under
		// targetEntity and advances both cooldown timers, which write the NormalAttackOnCooldown
		// and PeekOnCooldown flags.
		baseState.UpdateBehaviorTree = BTBuilderPool.Get()
			.Composite(new ParallelSequence(false))
			.Leaf(new TryGetThreateningEntity(TargetEntity))
			.Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _normalAttackCooldown, NormalAttackCooldownTimer, NormalAttackOnCooldown))
			.Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _peekCooldown, PeekCooldownTimer, PeekOnCooldown))
			.End().Build();
		
		// When the crab drops out of aggro while still hidden, passive starts in hidePassive
		// instead of wander, so the crab stays concealed.
		passive.AddStartChildTransition(hidePassive).Condition = Leaf(new BoolCondition(IsHidden, true));
		
		// Entering wander always clears isHidden and turns threat generation back on, undoing what
		// the hide trees set.
		wander.EnterBehaviorTree = BTBuilderPool.Get()
			.Composite(new Sequence())
			.Leaf(new SetVariable<bool>(IsHidden, false))
			.Leaf(new SetGenerateThreat(true))
			.End().Build();
		
		// Wandering animations
		idleInRange.UpdateBehaviorTree = BTFactory.IdleWithRange(0, _wanderIdleDuration.Item1, _wanderIdleDuration.Item2);
		
		// Walking uses walk_speed as acceleration scaling, while walking home below uses
		// run_speed, so returning home is faster with the defaults (1.0 against 0.5).
		walk.UpdateBehaviorTree = BTFactory.Wander(new WanderBTSettings
		{
			MoveAnim = 1,
			ShouldWanderHome = _shouldWanderHome,
			SpawnPosition = SpawnPosition,
			MinWanderDistance = _wanderDistance.Item1,
			MaxWanderDistance = _wanderDistance.Item2,
			AccelerationScaling = _walkSpeed,
			Blackboard = BehaviorMachine.Blackboard
		});
		
		walkHome.UpdateBehaviorTree = BTFactory.WanderWalkHome(new WanderWalkHomeBTSettings
		{
			HomePosition = SpawnPosition,
			MoveAnim = 1,
			HomeRadius = _wanderHomeRadius,
			AccelerationScaling = _runSpeed
		});
		
		// The ref locals let the conditions be assigned onto the transitions stored inside the
		// states rather than onto copies.
		ref Transition wanderToPlayerNearby = ref wander.AddStartChildTransition(playerInView);
		ref Transition playerNearbyToWalkHome = ref playerInView.AddStartChildTransition(walkHome);
		// Wander moves into player_nearby as soon as the entity is inside fog-of-war visibility.
		wanderToPlayerNearby.Condition = Leaf(new CustomBool(
			() => !EnemyUtil.IsOutsideFoW(Entity)));
		// walkHome is chosen first only when wandering home is enabled and the crab is outside
		// wander_home_radius of its spawn point, for example 300 units away with the default
		// radius of 256.
		playerNearbyToWalkHome.Condition = ConditionHelper.Sequence(
			new CustomBool((_, _, _) => _shouldWanderHome),
			BTHelper.InvertLeaf(new IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius, true, true)));
		
		ref Transition playerNearbyToNoPlayerNearby = ref playerInView.AddTransition(idle);
		ref Transition noPlayerNearbyToPlayerNearby = ref idle.AddTransition(playerInView);
		ref Transition idleInRangeToWalk = ref idleInRange.AddTransition(walk);
		ref Transition walkToIdle = ref walk.AddTransition(idleInRange);
		ref Transition walkHomeToIdle = ref walkHome.AddTransition(idleInRange);
		
		// The Wait comes first in each sequence, so the visibility test is only reached after half
		// a second; this damps rapid switching between the two states at the fog-of-war edge.
		playerNearbyToNoPlayerNearby.Condition = ConditionHelper.Sequence(
			new Wait(0.5f),
			new CustomBool(() => EnemyUtil.IsOutsideFoW(Entity)));
		noPlayerNearbyToPlayerNearby.Condition = ConditionHelper.Sequence(
			new Wait(0.5f),
			new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)));
		// These three loop on completion: idle and walk alternate each time one tree finishes, and
		// a finished walk home falls into idle.
		idleInRangeToWalk.Condition = Leaf(new BehaviorTreeSucceeded());
		walkToIdle.Condition = Leaf(new BehaviorTreeSucceeded());
		walkHomeToIdle.Condition = Leaf(new BehaviorTreeSucceeded());
		
		// The inner sequence plays the sound only if isHidden was still false, so re-entering
		// while already hidden stays silent; the hide animation, the flag and disabling threat
		// generation follow it.
		hidePassive.EnterBehaviorTree = BTBuilderPool.Get()
			.Composite(new SequenceAll())
			.Composite(new Sequence())
			.Leaf(new BoolCondition(IsHidden, false))
			.Leaf(new PlaySfxOnEntityFromServer("event:/creature/crabs/bonecrab/bone_crab_aggro", null, null))
			.End()
			.Leaf(new PlayAnimation((byte)CrabAnimationState.HideEnter))
			.Leaf(new SetVariable<bool>(IsHidden, true))
			.Leaf(new SetGenerateThreat(false))
			.End().Build();
		
		// After this two-second wait succeeds, hidePassiveToWander fires, so a passively hidden
		// crab resurfaces on its own.
		hidePassive.UpdateBehaviorTree = BTBuilderPool.Get()
			.Leaf(new Wait(2.0f)).Build();
		
		// Resetting the peek cooldown on every aggro entry means the first peek waits a full
		// cooldown instead of firing at once.
		aggroed.EnterBehaviorTree = BTBuilderPool.Get()
			.Leaf(new ResetCooldownTimer(PeekCooldownTimer, PeekOnCooldown, 0f)).Build();
		
		// A target already within hide_threshold (64 by default) when aggro starts sends the crab
		// straight to chase instead of hiding.
		aggroed.AddStartChildTransition(chase).Condition = Leaf(
			new IsInRange<EntityWrapper, EntityWrapper>(Entity, TargetEntity, _hideThreshold, true, true));
		
		// Same structure as the passive hide entry: the sound only when not already hidden, then
		// the animation, the flag set, and threat generation switched off.
		hide.EnterBehaviorTree = BTBuilderPool.Get()
			.Composite(new SequenceAll())
			.Composite(new Sequence())
			.Leaf(new BoolCondition(IsHidden, false))
			.Leaf(new PlaySfxOnEntityFromServer("event:/creature/crabs/bonecrab/bone_crab_aggro", null, null))
			.End()
			.Leaf(new PlayAnimation((byte)CrabAnimationState.HideEnter))
			.Leaf(new SetVariable<bool>(IsHidden, true))
			.Leaf(new SetGenerateThreat(false))
			.End().Build();
		
		// One peek cycle shows the crab, waits peek_duration between two sounds and then succeeds,
		// which lets peekToHide fire.
		peek.UpdateBehaviorTree = BTBuilderPool.Get()
			.Composite(new Sequence())
			.Leaf(new PlayAnimation((byte)CrabAnimationState.PeekEnter))
			.Leaf(new PlaySfxOnEntityFromServer("event:/creature/crabs/bonecrab/bone_crab_aggro", 0.2f, 0.9f))
			.Leaf(new Wait(_peekDuration))
			.Leaf(new PlaySfxOnEntityFromServer("event:/creature/crabs/bonecrab/bone_crab_aggro", 0.2f, 0.9f))
			.End().Build();

		// Restarting the cooldown on exit keeps hideToPeek from firing again straight after
		// returning to hide.
		peek.ExitBehaviorTree = BTBuilderPool.Get()
			.Leaf(new ResetCooldownTimer(PeekCooldownTimer, PeekOnCooldown, 0f)).Build();
		
		aggroedIdle.EnterBehaviorTree = BTBuilderPool.Get()
			.Leaf(new PlayAnimation((byte)CrabAnimationState.Idle)).Build();
		
		// Aggro animations
		chase.UpdateBehaviorTree = BTFactory.Chase(new ChaseBTSettings
		{
			TargetEntity = TargetEntity,
			MoveAnim = 1,
			AccelerationScaling = _runSpeed
		});
		
		// The attack charges while turning toward the target, then casts two spells at angles
		// either side of the facing at that moment, then holds for the movement lock and finally
		// resets the normal-attack cooldown.
		attack.UpdateBehaviorTree = BTBuilderPool.Get()
			.Composite(new Sequence())
			.Leaf(new PlayAnimation((byte)CrabAnimationState.Idle))
			.Leaf(new LookAt<EntityWrapper>(TargetEntity))
			.Composite(new ParallelSequence(false))
			.Leaf(new Wait(_normalAttackChargeDuration))
			.Composite(new Sequence())
			.Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
			.Leaf(new SmoothLookInDirection("targetEntityDirection", 320f))
			.End()
			.End()
			.Leaf(new PlayAnimationMsg((byte)CrabAnimationState.AttackEnter))
			.Composite(new ParallelSequence(true)) // First attack
			.Composite(new Sequence())
			.Leaf(new Wait(0.2f/_normalAttackAnimationTimeScale))
			.Leaf(new PlayVfx((ushort)VfxId.CrabNormalAttack))
			.End()
			.Composite(new Sequence())
			.Leaf(new Wait(_firstNormalAttackSpellTriggerDelay/_normalAttackAnimationTimeScale))
			.Leaf(new Custom((BTUpdateContext context, Blackboard blackboard, object[] arg3) =>
			{
				// Both directions are computed once, just before the first cast, so the second
				// cast reuses a direction fixed then and does not re-aim; with the defaults it
				// lands about 0.132 seconds (0.145 / 1.1) into its own phase.
				float angle = Entity.Direction.DirectionToAngle();
				float firstAngle = angle + _attackAngleOffset;
				float secondAngle = angle - _attackAngleOffset;
				
				blackboard.SetValue(FirstAttackDirection, firstAngle.AngleToDirection());
				blackboard.SetValue(SecondAttackDirection, secondAngle.AngleToDirection());
				
				return Node.Status.Success;
			}))
			.Leaf(new CastSpellNode(new CastSpellNode.Args
			{
				SpellId = _firstNormalAttackSpell,
				Direction = FirstAttackDirection,
			}))
			.End()
			.End()
			.Composite(new ParallelSequence(true)) // Second attack
			.Composite(new Sequence())
			.Leaf(new Wait(0.055f/_normalAttackAnimationTimeScale))
			.Leaf(new PlayVfx((ushort)VfxId.CrabSecondNormalAttack))
			.End()
			.Composite(new Sequence())
			.Leaf(new Wait(_secondNormalAttackSpellTriggerDelay/_normalAttackAnimationTimeScale))
			.Leaf(new CastSpellNode(new CastSpellNode.Args
			{
				SpellId = _secondNormalAttackSpell,
				Direction = SecondAttackDirection,
			}))
			.End()
			.End()
			.Leaf(new Wait(_normalAttackMovementLockDuration))
			.Leaf(new ResetCooldownTimer(NormalAttackCooldownTimer, NormalAttackOnCooldown, 0f))
			.End().Build();
		
		// Clearing isHidden on ambush means a later loss of aggro passes the isHidden check in the
		// post-aggro pause and lets passive start in wander.
		ambushAttack.EnterBehaviorTree = BTBuilderPool.Get()
			.Leaf(new SetVariable<bool>(IsHidden, false)).Build();
		
		// Ambush Attack
		ambushAttack.UpdateBehaviorTree = BTBuilderPool.Get()
			.Composite(new Sequence())
			.Leaf(new PlayAnimation((byte)CrabAnimationState.PeekEnter))
			.Leaf(new PlaySfxOnEntityFromServer("event:/creature/crabs/bonecrab/bone_crab_aggro", 0.3f, 0.9f))
			.Leaf(new LookAt<EntityWrapper>(TargetEntity))
			.Composite(new ParallelSequence(false))
			.Leaf(new Wait(_sneakAttackChargeDuration))
			.Composite(new Sequence())
			.Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
			.Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
			.End()
			.End()
			.Leaf(new PlayAnimation((byte)CrabAnimationState.SneakAttack))
			.Leaf(new Wait(_sneakAttackSpellTriggerDelay/_sneakAttackAnimationTimeScale))
			.Leaf(new CastSpellNode(new CastSpellNode.Args
			{
				SpellId = _sneakAttackSpell,
				Direction = (Vector3.Left).ToAngle().AngleToDirection(),
			}))
			.Leaf(new CastSpellNode(new CastSpellNode.Args
			{
				SpellId = _sneakAttackSpell,
				Direction = (Vector3.Right).ToAngle().AngleToDirection(),
			}))
			.Leaf(new PlayVfx((ushort)VfxId.CrabHiddenAttack))
			.Leaf(new PlaySfxOnEntityFromServer("event:/creature/crabs/bonecrab/bone_crab_aggro", 1f, 1f))
			.Leaf(new SetGenerateThreat(true))
			.Leaf(new Wait(_sneakAttackMovementLockDuration))
			.End().Build();
		
		// Each transition is taken from the state's own list by ref so that its Condition or
		// OnTransitionBT can be set below.
		ref Transition passiveToAggroed = ref passive.AddTransition(aggroed);
		ref Transition aggroedToPassive = ref aggroed.AddTransition(passive);
		ref Transition chaseToAttack = ref chase.AddTransition(attack);
		ref Transition chaseToIdle = ref chase.AddTransition(aggroedIdle);
		ref Transition attackToChase = ref attack.AddTransition(chase);
		ref Transition attackToIdle = ref attack.AddTransition(aggroedIdle);
		ref Transition idleToAttack = ref aggroedIdle.AddTransition(attack);
		ref Transition idleToChase = ref aggroedIdle.AddTransition(chase);
		ref Transition hideToAmbush = ref hide.AddTransition(ambushAttack);
		ref Transition hideToPeek = ref hide.AddTransition(peek);
		ref Transition peekToHide = ref peek.AddTransition(hide);
		ref Transition ambushToChase = ref ambushAttack.AddTransition(chase);
		ref Transition hidePassiveToWander = ref hidePassive.AddTransition(wander);
		
		// Aggro and passive switch on the same threat check, one plain and one inverted, so
		// exactly one of them can fire at a time.
		passiveToAggroed.Condition = Leaf(new HasThreateningEntity(Node.Status.Failure));
		aggroedToPassive.Condition = ConditionHelper.InvertLeaf(new HasThreateningEntity(Node.Status.Failure));
		
		// Chase turns into attack only when the cooldown flag is false and the target is within
		// normal_attack_range; at 8 units with the default range of 10, a false flag gives attack
		// and a true flag gives aggroed idle.
		chaseToAttack.Condition = ConditionHelper.Sequence(new BoolCondition(NormalAttackOnCooldown, false), 
			new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, true, true));
		
		chaseToIdle.Condition = ConditionHelper.Sequence(new BoolCondition(NormalAttackOnCooldown, true), 
			new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, true, true));
		
		// Both exits from attack also require the tree to have succeeded, so the whole two-hit
		// sequence plays out; range then picks chase (target moved away) or idle (target still
		// close).
		attackToChase.Condition = ConditionHelper.Sequence(new BoolCondition(NormalAttackOnCooldown, true),
			new BehaviorTreeSucceeded(),
			BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, true, true)));
		
		attackToIdle.Condition = ConditionHelper.Sequence(new BoolCondition(NormalAttackOnCooldown, true),
			new BehaviorTreeSucceeded(),
			new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, true, true));
		
		// Idle goes back to attack under the same rule as chase does, once the cooldown flag
		// clears.
		idleToAttack.Condition = ConditionHelper.Sequence(new BoolCondition(NormalAttackOnCooldown, false), 
			new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, true, true));
		
		// The range test comes first and the quarter-second wait after it, so a target that leaves
		// range is only chased after that delay.
		idleToChase.Condition = ConditionHelper.Sequence(
			BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, true, true)),
			new Wait(0.25f));
		
		// With the defaults, a target that was 100 units away on aggro leaves the crab hidden; it
		// ambushes once the target is within 50, peeks only beyond 160, and stays hidden in
		// between.
		hideToAmbush.Condition = Leaf(new IsInRange<EntityWrapper, EntityWrapper>(Entity, TargetEntity, _sneakAttackRange, true, true)); // The actual ambush attack
		
		// Peek needs the cooldown to be off and the target to be farther than peek_threshold, so
		// the crab shows itself only to distant targets.
		hideToPeek.Condition = ConditionHelper.Sequence(new BoolCondition(PeekOnCooldown, false), 
			BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(Entity, TargetEntity, _peekThreshold, true, true)));
		
		// Either the peek tree finishing or the target coming within peek_threshold sends the crab
		// back into hiding.
		peekToHide.Condition = ConditionHelper.Selector(new BehaviorTreeSucceeded(),
			new IsInRange<EntityWrapper, EntityWrapper>(Entity, TargetEntity, _peekThreshold, true, true));
		
		ambushToChase.Condition = Leaf(new BehaviorTreeSucceeded());
		hidePassiveToWander.Condition = Leaf(new BehaviorTreeSucceeded());
		
		// The leading isHidden check stops the sequence for a hidden crab, so only a visible crab
		// stops, plays idle and pauses for pause_duration_after_losing_aggro.
		aggroedToPassive.OnTransitionBT = BTBuilderPool.Get()
			.Composite(new Sequence())
			.Leaf(new BoolCondition(IsHidden, false))
			.Leaf(new StopMoving())
			.Leaf(new PlayAnimation((byte)CrabAnimationState.Idle))
			.Leaf(new Wait(_pauseDurationAfterLosingAggro))
			.End().Build();
		
		// Peek is marked non-interruptible and peekToHide is whitelisted as the single transition
		// allowed to end it; the capacity of one matches that single entry.
		peek.IsInterruptible = false;
		peek.WhiteListedTransitions.SetCapacity(1);
		peek.WhiteListedTransitions.Add(ref peekToHide);
		
		return machine;
	}
}
