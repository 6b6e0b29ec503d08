/*
 * Runs a melee enemy on the server as a hierarchy of states. The base state keeps searching for a
 * threatening entity and ticks the attack cooldown. Its children split into passive wandering or
 * patrolling near the spawn point, an opening walk into the boss arena, and aggro.
 * EntityInitialize must fill the fields first, because CreateStateMachine copies many of them into
 * nodes when it builds them. States talk only through the blackboard keys in the string constants.
 * In aggro the entity chases, strikes with two spells or idles, based on range and cooldown; a
 * throw request from the boss moves it into a branch that waits for it to land.
 */
using BehaviorMachine;
using Timer = BehaviorMachine.Timer;
using System;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Models;
using DorleZa.Shared.Attributes;
using ObteRa.Entities.ControllerSets.SatyrBoss;
using Shared.Entity;

namespace ObteRa.Entities.Controllers.Enemies;

/// <summary>
/// Declares each tunable parameter with its default value; EntityInitialize reads them back by the
/// same string keys, so both sides must keep matching names.
/// </summary>
[ControllerParameter("walk_speed", 1f)]
[ControllerParameter("run_speed", 1.32f)]
[ControllerParameter("should_wander_home", false)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("attack_range", 4)]
[ControllerParameter("attack_charge_duration", 0.1f)]
[ControllerParameter("first_attack_spell", "satyr_bandit_first_slash_attack:0")]
[ControllerParameter("first_attack_spell_trigger_delay", 0.1344f)]
[ControllerParameter("second_attack_spell", "satyr_bandit_second_slash_attack:0")]
[ControllerParameter("second_attack_spell_trigger_delay", 0.1344f)]
[ControllerParameter("attack_movement_lock_duration", 0.4f)]
[ControllerParameter("attack_cooldown", 0f)]
[ControllerParameter("is_patroller", false)]
[ControllerParameter("patrol_route", "0-1-2")]
[ControllerParameter("patrol_route_start_index", 0)]
[ControllerParameter("patrol_mode", PatrolMode.PingPong)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
public class ServerSatyrBarbarianController : ServerBehaviorMachineController
{
    /// <summary>
    /// Integer animation ids passed to PlayAnimation and to the MoveAnim settings of the movement
    /// trees.
    /// </summary>
    public static class Anim
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Attack = 2;
        public const int Die = 3;
    }

    /// <summary>
    /// Blackboard key for the current target, written by TryGetThreateningEntity in the base state
    /// and read by the chase tree, the look-at nodes and every range check in aggro.
    /// </summary>
    private const string TargetEntity = "targetEntity";
    /// <summary>
    /// The base state's CooldownTimer drives this timer and the AttackOnCooldown flag, and the
    /// attack tree's final ResetCooldownTimer restarts both; the flag decides whether chase and
    /// idle go to attack or to idle.
    /// </summary>
    private const string AttackCooldownTimer = "attackCooldownTimer";
    private const string AttackOnCooldown = "attackOnCooldown";
    /// <summary>
    /// The patrol tree writes the stop time; the patrol idle state waits on it, and it must be
    /// above 0 for walk to hand over to idle.
    /// </summary>
    private const string CurrentPatrolPointStopTime = "currentPatrolPointStopTime";
    /// <summary>
    /// Filled by the patrol exit tree so that re-entering patrol first walks back to where the
    /// entity left the route.
    /// </summary>
    private const string CurrentPatrolPointPosition = "currentPatrolPointPosition";
    /// <summary>
    /// Holds a Guid, read with GetValue&lt;Guid&gt;; the thrown branch measures distance to it,
    /// moves toward it and checks it with IsEntityOk.
    /// </summary>
    private const string SatyrBoss = "satyr_boss";
    /// <summary>
    /// Counted up by the Timer in the wander state; wander idle may hand over to patrol only once
    /// it reaches 10.
    /// </summary>
    private const string WanderDurationTimer = "wanderDurationTimer";
    private const string DeadDurationTimer = "deadDurationTimer";

    private float _walkSpeed;
    private float _runSpeed;
    private bool _shouldWanderHome;
    private float _wanderHomeRadius;
    /// <summary>
    /// Min and Max pair; the Item1 and Item2 used in CreateStateMachine are these same two values.
    /// </summary>
    private (float Min, float Max) _wanderDistance;
    private (float Min, float Max) _wanderIdleDuration;
    private float _attackRange;
    private float _attackChargeDuration;
    private string _firstAttackSpell = "";
    private float _firstAttackSpellTriggerDelay;
    private string _secondAttackSpell = "";
    private float _secondAttackSpellTriggerDelay;
    private float _attackMovementLockDuration;
    private float _attackCooldown;
    private bool _isPatroller;
    private string _patrolRoute = "";
    private int _patrolRouteStartIndex;
    private PatrolMode _patrolMode;
    private float _pauseDurationAfterLosingAggro;
    /// <summary>
    /// When true, the base state starts in move_inside_satyr_boss_arena instead of passive.
    /// </summary>
    private bool _isSpawnedInsideSatyrBossArena;

    /// <summary>
    /// Loads parameters into fields. Values such as Wait durations and speeds are copied into nodes
    /// when CreateStateMachine builds them, so they must be set before it runs. Lambdas such as the
    /// _isPatroller checks instead read the field each time they are evaluated.
    /// </summary>
    public override void EntityInitialize()
    {
        _walkSpeed = Parameters.GetFloat("walk_speed");
        _runSpeed = Parameters.GetFloat("run_speed");
        _shouldWanderHome = true; // this doesn't make sense for a satyr barbarian.
        Parameters.GetBool("should_wander_home");
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
        // Tuple order is Min then Max, defaulting to 32 and 160.
        _wanderDistance = (
            Parameters.GetFloat("min_wander_distance"),
            Parameters.GetFloat("max_wander_distance")
        );
        _wanderIdleDuration = (
            Parameters.GetFloat("min_wander_idle_duration"),
            Parameters.GetFloat("max_wander_idle_duration")
        );
        _attackRange = Parameters.GetFloat("attack_range");
        _attackChargeDuration = Parameters.GetFloat("attack_charge_duration");
        _firstAttackSpell = Parameters.GetString("first_attack_spell");
        // Delay from starting the attack animation to casting the first spell. The second delay
        // then runs alongside turning toward the target again, before the second spell is cast.
        _firstAttackSpellTriggerDelay = Parameters.GetFloat("first_attack_spell_trigger_delay");
        _secondAttackSpell = Parameters.GetString("second_attack_spell");
        _secondAttackSpellTriggerDelay = Parameters.GetFloat("second_attack_spell_trigger_delay");
        // Wait after the second cast, before the cooldown is reset. Attack can leave for chase or
        // idle only after its tree succeeds, so the entity stays in place for this whole lock.
        _attackMovementLockDuration = Parameters.GetFloat("attack_movement_lock_duration");
        // Default 0; after stat scaling below, this becomes the CooldownTimer length in the base
        // state.
        _attackCooldown = Parameters.GetFloat("attack_cooldown");
        _isPatroller = Parameters.GetBool("is_patroller");
        _patrolRoute = Parameters.GetString("patrol_route");
        _patrolRouteStartIndex = Parameters.GetInt("patrol_route_start_index");
        // Falls back to PingPong if the parameter cannot be read as the enum.
        _patrolMode = Parameters.GetEnum("patrol_mode", PatrolMode.PingPong);
        _pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro");

        // Overwrites the three raw timings with the values GetCalculatedWeaponCooldownTimer
        // returns from the entity's stats. The raw values are not kept, so every Wait and the
        // cooldown use the scaled numbers.
        _attackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackChargeDuration);
        _attackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackMovementLockDuration);
        _attackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackCooldown);
        // Key shared with the arena controller; it chooses the base state's start child in
        // CreateStateMachine.
        _isSpawnedInsideSatyrBossArena = Parameters.GetBool(ServerSatyrBossArenaController.IsSpawnedInSatyrBossArenaKey);

        Entity.GravityScale = 1.5f;
        base.EntityInitialize();
    }

    /// <summary>
    /// Builds the state tree with SMBuilder, whose out variables hand back each state. It then
    /// attaches behavior trees and transitions to those states and returns the machine.
    /// </summary>
    public override StateMachine CreateStateMachine()
    {
        StateMachine machine = new SMBuilder()
            .Branch("base", out State baseState)
                .Branch("passive", out State passiveState)
                    .Branch("wander", out State wanderState)
                        .Leaf("no_player_nearby", out State wanderIdleState)
                        .Branch("player_nearby", out State playerWithinRoamingRangeState)
                            .Leaf("walk", out State wanderWalkState)
                            .Leaf("idle", out State wanderIdleState2)
                            .Leaf("walkHome", out State wanderWalkHomeState)
                        .End()
                    .End()
                    .Branch("patrol", out State patrolState)
                        .Leaf("walk", out State patrolWalkState)
                        .Leaf("idle", out State patrolIdleState)
                        .Leaf("walkHome", out State patrolWalkHomeState)
                    .End()
                .End()
                .Leaf("move_inside_satyr_boss_arena", out State moveInsideSatyrBossArenaState)
                .Branch("aggro", out State aggroState)
                    .Branch("default", out State defaultAggroState)
                       .Leaf("chase", out State chaseState)
                       .Leaf("attack", out State attackState)
                       .Leaf("idle", out State idleState)
                    .End()
                    .Branch("thrown_by_satyr_boss", out State thrownAggroState)
                        .Leaf("approach", out State approachState)
                        .Leaf("idle", out State thrownIdleState)
                    .End()
                .End()
            .End()
            .Build();

        // base
        baseState.UpdateBehaviorTree = new BTBuilder()
            .Composite(new ParallelSequence(false))
                .Leaf(new TryGetThreateningEntity(TargetEntity))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _attackCooldown, AttackCooldownTimer, AttackOnCooldown))
            .End()
            .Build();

        // The two conditions are exact opposites, so exactly one start child of passive matches.
        // Both read _isPatroller live rather than a copy taken at build time.
        passiveState.AddStartChildTransition(wanderState).Condition = ConditionHelper.Leaf(new CustomBool((_, _, _) => !_isPatroller));
        passiveState.AddStartChildTransition(patrolState).Condition = ConditionHelper.Leaf(new CustomBool((_, _, _) => _isPatroller));

        // Plays the aggro sound once each time aggro is entered.
        aggroState.EnterBehaviorTree = new BTBuilder()
            .Leaf(new PlaySfxOnEntityFromServer("event:/creature/Satyr/medium/satyr_medium_aggro"))
            .Build();

        // daydreaming
        wanderState.UpdateBehaviorTree = new BTBuilder()
            .Leaf(new Timer(Blackboard, WanderDurationTimer))
            .Build();
        // Idles within the configured duration range, 0.5 to 2 by default. When it succeeds,
        // wander idle goes to wander walk, or to patrol for a patroller whose wander timer has
        // reached 10.
        wanderIdleState2.UpdateBehaviorTree = BTFactory.IdleWithRange(0, _wanderIdleDuration.Min, _wanderIdleDuration.Max);
        // Walks to a wander point at walk speed, with the spawn position as home. When it succeeds
        // it returns to wander idle, so walk and idle alternate.
        wanderWalkState.UpdateBehaviorTree = BTFactory.Wander(new WanderBTSettings
        {
            MoveAnim = Anim.Walk,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition,
            MinWanderDistance = _wanderDistance.Item1,
            MaxWanderDistance = _wanderDistance.Item2,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard
        });
        // Entered first when the entity is outside _wanderHomeRadius of its spawn, as the start
        // transition of player_nearby checks. It returns home at run speed, then drops to wander
        // idle.
        wanderWalkHomeState.UpdateBehaviorTree = BTFactory.WanderWalkHome(new WanderWalkHomeBTSettings
        {
            HomePosition = SpawnPosition,
            MoveAnim = Anim.Walk,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed
        });

        // wanderIdle -> playerWithinRoamingRange (player nearby)
        wanderState.AddStartChildTransition(playerWithinRoamingRangeState).Condition = ConditionHelper.Leaf(new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)));

        // playerWithinRoamingRange -> wanderWalkHomeState (if we should wander home and are too far away)
        playerWithinRoamingRangeState.AddStartChildTransition(wanderWalkHomeState).Condition = ConditionHelper.Sequence(
            new CustomBool((_, _, _) => _shouldWanderHome),
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, Vector2>(
                Entity,
                SpawnPosition,
                _wanderHomeRadius))
        );

        // wander (idle) -> patrol (after wandering for a while)
        wanderIdleState2.AddTransition(patrolState).Condition = ConditionHelper.Sequence(
            new BehaviorTreeSucceeded(),
            new NumericalCondition<float>(WanderDurationTimer, ComparisonOperators.GreaterThanOrEqual, 10),
            new CustomBool(() => _isPatroller)
        );

        // wander (player nearby) -> wander (no player nearby)
        playerWithinRoamingRangeState.AddTransition(wanderIdleState).Condition = ConditionHelper.Sequence(
            new Wait(0.5f),
            new CustomBool(() => EnemyUtil.IsOutsideFoW(Entity))
        );
        // wander (no player nearby) -> wander (player nearby)
        wanderIdleState.AddTransition(playerWithinRoamingRangeState).Condition = ConditionHelper.Sequence(
            new Wait(0.5f),
            new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity))
        );

        // wander (idle) -> wander (walk)
        wanderIdleState2.AddTransition(wanderWalkState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // wander (walk) -> wander (idle)
        wanderWalkState.AddTransition(wanderIdleState2).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // walk home -> wander (idle)
        wanderWalkHomeState.AddTransition(wanderIdleState2).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // When patrol is left from its walk leaf, for example on aggro, this saves the current
        // position. On re-entry the start transition sees a non-null CurrentPatrolPointPosition
        // and walks back there first. Leaving from idle or walk-home keeps the position already
        // stored.
        patrolState.ExitBehaviorTree = new BTBuilder()
            .Leaf(new Custom((context, blackboard, _) =>
            {
                if (BehaviorMachine.IsCurrentState(patrolWalkState))
                {
                    blackboard.SetValue(CurrentPatrolPointPosition, context.Entity.Position2);
                }

                // Returns Success whether or not a position was stored.
                return Node.Status.Success;
            }))
            .Build();
        // Shares the stop-time and position keys with the idle and walk-home states, so all three
        // read the same patrol progress.
        patrolWalkState.UpdateBehaviorTree = BTFactory.Patrol(new PatrolBTSettings
        {
            Blackboard = BehaviorMachine.Blackboard,
            Entity = Entity,
            PatrolMode = _patrolMode,
            PatrolRoute = _patrolRoute,
            PatrolSpeed = _walkSpeed,
            PatrolRouteStartIndex = _patrolRouteStartIndex,
            MoveAnim = Anim.Walk,
            CurrentPatrolPointStopTime = CurrentPatrolPointStopTime,
            CurrentPatrolPointPosition = CurrentPatrolPointPosition,
        });
        // Idles for the stop time the patrol tree stored. It is reached only when the walk tree
        // terminated with that time above 0; with a stop time of 0 the walk leg never pauses.
        patrolIdleState.UpdateBehaviorTree = BTFactory.Idle(0, CurrentPatrolPointStopTime);
        // The literal 1 sits where the arena move passes Anim.Walk, whose value is 1.
        patrolWalkHomeState.UpdateBehaviorTree = BTFactory.MoveToPosition(CurrentPatrolPointPosition, 1,
            _runSpeed);
        // patrol -> patrol (walk home)
        patrolState.AddStartChildTransition(patrolWalkHomeState).Condition =
            ConditionHelper.InvertLeaf(new IsNull<Vector2>(CurrentPatrolPointPosition));

        // If the patrol walk or the walk home fails, the entity falls back to wandering. It
        // returns to patrol only through wander idle, after 10 on the wander timer.
        patrolWalkState.AddTransition(wanderState).Condition = ConditionHelper.Leaf(new BehaviorTreeFailed());
        patrolWalkHomeState.AddTransition(wanderState).Condition = ConditionHelper.Leaf(new BehaviorTreeFailed());
        // Needs both a terminated walk tree and a stop time greater than 0 to pause at the point.
        patrolWalkState.AddTransition(patrolIdleState).Condition = ConditionHelper.Sequence(
            new BehaviorTreeTerminated(),
            new NumericalCondition<float>(CurrentPatrolPointStopTime, ComparisonOperators.GreaterThan, 0)
        );
        // Idle and walk-home both resume the patrol walk once their trees succeed, closing the
        // patrol loop.
        patrolIdleState.AddTransition(patrolWalkState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        patrolWalkHomeState.AddTransition(patrolWalkState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // Idle has only an enter tree, so the entity stays still while the chase and attack
        // transitions poll range and cooldown.
        idleState.EnterBehaviorTree = new BTBuilder()
            .Leaf(new PlayAnimation(Anim.Idle))
            .Build();

        // chase
        chaseState.UpdateBehaviorTree = BTFactory.Chase(new ChaseBTSettings
        {
            TargetEntity = TargetEntity,
            MoveAnim = Anim.Walk,
            AccelerationScaling = _runSpeed,
        });

        // attack
        attackState.UpdateBehaviorTree = new BTBuilder()
            .Composite(new Sequence())
            .Leaf(new PlayAnimation(Anim.Idle))
            .Leaf(new LookAt<EntityWrapper>(TargetEntity))
            .Composite(new ParallelSequence(false))
            .Leaf(new Wait(_attackChargeDuration))
            .Composite(new Sequence())
            .Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
            .Leaf(new SmoothLookInDirection("targetEntityDirection"))
            .End()
            .End()
            .Leaf(new PlayAnimation(Anim.Attack))
            .Leaf(new PlaySfxOnEntityFromServer("event:/items/dagger_swing", (0.8f, 1f), 0.5f))
            .Leaf(new Wait(_firstAttackSpellTriggerDelay))
            .Leaf(new CastSpellNode(new CastSpellNode.Args
            {
                SpellId = _firstAttackSpell
            }))
            .Leaf(new PlaySfxOnEntityFromServer("event:/creature/Satyr/medium/satyr_medium_attack"))
            .Leaf(new PlaySfxOnEntityFromServer("event:/items/dagger_swing", (0.8f, 1f), 0.5f))
            .Composite(new ParallelSequence(false))
            .Leaf(new Wait(_secondAttackSpellTriggerDelay))
            .Composite(new Sequence())
            .Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
            .Leaf(new SmoothLookInDirection("targetEntityDirection"))
            .End()
            .End()
            .Leaf(new CastSpellNode(new CastSpellNode.Args
            {
                SpellId = _secondAttackSpell
            }))
            .Leaf(new Wait(_attackMovementLockDuration))
            .Leaf(new ResetCooldownTimer(AttackCooldownTimer, AttackOnCooldown))
            .End()
            .Build();

        // passive -> aggro (if we have a target)
        passiveState.AddTransition(aggroState).Condition = ConditionHelper.Leaf(new HasThreateningEntity(Node.Status.Failure));

        // aggro -> passive (if we no longer have a target)
        ref var aggroToPassiveTransition = ref aggroState.AddTransition(passiveState);
        // Aggro ends as soon as HasThreateningEntity no longer holds, inverted here.
        aggroToPassiveTransition.Condition = ConditionHelper.InvertLeaf(new HasThreateningEntity(Node.Status.Failure));
        // While moving to passive, stops the entity, plays idle and waits
        // _pauseDurationAfterLosingAggro, 0.7 by default, before passive behavior starts.
        aggroToPassiveTransition.OnTransitionBT =
            new BTBuilder()
                .Composite(new Sequence())
                    .Leaf(new StopMoving())
                    .Leaf(new PlayAnimation(Anim.Idle))
                    .Leaf(new Wait(_pauseDurationAfterLosingAggro))
                .End()
                .Build();

        // attack -> chase (after we've attacked and the target is out of range)
        attackState.AddTransition(chaseState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange))
        );
        // attack -> idle (after we've attacked and the target is still in range)
        attackState.AddTransition(idleState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );

        /* SATYR BOSS BEHAVIOR REQUESTS */
        // chase -> thrown by satyr boss
        chaseState.AddTransition(thrownAggroState).Condition = ConditionHelper.Leaf(
            new ReceiveBehaviorRequest("satyr_boss_throw_satyr",
                ConditionHelper.Sequence(
                    new CustomBool(() => Entity.Position.Z <= float.Epsilon),
                    new StopMoving()
                )
            )
        );

        // thrown by satyr boss -> thrown-idle (if we are nearby the boss)
        thrownAggroState.AddStartChildTransition(thrownIdleState).Condition = ConditionHelper.Leaf(
            new IsInRange<EntityWrapper, Guid>(Entity, SatyrBoss, 32));

        // approach -> thrown-idle (when we're done approaching)
        approachState.AddTransition(thrownIdleState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // thrown-idle -> chase (after we no longer have height)
        thrownIdleState.AddTransition(chaseState).Condition = ConditionHelper.MemSequence(
            new CustomBool(() => Entity.HeightFromFloor > float.Epsilon),
            new CustomBool(() => Entity.HeightFromFloor <= float.Epsilon)
        );
        // thrown by satyr boss -> chase (if the boss is gone)
        thrownAggroState.AddTransition(chaseState).Condition = ConditionHelper.Leaf(new CustomBool(() =>
        {
            // Reads the boss Guid from the same key the thrown branch uses. If IsEntityOk rejects
            // it, the entity leaves the thrown branch for chase.
            var satyrBossId = Blackboard.GetValue<Guid>(SatyrBoss);
            return !EnemyUtil.IsEntityOk(Entity.System, satyrBossId, out _);
        }));

        // chase -> attack (if attack is off cooldown and we're within attack range)
        chaseState.AddTransition(attackState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );

        // chase -> idle (if attack is on cooldown and we're within attack range)
        chaseState.AddTransition(idleState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );

        // idle -> attack (after attack becomes off cooldown and target is in attack range)
        idleState.AddTransition(attackState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );

        // idle -> chase (target moves out of range)
        idleState.AddTransition(chaseState).Condition = ConditionHelper.Sequence(
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)),
            new Wait(0.15f)
        );

        // Approach moves toward the boss at run speed. The thrown branch is entered from chase
        // only on a satyr_boss_throw_satyr request while the entity is at Z ≤ float.Epsilon, which
        // also stops it. Within 32 of the boss it starts directly in thrown idle.
        approachState.UpdateBehaviorTree = BTFactory.MoveToEntity(SatyrBoss, Anim.Walk, _runSpeed);

        // Stops and plays idle once on entry, then the update tree keeps the entity facing the
        // target.
        thrownIdleState.EnterBehaviorTree = new BTBuilder()
            .Composite(new Sequence())
            .Leaf(new StopMoving())
            .Leaf(new PlayAnimation(Anim.Idle))
            .End()
            .Build();

        thrownIdleState.UpdateBehaviorTree = new BTBuilder()
            .Leaf(new LookAt<EntityWrapper>(TargetEntity))
            .Build();

        // Runs on any exit from thrown idle. The path to chase needs the memory sequence to see
        // HeightFromFloor first above float.Epsilon and later back at or below it, meaning the
        // entity was thrown and has landed.
        thrownIdleState.ExitBehaviorTree = new BTBuilder()
            .Leaf(new CustomVoid(() =>
            {
                // Sets air friction to 0 and turns entity collision back on on leaving this state.
                Entity.AirFriction = 0;
                Entity.NoEntityCollision = false;
            }))
            .Build();

        // Picks a target point as the entity enters the state and stores it under "position" for
        // the move tree.
        moveInsideSatyrBossArenaState.EnterBehaviorTree = new BTBuilder().Leaf(new CustomVoid(() =>
        {
            // Inflates a copy of the arena rectangle by -16 on each axis, then takes the point on
            // that rectangle's edge closest to the entity.
            var arena = ServerSatyrBossArenaController.ArenaRectangle.InflateReturnCopy(-16f, -16f);
            var closestPoint = arena.GetClosestPointOnRectEdge(Entity.Position2);
            Blackboard.SetValue("position", closestPoint);
        })).Build();
        // Moves to that point at run speed; success hands over to passive.
        moveInsideSatyrBossArenaState.UpdateBehaviorTree = BTFactory.MoveToPosition("position", Anim.Walk, _runSpeed);

        // Chosen only for entities spawned with the arena flag; other entities start elsewhere in
        // base.
        baseState.AddStartChildTransition(moveInsideSatyrBossArenaState).Condition = ConditionHelper.Leaf(new CustomBool(() => _isSpawnedInsideSatyrBossArena));
        moveInsideSatyrBossArenaState.AddTransition(passiveState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        return machine;
    }
}
