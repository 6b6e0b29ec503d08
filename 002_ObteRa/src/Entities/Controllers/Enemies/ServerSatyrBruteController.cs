/*
 * Runs a server-side enemy through a nested state machine. The passive branch wanders or patrols,
 * an optional first step walks the entity into the satyr boss arena, and the aggro branch chases,
 * punches and idles around an attack cooldown, with a sub-branch for being thrown by the boss.
 * EntityInitialize fills the fields that CreateStateMachine's closures and tree nodes read, and it
 * calls the base initializer only after filling them. Each tick the base state's update tree
 * refreshes the targetEntity and attackOnCooldown blackboard keys, and most aggro transitions read
 * those keys together with the attack range.
 */
using BehaviorMachine;
using Timer = BehaviorMachine.Timer;
using DorleZa.Shared.Attributes;
using ObteRa.Entities.ControllerSets;
using ObteRa.Entities.ControllerSets.SatyrBoss;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace ObteRa.Entities.Controllers.Enemies;

/// <summary>
/// Each attribute pairs a parameter name with its default; EntityInitialize reads them back by the
/// same string, so a rename here needs the matching Get call changed too.
/// </summary>
[ControllerParameter("walk_speed", 0.4f)]
[ControllerParameter("run_speed", 0.7f)]
[ControllerParameter("should_wander_home", false)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("attack_spell", "satyr_brute_punch:0")]
[ControllerParameter("attack_range", 6)]
[ControllerParameter("attack_charge_duration", 0f)]
[ControllerParameter("attack_spell_trigger_delay", 0.416f)]
[ControllerParameter("attack_movement_lock_duration", 0.4f)]
[ControllerParameter("attack_cooldown", 0f)]
[ControllerParameter("is_patroller", false)]
[ControllerParameter("patrol_route", "0-1-2")]
[ControllerParameter("patrol_route_start_index", 0)]
[ControllerParameter("patrol_mode", PatrolMode.PingPong)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
public class ServerSatyrBruteController : ServerBehaviorMachineController
{
    /// <summary>
    /// Blackboard key names shared by tree nodes and transition conditions; the node that writes a
    /// key and the condition that reads it must use the same string.
    /// </summary>
    private const string TargetEntity = "targetEntity";
    private const string AttackCooldownTimer = "attackCooldownTimer";
    private const string AttackOnCooldown = "attackOnCooldown";
    
    /// <summary>
    /// Patrol keys hold how long to pause at the current point and where the entity was when it
    /// left patrol mid-walk.
    /// </summary>
    private const string CurrentPatrolPointStopTime = "currentPatrolPointStopTime";
    private const string CurrentPatrolPointPosition = "currentPatrolPointPosition";
    
    /// <summary>
    /// Blackboard key read as the boss's Guid by the approach movement, the 32-unit range check and
    /// the boss-alive check in the thrown branch.
    /// </summary>
    private const string SatyrBoss = "satyr_boss";
    /// <summary>
    /// The wander branch ticks this timer, and idle wander hands back to patrol once it reaches 10.
    /// </summary>
    private const string WanderDurationTimer = "wanderDurationTimer";
    private const string DeadDurationTimer = "deadDurationTimer";

    private float _walkSpeed = 0;
    private float _runSpeed = 0;

    private bool _shouldWanderHome = false;
    private float _wanderHomeRadius = 0;
    /// <summary>
    /// Min and Max are passed on as Item1 and Item2 to the wander and idle tree factories.
    /// </summary>
    private (float Min, float Max) _wanderDistance = (0, 0);
    private (float Min, float Max) _wanderIdleDuration = (0, 0);

    private string _attackSpell = "";
    private float _attackRange = 0;
    private float _attackChargeDuration = 0;
    private float _attackSpellTriggerDelay = 0;
    private float _attackMovementLockDuration = 0;
    private float _attackCooldown = 0;
    
    private bool _isPatroller = false;
    private string _patrolRoute = "";
    private int _patrolRouteStartIndex = 0;
    private PatrolMode _patrolMode = PatrolMode.PingPong;

    private float _pauseDurationAfterLosingAggro = 0;
    
    private bool _isSpawnedInsideSatyrBossArena = false;
    
    /// <summary>
    /// Copies parameters into fields before base initialization, so the trees built later capture
    /// configured values rather than the zero field initializers.
    /// </summary>
    public override void EntityInitialize()
    {
        // Wander
        _walkSpeed = Parameters.GetFloat("walk_speed");
        _runSpeed = Parameters.GetFloat("run_speed");

        _shouldWanderHome = true;
        Parameters.GetBool("should_wander_home");
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
        
        _wanderDistance = (
            Parameters.GetFloat("min_wander_distance"),
            Parameters.GetFloat("max_wander_distance")
        );
        
        _wanderIdleDuration = (
            Parameters.GetFloat("min_wander_idle_duration"),
            Parameters.GetFloat("max_wander_idle_duration")
        );

        _attackSpell = Parameters.GetString("attack_spell");
        _attackRange = Parameters.GetFloat("attack_range");
        _attackChargeDuration = Parameters.GetFloat("attack_charge_duration");
        _attackSpellTriggerDelay = Parameters.GetFloat("attack_spell_trigger_delay");
        _attackMovementLockDuration = Parameters.GetFloat("attack_movement_lock_duration");
        _attackCooldown = Parameters.GetFloat("attack_cooldown");
        
        _isPatroller = Parameters.GetBool("is_patroller");
        _patrolRoute = Parameters.GetString("patrol_route");
        _patrolRouteStartIndex = Parameters.GetInt("patrol_route_start_index");
        _patrolMode = Parameters.GetEnum<PatrolMode>("patrol_mode");
        
        _pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro");
        
        // Only the charge, movement-lock and cooldown durations go through the weapon-cooldown
        // stat calculation; the spell trigger delay keeps its raw parameter value.
        _attackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackChargeDuration);
        _attackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackMovementLockDuration);
        _attackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackCooldown);

        // The key is owned by the arena controller; when true, the base state starts in the
        // move-inside-arena leaf instead of passive.
        _isSpawnedInsideSatyrBossArena = Parameters.GetBool(ServerSatyrBossArenaController.IsSpawnedInSatyrBossArenaKey);
        
        Entity.GravityScale = 1.5f;
        
        // Runs last so that every field above is already set.
        base.EntityInitialize();
    }

    /// <summary>
    /// Animation indices handed to PlayAnimation nodes and to the MoveAnim settings of the movement
    /// factories.
    /// </summary>
    public static class Anim
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Attack = 2;
        public const int Die = 3;
    }
    
    /// <summary>
    /// Builds the state tree first, then attaches behavior trees and transitions by the leaf and
    /// branch handles captured through the out variables.
    /// </summary>
    public override BehaviorMachine.StateMachine CreateStateMachine()
    {
        var stateMachine = new SMBuilder()
            .Branch("base", out var baseState, 0, 1)
                .Branch("passive", out var passiveState, 1, 2)
                    .Branch("wander", out var wanderState, 0, 1)
                        .Leaf("no_player_nearby", out var noPlayerNearbyState, 1, 0)
                        .Branch("player_nearby", out var playerNearbyState, 1, 1)
                            .Leaf("walk", out var nestedWalkState, 1, 0)
                            .Leaf("idle", out var nestedIdleState, 2, 0)
                            .Leaf("walkHome", out var nestedWalkHomeState, 1, 0)
                        .End()
                    .End()

                    .Branch("patrol", out var patrolState, 0, 1)
                        .Leaf("walk", out var patrolWalkState, 2, 0)
                        .Leaf("idle", out var patrolIdleState, 1, 0)
                        .Leaf("walkHome", out var patrolWalkHomeState, 2, 0)
                    .End()
                .End()
                    
                .Leaf("move_inside_satyr_boss_arena", out var moveInsideSatyrBossArenaState, 1, 0)

                .Branch("aggro", out var aggroState, 1, 0)
                    .Branch("default", out _, 0, 0)
                        .Leaf("chase", out var chaseState, 3, 0)
                        .Leaf("attack", out var attackState, 2, 0)
                        .Leaf("idle", out var idleState, 2, 0)
                    .End()

                    .Branch("thrown_by_satyr_boss", out var thrownBySatyrBossState, 1, 1)
                        .Leaf("approach", out var approachState, 1, 0)
                        .Leaf("idle", out var throwIdleState, 1, 0)
                    .End()
                .End()
            .End()
            .Build();

        // state:base = { UpdateBehaviorTree }
        baseState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new ParallelSequence(requireAll: false))
                .Leaf(new TryGetThreateningEntity(TargetEntity))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _attackCooldown, AttackCooldownTimer, 
                    AttackOnCooldown))
            .End().Build();

        // The two start conditions are exact opposites, so exactly one of wander or patrol is
        // chosen on entering passive.
        passiveState.AddStartChildTransition(wanderState).Condition =
            ConditionHelper.Leaf(new CustomBool(
                (_, _, _) => !_isPatroller));
        passiveState.AddStartChildTransition(patrolState).Condition =
            ConditionHelper.Leaf(new CustomBool(
                (_, _, _) => _isPatroller));
            
        // state:aggro = { EnterBehaviorTree }
        aggroState.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new PlaySfxOnEntityFromServer("event:/creature/Satyr/large/satyr_large_aggro"))
            .Build();
        
        // state::wander = { UpdateBehaviorTree }
        wanderState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Leaf(new Timer(Blackboard, WanderDurationTimer))
            .Build();
        
        // state::idle = { UpdateBehaviorTree }
        nestedIdleState.UpdateBehaviorTree = BTFactory.IdleWithRange(Anim.Idle, _wanderIdleDuration.Item1, _wanderIdleDuration.Item2);

        // vanillaState::walk = { UpdateBehaviorTree }
        nestedWalkState.UpdateBehaviorTree = BTFactory.Wander(new()
        {
            MoveAnim = Anim.Walk,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition,
            MinWanderDistance = _wanderDistance.Item1,
            MaxWanderDistance = _wanderDistance.Item2,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard
        });
        
        // vanillaState::walkHome = { UpdateBehaviorTree }
        nestedWalkHomeState.UpdateBehaviorTree = BTFactory.WanderWalkHome(new()
        {
            HomePosition = SpawnPosition,
            MoveAnim = Anim.Walk,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed
        });
        
        // Wander begins in player_nearby when Entity.IsOutsideFoW() is false.
        wanderState.AddStartChildTransition(playerNearbyState).Condition = ConditionHelper.Leaf(new CustomBool(() => !Entity.IsOutsideFoW()));
        // Walks home first when wandering home is enabled and the entity is beyond the radius from
        // spawn, e.g. radius 256 and 300 units away gives walkHome, while 200 away does not.
        playerNearbyState.AddStartChildTransition(nestedWalkHomeState).Condition = ConditionHelper.Sequence(
            new CustomBool((_, _, _) => _shouldWanderHome),
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius)));

        // The 0.5 Wait in each direction keeps the two states from flipping on every tick that
        // IsOutsideFoW changes.
        playerNearbyState.AddTransition(noPlayerNearbyState).Condition = ConditionHelper.Sequence(
            new Wait(0.5f),
            new CustomBool(() => Entity.IsOutsideFoW()));
        noPlayerNearbyState.AddTransition(playerNearbyState).Condition = ConditionHelper.Sequence(
            new Wait(0.5f),
            new CustomBool(() => !Entity.IsOutsideFoW()));

        // Like the walk transition below, this needs the idle tree to succeed, but it also needs
        // the wander timer at 10 or more and the patroller flag, so a patroller that fell back to
        // wander returns to patrol.
        nestedIdleState.AddTransition(patrolState).Condition =
            ConditionHelper.Sequence(
                new BehaviorTreeSucceeded(),
                new NumericalCondition<float>(WanderDurationTimer, ComparisonOperators.GreaterThanOrEqual, 10f),
                new CustomBool(() => _isPatroller));
        nestedIdleState.AddTransition(nestedWalkState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        nestedWalkState.AddTransition(nestedIdleState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        nestedWalkHomeState.AddTransition(nestedIdleState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // Leaving patrol while in the walk leaf stores the current position, so re-entering patrol
        // starts in walkHome and returns there before resuming the route.
        patrolState.ExitBehaviorTree = BTBuilderPool.Get().Leaf(new Custom((ctx, blackboard, _) =>
        {
            if (BehaviorMachine.IsCurrentState(patrolWalkState))
            {
                // Only the walk leaf records the point; leaving from idle or walkHome keeps
                // whatever position was stored before.
                blackboard.SetValue(CurrentPatrolPointPosition, ctx.Entity.Position2);
            }
            return Node.Status.Success;
        })).Build();
        
        // state:vanilla:patrol = { UpdateBehaviorTree }
        patrolWalkState.UpdateBehaviorTree = BTFactory.Patrol(new()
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
        
        // Idles for the stop time that the patrol tree wrote for the point just reached.
        patrolIdleState.UpdateBehaviorTree = BTFactory.Idle(Anim.Idle, CurrentPatrolPointStopTime);
        
        // Moves back to the stored leave point at run speed; once it arrives, the success
        // transition below resumes the route.
        patrolWalkHomeState.UpdateBehaviorTree = BTFactory.MoveToPosition(CurrentPatrolPointPosition, Anim.Walk, _runSpeed);
        // Taken only once a leave point has been stored; otherwise patrol starts with its default
        // child.
        patrolState.AddStartChildTransition(patrolWalkHomeState).Condition =
            ConditionHelper.InvertLeaf(new IsNull<Vector2>(CurrentPatrolPointPosition));
        
        // A failing patrol or return tree drops the entity into wander instead of retrying the
        // route.
        patrolWalkState.AddTransition(wanderState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeFailed());
        patrolWalkHomeState.AddTransition(wanderState).Condition =
            ConditionHelper.Leaf(new BehaviorTreeFailed());
        
        // A point with a stop time of 0 never reaches the idle leaf; a positive time pauses there
        // for that long.
        patrolWalkState.AddTransition(patrolIdleState).Condition = ConditionHelper.Sequence(
            new BehaviorTreeTerminated(),
            new NumericalCondition<float>(CurrentPatrolPointStopTime, ComparisonOperators.GreaterThan, 0));
        patrolIdleState.AddTransition(patrolWalkState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        patrolWalkHomeState.AddTransition(patrolWalkState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // state::aggro:default = { EnterBehaviorTree, UpdateBehaviorTree }
        idleState.EnterBehaviorTree = BTBuilderPool.Get().Leaf(new PlayAnimation(Anim.Idle)).Build();

        // Chases the blackboard target at run speed; chase only leaves once the target is within
        // attack range or a throw request arrives.
        chaseState.UpdateBehaviorTree = BTFactory.Chase(new()
        {
            TargetEntity = TargetEntity,
            MoveAnim = Anim.Walk,
            AccelerationScaling = _runSpeed
        });
        
        // Faces the target, turns during the charge wait, then plays the attack animation and
        // casts the spell after the trigger delay. With the defaults (charge 0, delay 0.416, lock
        // scaled from 0.4) the spell fires about 0.416 after the attack animation begins. The
        // final reset puts the attack on cooldown, which the attack-exit transitions require.
        attackState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new LookAt<EntityWrapper>(TargetEntity))
                .Composite(new ParallelSequence(requireAll: false))
                    .Leaf(new Wait(_attackChargeDuration))
                    .Composite(new Sequence())
                        .Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
                        .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                    .End()
                .End()
                .Leaf(new PlayAnimation(Anim.Attack))
                .Leaf(new PlaySfxOnEntityFromServer("event:/player/movement/dash", new (0.8f, 1), 0.2f))
                .Leaf(new Wait(_attackSpellTriggerDelay))
                .Leaf(new PlaySfxOnEntityFromServer("event:/player/movement/dash", new (1, 1.2f), 0.8f))
                .Leaf(new CastSpellNode(new()
                {
                    SpellId = _attackSpell
                }))
                .Leaf(new PlaySfxOnEntityFromServer("event:/creature/Satyr/large/satyr_large_attack"))
                .Leaf(new Wait(_attackMovementLockDuration))
                .Leaf(new ResetCooldownTimer(AttackCooldownTimer, AttackOnCooldown, 0))
            .End()
            .Build();
        
        // state::aggro:thrown_by_satyr_boss = { UpdateBehaviorTree }
        approachState.UpdateBehaviorTree = BTFactory.MoveToEntity(SatyrBoss, Anim.Walk, _runSpeed, 16);
        // Stops movement and shows idle while waiting next to the boss to be thrown.
        throwIdleState.EnterBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new StopMoving())
                .Leaf(new PlayAnimation(Anim.Idle))
            .End().Build();
        // Keeps facing the target while waiting.
        throwIdleState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Leaf(new LookAt<EntityWrapper>(TargetEntity))
            .Build();
        // On leaving the wait, AirFriction goes to 0 and entity collision is turned back on.
        throwIdleState.ExitBehaviorTree = BTBuilderPool.Get().Leaf(new CustomVoid(() =>
        {
            Entity.AirFriction = 0;
            Entity.NoEntityCollision = false;
        })).Build();
        
        // satyr_boss_arena
        moveInsideSatyrBossArenaState.EnterBehaviorTree = BTBuilderPool.Get().Leaf(new CustomVoid(() =>
        {
            // Shrinks the arena by 16 on each axis and picks the nearest point on the edge of that
            // smaller rectangle, storing it under "position" for the update tree below.
            var arenaRect = ServerSatyrBossArenaController.ArenaRectangle.InflateReturnCopy(-16, -16);
            var closestPos = arenaRect.GetClosestPointOnRectEdge(Entity.Position2);
            
            Blackboard.SetValue("position", closestPos);
        })).Build();
        moveInsideSatyrBossArenaState.UpdateBehaviorTree = BTFactory.MoveToPosition("position", Anim.Walk, _runSpeed);
        // Start child of base only for entities flagged as spawned in the arena; reaching the edge
        // point hands over to passive.
        baseState.AddStartChildTransition(moveInsideSatyrBossArenaState).Condition =
            ConditionHelper.Leaf(new CustomBool(() => _isSpawnedInsideSatyrBossArena));
        moveInsideSatyrBossArenaState.AddTransition(passiveState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        
        // state::aggro = { transitions }
        passiveState.AddTransition(aggroState).Condition = ConditionHelper.Leaf(new HasThreateningEntity());
        // Kept by ref so that OnTransitionBT can be attached once the other transitions are set
        // up.
        ref var aggroToPassiveTransition = ref aggroState.AddTransition(passiveState);
        aggroToPassiveTransition.Condition = ConditionHelper.InvertLeaf(new HasThreateningEntity());

        // aggro:default = { transitions for attack }
        attackState.AddTransition(chaseState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)));

        // The same finished-and-cooling-down attack with the target still in range waits in idle
        // instead.
        attackState.AddTransition(idleState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange));
        
        // aggro:default = { transitions for approach and throwIdle }
        chaseState.AddTransition(thrownBySatyrBossState).Condition =
            ConditionHelper.Leaf(new ReceiveBehaviorRequest("satyr_boss_throw_satyr", ConditionHelper.Sequence(
                new CustomBool(() => Entity.Position.Z <= float.Epsilon),
                new StopMoving())));
        
        // Starts directly in the wait leaf when already within 32 units of the boss.
        thrownBySatyrBossState.AddStartChildTransition(throwIdleState).Condition =
            ConditionHelper.Leaf(new IsInRange<EntityWrapper, Guid>(Entity, SatyrBoss, 32f));
        
        // Approach moves to within 16 of the boss, and its success hands over to the wait leaf.
        approachState.AddTransition(throwIdleState).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        // MemSequence needs the entity first seen above the floor and later back on it, so chase
        // resumes only after the throw has lifted it and it has landed.
        throwIdleState.AddTransition(chaseState).Condition = ConditionHelper.MemSequence(
            [
                new CustomBool(() => Entity.HeightFromFloor > float.Epsilon),
                new CustomBool(() => Entity.HeightFromFloor <= float.Epsilon)
            ], false);
        
        // If the boss stored on the blackboard is no longer valid per EnemyUtil.IsEntityOk, the
        // whole thrown branch gives up and returns to chase.
        thrownBySatyrBossState.AddTransition(chaseState).Condition =
            ConditionHelper.Leaf(new CustomBool(() =>
            {
                var satyrBoss = Blackboard.GetValue<Guid>(SatyrBoss);
                return !EnemyUtil.IsEntityOk(Entity.System, satyrBoss, out _);
            }));
        
        // aggro:default = { transitions for chase and idle }
        chaseState.AddTransition(attackState).Condition =
            ConditionHelper.Sequence(
                new BoolCondition(AttackOnCooldown, false),
                new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange));
        
        // In range but still cooling down: wait in idle rather than keep pushing into the target.
        chaseState.AddTransition(idleState).Condition =
            ConditionHelper.Sequence(
                new BoolCondition(AttackOnCooldown, true),
                new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange));
        
        // Idle attacks as soon as the cooldown clears, provided the target is still in range.
        idleState.AddTransition(attackState).Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange));
        
        // An out-of-range target must stay away for the 0.25 wait before idle resumes chasing.
        idleState.AddTransition(chaseState).Condition = ConditionHelper.Sequence(
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)),
            new Wait(0.25f));

        // On losing aggro, the entity stops, plays idle and pauses for the configured time (0.7 by
        // default) before passive behavior starts.
        aggroToPassiveTransition.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new StopMoving())
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new Wait(_pauseDurationAfterLosingAggro))
            .End()
            .Build();
        
        return stateMachine;
    }
}
