/*
 * Drives a server-side melee enemy through a hierarchical state machine: it wanders or patrols
 * while passive, chases and performs a charged leaping spell attack while aggroed, and in some
 * conditions flees. EntityInitialize reads the tunable parameters into fields and scales some
 * attack timings by the entity's stats. CreateStateMachine then bakes those values into behavior
 * trees and transitions, so initialization must finish first. States share data through named
 * blackboard keys: the base state keeps the threatening target and attack cooldown flag current
 * for the aggro transitions, and patrol saves its position on exit so that re-entry can resume
 * there. OnDamaged may switch aggro to a closer non-player attacker before passing the hit on.
 */
using BehaviorMachine;
using Timer = BehaviorMachine.Timer;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.CommonTasks;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;

namespace ObteRa.Entities.Controllers.Enemies;

/// <summary>
/// Each key declared here is read back in EntityInitialize under the same name; the wander, patrol,
/// attack and aggro-loss settings all come from these entries.
/// </summary>
[ControllerParameter("is_burning_fallen", false)]
[ControllerParameter("walk_speed", 0.75f)]
[ControllerParameter("run_speed", 1.0f)]
[ControllerParameter("should_wander_home", true)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("attack_spell", "centurion_attack:0")]
[ControllerParameter("attack_range", 4f)]
[ControllerParameter("attack_charge_time", 0.5f)]
[ControllerParameter("attack_duration", 0.5f)]
[ControllerParameter("attack_leap_speed", 120f)]
[ControllerParameter("attack_movement_lock_duration", 1f)]
[ControllerParameter("attack_cooldown", 0f)]
[ControllerParameter("is_patroller", false)]
[ControllerParameter("patrol_route", "0-1-2")]
[ControllerParameter("patrol_route_start_index", 0)]
[ControllerParameter("patrol_mode", PatrolMode.PingPong)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
public class ServerFallenCenturionController : ServerBehaviorMachineController
{
    /// <summary>
    /// Animation ids handed to PlayAnimation and to the move-animation settings of the wander,
    /// patrol, chase and flee trees.
    /// </summary>
    public static class Anim
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Attack = 2;
    }

    /// <summary>
    /// Effect ids for PlayVfx: Dust1 plays as the leap starts, and Dust2 plays when the leap ends
    /// and the movement lock begins.
    /// </summary>
    public static class Vfx
    {
        public const byte Dust1 = 0;
        public const byte Dust2 = 1;
    }

    /// <summary>
    /// Blackboard keys shared between nodes: the base tree writes the target and cooldown flag that
    /// aggro trees and transitions read, and the patrol stop time and saved position link patrol
    /// walk to the patrol idle and walk-home states.
    /// </summary>
    private const string TargetEntity = "targetEntity";
    private const string AttackCooldownTimer = "attackCooldownTimer";
    private const string AttackOnCooldown = "attackOnCooldown";
    private const string CurrentPatrolPointStopTime = "currentPatrolPointStopTime";
    private const string CurrentPatrolPointPosition = "currentPatrolPointPosition";
    /// <summary>
    /// Holds elapsed wander time; a patroller leaves wander for patrol once this reaches 10
    /// seconds.
    /// </summary>
    private const string WanderDurationTimer = "wanderDurationTimer";

    /// <summary>
    /// Set from is_burning_fallen; a burning entity gets the fallen burning aura and is excluded
    /// from the flee condition.
    /// </summary>
    public bool IsBurning;

    private float _walkSpeed;
    private float _runSpeed;
    private bool _shouldWanderHome;
    private float _wanderHomeRadius;
    /// <summary>
    /// Stored as (min, max) pairs and passed as the two bounds to the wander and idle-with-range
    /// trees.
    /// </summary>
    private (float, float) _wanderDistance;
    private (float, float) _wanderIdleDuration;

    private string _attackSpell = "";
    private float _attackRange;
    private float _attackChargeDuration;
    private float _attackDuration;
    private float _attackLeapSpeed;
    private float _attackMovementLockDuration;
    private float _attackCooldown;

    private bool _isPatroller;
    private string _patrolRoute = "";
    private int _patrolRouteStartIndex;
    private PatrolMode _patrolMode;

    private float _pauseDurationAfterLosingAggro;

    public override void EntityInitialize()
    {
        IsBurning = Parameters.GetBool("is_burning_fallen");
        if (IsBurning)
        {
            EnemyUtil.ApplyFallenBurningAura(Entity);
        }

        _walkSpeed = Parameters.GetFloat("walk_speed");
        _runSpeed = Parameters.GetFloat("run_speed");
        _shouldWanderHome = Parameters.GetBool("should_wander_home");
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
        _wanderDistance = (Parameters.GetFloat("min_wander_distance"), Parameters.GetFloat("max_wander_distance"));
        _wanderIdleDuration = (
            Parameters.GetFloat("min_wander_idle_duration"),
            Parameters.GetFloat("max_wander_idle_duration")
        );

        _attackSpell = Parameters.GetString("attack_spell");
        _attackRange = Parameters.GetFloat("attack_range");
        _attackChargeDuration = Parameters.GetFloat("attack_charge_time");
        _attackDuration = Parameters.GetFloat("attack_duration");
        _attackLeapSpeed = Parameters.GetFloat("attack_leap_speed");
        _attackMovementLockDuration = Parameters.GetFloat("attack_movement_lock_duration");
        _attackCooldown = Parameters.GetFloat("attack_cooldown");

        _isPatroller = Parameters.GetBool("is_patroller");
        _patrolRoute = Parameters.GetString("patrol_route");
        _patrolRouteStartIndex = Parameters.GetInt("patrol_route_start_index");
        _patrolMode = Parameters.GetEnum<PatrolMode>("patrol_mode", PatrolMode.PingPong);

        _pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro");

        // Charge, movement lock and cooldown go through the stats' weapon cooldown calculation,
        // while attack_duration and the leap speed are used as read, so the length of the leap
        // does not follow this scaling.
        _attackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackChargeDuration);
        _attackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackMovementLockDuration);
        _attackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackCooldown);

        // Fields are assigned before the base initialization. CreateStateMachine passes most of
        // them by value into nodes such as Wait and CooldownTimer, so later changes don't reach
        // the built trees, although the CustomBool lambdas read _isPatroller and IsBurning each
        // time they run.
        base.EntityInitialize();
    }

    /// <summary>
    /// Builds the hierarchy: base holds passive (wander, with no_player_nearby and player_nearby
    /// containing walk/idle/walkHome, or patrol with walk/idle/walkHome), aggro (chase/attack/idle)
    /// and flee. It then attaches trees and transitions to those states.
    /// </summary>
    public override StateMachine CreateStateMachine()
    {
        //
        // State machine structure
        //
        var stateMachine = new SMBuilder()
            .Branch("base", out State baseState, 0, 1)
            .Branch("passive", out State passiveState, 2, 2)
            .Branch("wander", out State wanderState, 0, 1)
            .Leaf("no_player_nearby", out State noPlayerNearbyState, 1, 0)
            .Branch("player_nearby", out State playerNearbyState, 1, 1)
            .Leaf("walk", out State wanderWalkState, 1, 0)
            .Leaf("idle", out State wanderIdleState, 2, 0)
            .Leaf("walkHome", out State walkHomeState, 1, 0)
            .End()
            .End()
            .Branch("patrol", out State patrolState, 0, 1)
            .Leaf("walk", out State patrolWalkState, 2, 0)
            .Leaf("idle", out State patrolIdleState, 1, 0)
            .Leaf("walkHome", out State patrolWalkHomeState, 2, 0)
            .End()
            .End()
            .Branch("aggro", out State aggroState, 2, 0)
            .Leaf("chase", out State aggroChaseState, 2, 0)
            .Leaf("attack", out State aggroAttackState, 2, 0)
            .Leaf("idle", out State aggroIdleState, 2, 0)
            .End()
            .Leaf("flee", out State aggroFleeState, 0, 0)
            .End().Build();

        //
        // Base
        //
        baseState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new ParallelSequence())
            .Leaf(new TryGetThreateningEntity(TargetEntity))
            .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _attackCooldown, AttackCooldownTimer,
                AttackOnCooldown))
            .End()
            .Build();

        // The base tree refreshes the threatening target and ticks the attack cooldown in
        // parallel; when base starts with a threat already present it goes straight into aggro.
        baseState.AddStartChildTransition(aggroState).Condition
            = ConditionHelper.Leaf(new HasThreateningEntity(Node.Status.Failure));

        // Exactly one of these two start conditions holds, so passive enters patrol for patrollers
        // and wander otherwise.
        passiveState.AddStartChildTransition(wanderState).Condition = ConditionHelper.Leaf(new CustomBool((_, _, _) =>
            !_isPatroller));
        passiveState.AddStartChildTransition(patrolState).Condition = ConditionHelper.Leaf(new CustomBool((_, _, _) =>
            _isPatroller));

        //
        // Wander
        //

        // Starts the timer when wander begins
        wanderState.UpdateBehaviorTree = BTBuilderPool.Get().Leaf(new Timer(Blackboard, WanderDurationTimer)).Build();

        // Idles for a duration within the min and max wander idle values; when this tree succeeds,
        // idle hands off to walk or, for a patroller that has wandered long enough, to patrol.
        wanderIdleState.UpdateBehaviorTree =
            BTFactory.IdleWithRange(0, _wanderIdleDuration.Item1, _wanderIdleDuration.Item2);
        // Wanders with walk-speed acceleration scaling and distances bounded by the configured min
        // and max; on success the state returns to idle.
        wanderWalkState.UpdateBehaviorTree = BTFactory.Wander(new WanderBTSettings
        {
            MoveAnim = Anim.Walk,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition, // Use this entities spawn position as home
            MinWanderDistance = _wanderDistance.Item1,
            MaxWanderDistance = _wanderDistance.Item2,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard,
        });
        // Heads back toward the spawn position at run speed rather than walk speed, using the home
        // radius; success returns to idle.
        walkHomeState.UpdateBehaviorTree = BTFactory.WanderWalkHome(new WanderWalkHomeBTSettings
        {
            HomePosition = SpawnPosition,
            MoveAnim = Anim.Walk,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed,
        });

        // Wander starts in player_nearby only when the fog of war check passes; the two
        // transitions below then switch between nearby and not nearby.
        wanderState.AddStartChildTransition(playerNearbyState).Condition =
            ConditionHelper.Leaf(new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)));

        // Walk home when the entity has wandered too far from its spawn position
        playerNearbyState.AddStartChildTransition(walkHomeState).Condition = ConditionHelper.Sequence(
            new CustomBool((_, _, _) => _shouldWanderHome),
            // if the entity is not within range of its spawn position
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius))
        );

        // Both switches wait 0.5 s before checking fog of war, so one check result cannot flip the
        // state instantly. no_player_nearby has no behavior tree, so no wander behavior runs while
        // it is active.
        playerNearbyState.AddTransition(noPlayerNearbyState).Condition
            = ConditionHelper.Sequence(
                new Wait(0.5f),
                new CustomBool(() => EnemyUtil.IsOutsideFoW(Entity)));

        noPlayerNearbyState.AddTransition(playerNearbyState).Condition
            = ConditionHelper.Sequence(
                new Wait(0.5f),
                new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)));

        // This transition and the next both trigger when idle finishes, but this one also needs at
        // least 10 s on the wander timer and a patroller. For example, a patroller that fell back
        // to wander after a patrol failure returns to patrol at the first idle end after 10 s.
        wanderIdleState.AddTransition(patrolState).Condition = ConditionHelper.Sequence(
            new BehaviorTreeSucceeded(),
            new NumericalCondition<float>(
                WanderDurationTimer,
                ComparisonOperators.GreaterThanOrEqual,
                10f
            ),
            new CustomBool(() => _isPatroller)
        );

        wanderIdleState.AddTransition(wanderWalkState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        wanderWalkState.AddTransition(wanderIdleState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        walkHomeState.AddTransition(wanderIdleState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        //
        // Patrol
        //
        patrolState.ExitBehaviorTree = BTBuilderPool.Get().Leaf(new Custom((context, blackboard, _) =>
        {
            // Only an interrupted walk saves its position; leaving patrol from idle or walk-home
            // keeps whatever point is already stored.
            if (BehaviorMachine.IsCurrentState(patrolWalkState))
            {
                // If the patrol wander state was stopped save the position of the entity
                blackboard.SetValue(CurrentPatrolPointPosition, context.Entity.Position2);
            }

            return Node.Status.Success;
        })).Build();

        // Shares the stop-time and point-position keys with the patrol idle and walk-home states
        // below.
        patrolWalkState.UpdateBehaviorTree = BTFactory.Patrol(new PatrolBTSettings
        {
            Blackboard = BehaviorMachine.Blackboard,
            Entity = Entity,
            PatrolMode = _patrolMode,
            PatrolRoute = _patrolRoute,
            PatrolSpeed = _walkSpeed,
            PatrolRouteStartIndex = _patrolRouteStartIndex,
            MoveAnim = Anim.Walk, // Each entity can have a custom anim
            CurrentPatrolPointStopTime = CurrentPatrolPointStopTime,
            CurrentPatrolPointPosition = CurrentPatrolPointPosition,
        });
        // Idles for the duration stored under the stop-time key.
        patrolIdleState.UpdateBehaviorTree = BTFactory.Idle(Anim.Idle, CurrentPatrolPointStopTime);
        // Moves at run speed to the position saved when patrol was last exited mid-walk.
        patrolWalkHomeState.UpdateBehaviorTree = BTFactory.MoveToPosition(CurrentPatrolPointPosition, Anim.Walk, _runSpeed);

        // Transitions
        patrolState.AddStartChildTransition(patrolWalkHomeState).Condition =
            ConditionHelper.InvertLeaf(new IsNull<Vector2>(CurrentPatrolPointPosition));

        // Re-entering patrol with a saved position starts in walk-home, which returns to the
        // interrupted spot and then continues patrol walk. A failure of either walk drops back to
        // wander, whose timer decides when patrol is tried again.
        patrolWalkState.AddTransition(wanderState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeFailed());
        patrolWalkHomeState.AddTransition(wanderState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeFailed());

        // Patrol walk pauses only when its tree terminates with a positive stop time; a stop time
        // of 0 skips the idle state.
        patrolWalkState.AddTransition(patrolIdleState).Condition =
            ConditionHelper.Sequence(
                new BehaviorTreeTerminated(),
                new NumericalCondition<float>(
                    CurrentPatrolPointStopTime,
                    ComparisonOperators.GreaterThan,
                    0
                )
            );

        // Idle and walk-home both resume patrol walking once their tree succeeds.
        patrolIdleState.AddTransition(patrolWalkState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        patrolWalkHomeState.AddTransition(patrolWalkState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        //
        // Aggro
        //

        // Attack
        aggroChaseState.UpdateBehaviorTree = BTFactory.Chase(new ChaseBTSettings
        {
            TargetEntity = TargetEntity,
            MoveAnim = Anim.Walk,
            AccelerationScaling = _runSpeed,
        });
        // The entity faces the target, then keeps turning smoothly toward it for the charge
        // duration. It plays the attack animation, sound and Dust1, casts the configured spell and
        // leaps for the attack duration. Finally it plays idle with Dust2, holds for the movement
        // lock and restarts the cooldown. With defaults of 0.5, 0.5 and 1 s, before stat scaling
        // of charge and lock, one attack takes about 2 s.
        aggroAttackState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
            .Leaf(new PlayAnimation(Anim.Idle)) // Required because the animation new isn't set to loop 
            .Leaf(new LookAt<EntityWrapper>(TargetEntity))
            .Composite(new ParallelSequence())
            .Leaf(new Wait(_attackChargeDuration))
            .Composite(new Sequence())
            .Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
            .Leaf(new SmoothLookInDirection("targetEntityDirection"))
            .End()
            .End()
            .Leaf(new PlayAnimation(Anim.Attack))
            .Leaf(new PlaySfxOnEntityFromServer("event:/creature/bandit/bandit_charge", 0.6f, 0.5f))
            .Leaf(new PlayVfx(Vfx.Dust1))
            .Leaf(new CastSpellNode(new CastSpellNode.Args
            {
                SpellId = _attackSpell,
            }))
            .Composite(new ParallelSequence())
            .Leaf(new Wait(_attackDuration))
            .Leaf(new Custom((_, _, _) =>
            {
                // Scales the current facing, settled during the charge, by the leap speed; for
                // example, a leap speed of 120 multiplies the facing vector by 120.
                Entity.Velocity = (VectorExtension.DirectionToVector2(Entity.Direction) *
                                   _attackLeapSpeed).ToVector3Xy();
                return Node.Status.Success;
            }))
            .End()
            .Leaf(new PlayAnimation(Anim.Idle))
            .Leaf(new PlayVfx(Vfx.Dust2))
            .Leaf(new Wait(_attackMovementLockDuration))
            .Leaf(new ResetCooldownTimer(AttackCooldownTimer, AttackOnCooldown))
            .End()
            .Build();

        // Idle only sets its animation on entry, then waits for the transitions below to choose
        // attack or chase.
        aggroIdleState.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new PlayAnimation(Anim.Idle)) // Required because the animation new isn't set to loop 
            .Build();

        // Flee
        aggroFleeState.UpdateBehaviorTree = BTFactory.Flee(new FleeBTSettings
        {
            Entity = Entity,
            PathFindArgs = new PathFindTaskArgs(),
            MoveAnim = Anim.Walk,
            AccelerationScaling = _runSpeed,
        });

        #region Transitions

        // Enter flee
        ref Transition passiveToFlee = ref passiveState.AddTransition(aggroFleeState);
        // AddTransition returns a ref, so conditions assigned later through these locals update
        // the stored transitions themselves; this lets all transitions be declared before their
        // conditions are built.
        ref Transition aggroToFlee = ref aggroState.AddTransition(aggroFleeState);

        // Passive <-> Aggro
        ref Transition passiveToAggro = ref passiveState.AddTransition(aggroState);
        // passiveToAggro enters aggro when a threat appears while passive, and aggroToPassive
        // leaves once the threat check fails.
        ref Transition aggroToPassive = ref aggroState.AddTransition(passiveState);

        // Aggro Chase/Attack/Idle
        ref Transition attackToChase = ref aggroAttackState.AddTransition(aggroChaseState);
        // Attack exits only after its tree succeeds with the cooldown flag set: to idle if the
        // target is still within attack range, otherwise to chase. Chase and idle attack when off
        // cooldown and in range. For example, with range 4, a target 3 away waits in idle until
        // the cooldown clears and is then attacked, while a target 6 away is chased.
        ref Transition attackToIdle = ref aggroAttackState.AddTransition(aggroIdleState);
        ref Transition chaseToAttack = ref aggroChaseState.AddTransition(aggroAttackState);
        ref Transition chaseToIdle = ref aggroChaseState.AddTransition(aggroIdleState);
        ref Transition idleToAttack = ref aggroIdleState.AddTransition(aggroAttackState);
        ref Transition idleToChase = ref aggroIdleState.AddTransition(aggroChaseState);

        // Flee transitions
        IBaseCondition fleeCondition = ConditionHelper.Sequence(
            new CustomBool((_, _, _) => IsTemporary && !IsBurning),
            BTHelper.InvertLeaf(new IsNight()),
            BTHelper.InvertLeaf(new IsInBiome("biome:ghosttown", "biome:ghosttown_center"))
        );

        // Attack when it is off cooldown and the target is in range
        IBaseCondition attackCondition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );
        // Flee applies from passive or aggro only for a temporary, non-burning entity, outside
        // night and outside both ghost town biomes; both transitions share the same condition
        // object.
        passiveToFlee.Condition = fleeCondition;
        aggroToFlee.Condition = fleeCondition;
        passiveToAggro.Condition = ConditionHelper.Leaf(new HasThreateningEntity(Node.Status.Failure));
        aggroToPassive.Condition = ConditionHelper.InvertLeaf(new HasThreateningEntity(Node.Status.Failure));


        //--------------- Aggro Chase/Attack <-> Idle ---------------//
        attackToChase.Condition =
            ConditionHelper.Sequence(
                new BoolCondition(AttackOnCooldown, true),
                new BehaviorTreeSucceeded(),
                BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange))
            );
        attackToIdle.Condition =
            ConditionHelper.Sequence(
                new BoolCondition(AttackOnCooldown, true),
                new BehaviorTreeSucceeded(),
                new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
            );

        chaseToAttack.Condition = attackCondition;
        // Chasing stops in idle instead of attacking when the target is in range but the cooldown
        // is still running.
        chaseToIdle.Condition =
            ConditionHelper.Sequence(
                new BoolCondition(AttackOnCooldown, true),
                new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
            );

        idleToAttack.Condition = attackCondition;

        // If the attack is no longer in range of the threatening entity
        idleToChase.Condition =
            ConditionHelper.Sequence(
                BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)),
                new Wait(0.25f)
            );

        // The aggro sound plays only on this passive-to-aggro transition, not when base starts
        // directly in aggro.
        passiveToAggro.OnTransitionBT =
            BTBuilderPool.Get()
                .Leaf(new PlaySfxOnEntityFromServer("event:/creature/zombie/zombie_aggro"))
                .Build();

        // On losing the threat the entity stops, plays idle and waits
        // pause_duration_after_losing_aggro before passive behavior resumes.
        aggroToPassive.OnTransitionBT =
            BTBuilderPool.Get()
                .Composite(new Sequence())
                .Leaf(new StopMoving())
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new Wait(_pauseDurationAfterLosingAggro))
                .End()
                .Build();

        #endregion

        // Marks attack as non-interruptible; its own exits already require the tree to have
        // succeeded, which happens only after the cooldown reset.
        aggroAttackState.IsInterruptible = false;

        return stateMachine;
    }

    /// <summary>
    /// Hits that deal no damage return before any aggro handling, including the base call.
    /// </summary>
    public override void OnDamaged(DamageResult damageResult)
    {
        if(damageResult.TotalDamageTaken <= 0)
            return;
        
        // A different, non-null source may replace the aggro target, and the 1000000 starting
        // distance means any source wins when there is no target. For example, with the target 50
        // away, a non-player attacker at 20 becomes the target, while one at 80 does not. A closer
        // player-faction attacker returns early and skips base.OnDamaged for that hit.
        if (damageResult.SourceEntity != null && !Equals(damageResult.SourceEntity, Entity.TargetOfAggro))
        {
            float distanceToTargetOfAggro = 1000000f; // Big number to auto swap
            // Calculate the distance if the target of aggro isn't null
            if(Entity.TargetOfAggro != null)
                distanceToTargetOfAggro = 
                    Vector2.Distance(Entity.TargetOfAggro.Position2, Entity.Position2);
                    
            // If the new damage source is closer than the previous one make it the new aggro target
            if (Vector2.Distance(damageResult.SourceEntity.Position2, Entity.Position2) < distanceToTargetOfAggro)
            {
                // Defensive behavior only attacks non players
                if (damageResult.SourceEntity.FactionComponent.FactionMask.HasFlags(
                        FactionMask.Player))
                    return;

                // Don't repeatedly set if new damage source is the same
                Entity.TargetOfAggro = damageResult.SourceEntity;
            }
        }

        // Process aggro BT stuff after setting target of aggro
        base.OnDamaged(damageResult);
    }
}
