/*
 * Runs the server-side AI for a sword-wielding fallen enemy. EntityInitialize reads the controller
 * parameters into fields, and CreateStateMachine then builds a hierarchical state machine from
 * them. The outermost branch keeps the current threat and the attack cooldown up to date in shared
 * blackboard keys, which the wander, patrol, aggro and flee states below it read through their
 * transition conditions. OnDamaged can switch the aggro target to a closer attacker that is not in
 * the player faction before the base handling runs.
 */
using BehaviorMachine;
using Timer = BehaviorMachine.Timer;
using DorleZa.Shared.Attributes;
using ObteRa.Entities.CommonTasks;
using Microsoft.Xna.Framework;
using BM = BehaviorMachine;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Combat;

namespace ObteRa.Entities.Controllers.Enemies;

/// <summary>
/// Each attribute pairs a parameter name with a value, and EntityInitialize reads every one of
/// these names back through Parameters, so a key renamed here must also be renamed there.
/// </summary>
[ControllerParameter("is_burning_fallen", false)]
[ControllerParameter("walk_speed", 0.75f)]
[ControllerParameter("run_speed", 1f)]
[ControllerParameter("should_wander_home", true)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("attack_spell", "zombie_sword_attack:0")]
[ControllerParameter("attack_range", 4)]
[ControllerParameter("attack_charge_time", 0f)]
[ControllerParameter("attack_spell_trigger_delay", 0.3f)]
[ControllerParameter("attack_movement_lock_duration", 0.2f)]
[ControllerParameter("attack_cooldown", 0f)]
[ControllerParameter("is_patroller", false)]
[ControllerParameter("patrol_route", "0-1-2")]
[ControllerParameter("patrol_route_start_index", 0)]
[ControllerParameter("patrol_mode", PatrolMode.PingPong)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
public class ServerFallenSwordController : ServerBehaviorMachineController
{
    /// <summary>
    /// Animation ids handed to PlayAnimation nodes and to the MoveAnim field of the movement
    /// settings.
    /// </summary>
    public static class Anim
    {
        public const int Idle = 0;
        public const int Walk = 1;
        public const int Attack = 2;
    }
    
    #region Blackboard Keys
    /// <summary>
    /// Blackboard keys that let separate nodes share state. TargetEntity is written by
    /// TryGetThreateningEntity on the base branch and read by the chase, attack and flee trees.
    /// AttackOnCooldown is maintained by CooldownTimer, reset at the end of an attack and tested by
    /// every aggro transition.
    /// </summary>
    private const string TargetEntity = "targetEntity";
    private const string AttackCooldownTimer = "attackCooldownTimer";
    private const string AttackOnCooldown = "attackOnCooldown";
    /// <summary>
    /// Written by the patrol tree and read both by the patrol idle tree and by the walk-to-idle
    /// condition.
    /// </summary>
    private const string CurrentPatrolPointStopTime = "currentPatrolPointStopTime";
    /// <summary>
    /// Holds the spot where patrolling was interrupted. While it is not null, entering patrol
    /// starts with walking back to it.
    /// </summary>
    private const string CurrentPatrolPointPosition = "currentPatrolPointPosition";
    /// <summary>
    /// Ticked by the wander branch and compared against 10 seconds before a patroller may leave
    /// wandering.
    /// </summary>
    private const string WanderDurationTimer = "wanderDurationTimer";
    #endregion
    
    private float _walkSpeed;
    private float _runSpeed;
    private bool _shouldWanderHome;
    private float _wanderHomeRadius;
    /// <summary>
    /// Min and max pairs, used as the random range for wander distance and idle time.
    /// </summary>
    private (float Min, float Max) _wanderDistance;
    private (float Min, float Max) _wanderIdleDuration;
    private string _attackSpell = "";
    private float _attackRange;
    private float _attackChargeDuration;
    private float _attackSpellTriggerDelay;
    private float _attackMovementLockDuration;
    private float _attackCooldown;
    private bool _isPatroller;
    private string _patrolRoute = "";
    private int _patrolRouteStartIndex;
    private PatrolMode _patrolMode;
    private float _pauseDurationAfterLosingAggro;
    /// <summary>
    /// Fills the fields from Parameters before base.EntityInitialize runs. CreateStateMachine
    /// copies most of these values into node settings when it builds the machine. After that point,
    /// only the lambdas that read _isPatroller and _shouldWanderHome see later changes to a field.
    /// </summary>
    public override void EntityInitialize()
    {
        if (Parameters.GetBool("is_burning_fallen"))
        {
            BM.EnemyUtil.ApplyFallenBurningAura(Entity);
        }
        
        _walkSpeed = Parameters.GetFloat("walk_speed");
        _runSpeed = Parameters.GetFloat("run_speed");
        _shouldWanderHome = Parameters.GetBool("should_wander_home");
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
        _wanderDistance = (Parameters.GetFloat("min_wander_distance"), Parameters.GetFloat("max_wander_distance"));
        _wanderIdleDuration = (Parameters.GetFloat("min_wander_idle_duration"), Parameters.GetFloat("max_wander_idle_duration"));
        _attackSpell = Parameters.GetString("attack_spell");
        _attackRange = Parameters.GetFloat("attack_range");
        _attackChargeDuration = Parameters.GetFloat("attack_charge_time");
        _attackSpellTriggerDelay = Parameters.GetFloat("attack_spell_trigger_delay");
        _attackMovementLockDuration = Parameters.GetFloat("attack_movement_lock_duration");
        _attackCooldown = Parameters.GetFloat("attack_cooldown");
        _isPatroller = Parameters.GetBool("is_patroller");
        _patrolRoute = Parameters.GetString("patrol_route");
        _patrolRouteStartIndex = Parameters.GetInt("patrol_route_start_index");
        // Uses PingPong when the parameter cannot be read as a PatrolMode.
        _patrolMode = Parameters.GetEnum("patrol_mode", PatrolMode.PingPong);
        _pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro");
        // Only charge, movement lock and cooldown pass through the entity's weapon cooldown
        // calculation, so they scale with stats. The spell trigger delay and the pause after
        // losing aggro stay as configured.
        _attackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackChargeDuration);
        _attackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackMovementLockDuration);
        _attackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackCooldown);
        base.EntityInitialize();
    }
    
    /// <summary>
    /// Declares the state hierarchy first and then attaches behavior trees and transitions to the
    /// states it received through the out variables.
    /// </summary>
    public override BM.StateMachine CreateStateMachine()
    {
        // base holds normal and flee, and normal holds passive and aggro. passive splits into
        // wander and patrol. wander has a single no_player_nearby leaf beside a player_nearby
        // branch that cycles walk, idle and walkHome.
        var sm = new BM.SMBuilder()
            .Branch("base", out var baseBranch)
                .Branch("normal", out var normalBranch)
                    .Branch("passive", out var passiveBranch)
                        .Branch("wander", out var wanderBranch)
                            .Leaf("no_player_nearby", out var wanderIdleState)
                            .Branch("player_nearby", out var wanderPlayerNearbyBranch)
                                .Leaf("walk", out var wanderWalkState)
                                .Leaf("idle", out var wanderIdleState2)
                                .Leaf("walkHome", out var wanderWalkHomeState)
                            .End()
                        .End()
                        .Branch("patrol", out var patrolBranch)
                            .Leaf("walk", out var patrolWalkState)
                            .Leaf("idle", out var patrolIdleState)
                            .Leaf("walkHome", out var patrolWalkHomeState)
                        .End()
                    .End()
                    .Branch("aggro", out var aggroBranch)
                        .Leaf("chase", out var aggroChaseState)
                        .Leaf("attack", out var aggroAttackState)
                        .Leaf("idle", out var aggroIdleState)
                    .End()
                .End()
                .Leaf("flee", out var fleeState)
            .End()
            .Build();

        // Hung on the outermost branch so that the threat lookup and the cooldown timer stay
        // current for every state beneath it.
        baseBranch.UpdateBehaviorTree = BM.BTBuilderPool.Get()
            .Composite(new ParallelSequence())
                .Leaf(new TryGetThreateningEntity(TargetEntity))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _attackCooldown, AttackCooldownTimer, AttackOnCooldown))
            .End()
            .Build();

        // Entering normal goes straight to aggro when a threatening entity is already known.
        normalBranch.AddStartChildTransition(aggroBranch).Condition = ConditionHelper.Leaf(new HasThreateningEntity(Node.Status.Failure));
        
        // The two conditions are exact opposites, so entering passive picks exactly one of wander
        // or patrol, based on _isPatroller.
        ref var t1 = ref passiveBranch.AddStartChildTransition(wanderBranch);
        ref var t2 = ref passiveBranch.AddStartChildTransition(patrolBranch);
        
        t1.Condition = ConditionHelper.Leaf(new CustomBool((_, _, _) => !_isPatroller));
        t2.Condition = ConditionHelper.Leaf(new CustomBool((_, _, _) => _isPatroller));
        
        wanderBranch.UpdateBehaviorTree = BM.BTBuilderPool.Get()
            .Leaf(new Timer(Blackboard, WanderDurationTimer))
            .Build();
        
        wanderBranch.UpdateBehaviorTree = BM.BTBuilderPool.Get()
            .Leaf(new Timer(Blackboard, WanderDurationTimer))
            .Build();
        
        // Idles for a random time between the configured minimum and maximum before the tree
        // succeeds.
        wanderIdleState2.UpdateBehaviorTree = BM.BTFactory.IdleWithRange(0, _wanderIdleDuration.Min, _wanderIdleDuration.Max);
        // Wanders between the min and max distance at walk speed. The spawn position serves as
        // home when home wandering is enabled.
        wanderWalkState.UpdateBehaviorTree = BM.BTFactory.Wander(new WanderBTSettings
        {
            MoveAnim = Anim.Walk,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition,
            MinWanderDistance = _wanderDistance.Min,
            MaxWanderDistance = _wanderDistance.Max,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard
        });

        // Walks back within the home radius using run speed, not walk speed.
        wanderWalkHomeState.UpdateBehaviorTree = BM.BTFactory.WanderWalkHome(new WanderWalkHomeBTSettings
        {
            HomePosition = SpawnPosition,
            MoveAnim = Anim.Walk,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed
        });
        

        // Entering wander goes to player_nearby when the entity is not outside the fog of war.
        // Inside that branch, t4 starts at walkHome when the entity is beyond the radius. With the
        // default radius of 256, an entity 300 units from spawn enters at walkHome.
        ref var t3 = ref wanderBranch.AddStartChildTransition(wanderPlayerNearbyBranch);
        ref var t4 = ref wanderPlayerNearbyBranch.AddStartChildTransition(wanderWalkHomeState);
        
        t3.Condition = ConditionHelper.Leaf(new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)));
        t4.Condition = ConditionHelper.Sequence(
            new CustomBool((_, _, _) => _shouldWanderHome),
            new IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius, true, true).InvertLeaf()
        );
        
        
        // t5 and t6 switch between the passive no_player_nearby leaf and the active player_nearby
        // branch as the fog-of-war state changes, each after a 0.5 second wait. t7 through t10
        // drive the wander cycle inside player_nearby.
        ref var t5 = ref wanderPlayerNearbyBranch.AddTransition(wanderIdleState);
        ref var t6 = ref wanderIdleState.AddTransition(wanderPlayerNearbyBranch);
        ref var t7 = ref wanderIdleState2.AddTransition(patrolBranch);
        ref var t8 = ref wanderIdleState2.AddTransition(wanderWalkState);
        ref var t9 = ref wanderWalkState.AddTransition(wanderIdleState2);
        ref var t10 = ref wanderWalkHomeState.AddTransition(wanderIdleState2);
        
        t5.Condition = ConditionHelper.Sequence(
            new Wait(0.5f),
            new CustomBool(() => EnemyUtil.IsOutsideFoW(Entity))
        );
        t6.Condition = ConditionHelper.Sequence(
            new Wait(0.5f),
            new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity))
        );

        // This is how a patroller returns from wander to patrol: an idle must finish, and the
        // wander timer must have reached 10 seconds.
        t7.Condition = ConditionHelper.Sequence(
            new BehaviorTreeSucceeded(),
            WanderDurationTimer.NumericalExpr(ComparisonOperators.GreaterThanOrEqual, 10f),
            new CustomBool(() => _isPatroller)
        );
        
        // Idle, walk and walkHome hand over to each other whenever their tree succeeds, forming a
        // continuous wander loop.
        t8.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        
        t9.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        t10.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // Saves the entity's position only when patrol is left from the walk state. On re-entry,
        // t17 then sends the entity back to that point before patrolling resumes.
        patrolBranch.ExitBehaviorTree = BM.BTBuilderPool.Get()
            .Leaf(new Custom((context, blackboard, _) =>
            {
                if (BehaviorMachine.IsCurrentState(patrolWalkState))
                {
                    blackboard.SetValue(CurrentPatrolPointPosition, context.Entity.Position2);
                }
                
                return Node.Status.Success;
            }))
            .Build();
        
        // Follows the patrol route at walk speed. The tree publishes the stop time and position of
        // the current point through the two keys.
        patrolWalkState.UpdateBehaviorTree = BM.BTFactory.Patrol(new PatrolBTSettings
        {
            Blackboard = BehaviorMachine.Blackboard,
            Entity = Entity,
            PatrolMode = _patrolMode,
            PatrolRoute = _patrolRoute,
            PatrolSpeed = _walkSpeed,
            PatrolRouteStartIndex = _patrolRouteStartIndex,
            MoveAnim = Anim.Walk,
            CurrentPatrolPointStopTime = CurrentPatrolPointStopTime,
            CurrentPatrolPointPosition = CurrentPatrolPointPosition
        });

        // Idle waits for the stop time the patrol tree stored, and walkHome moves at run speed to
        // the saved position.
        patrolIdleState.UpdateBehaviorTree = BM.BTFactory.Idle(Anim.Idle, CurrentPatrolPointStopTime);
        patrolWalkHomeState.UpdateBehaviorTree = BM.BTFactory.MoveToPosition(CurrentPatrolPointPosition, Anim.Walk, _runSpeed);

        // The position key is only set once patrol has been interrupted, so a first entry skips
        // walkHome.
        ref var t17 = ref patrolBranch.AddStartChildTransition(patrolWalkHomeState);
        t17.Condition = ConditionHelper.InvertLeaf(new IsNull<Vector2>(CurrentPatrolPointPosition));
        
        // If patrolling or the walk back fails, the entity falls back to wandering, and t7 can
        // later return it to patrol.
        ref var t12 = ref patrolWalkState.AddTransition(wanderBranch);
        ref var t18 = ref patrolWalkHomeState.AddTransition(wanderBranch);
        
        t12.Condition = ConditionHelper.Leaf(new BehaviorTreeFailed());
        t18.Condition = ConditionHelper.Leaf(new BehaviorTreeFailed());
        
        ref var t11 = ref patrolWalkState.AddTransition(patrolIdleState);
        ref var t13 = ref patrolIdleState.AddTransition(patrolWalkState);
        ref var t14 = ref patrolWalkHomeState.AddTransition(patrolWalkState);
        
        // A point with a stop time of 0 does not pass this condition, so the walk moves straight
        // on without an idle.
        t11.Condition = ConditionHelper.Sequence(
            new BehaviorTreeTerminated(),
            CurrentPatrolPointStopTime.NumericalExpr(ComparisonOperators.GreaterThan, 0f));
        
        t13.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        t14.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        
        // Plays the idle animation on entry, and the state then waits for t25 or t26.
        aggroIdleState.EnterBehaviorTree = BM.BTBuilderPool.Get()
            .Leaf(new PlayAnimation(Anim.Idle))
            .Build();
        
        // Chases the shared target at run speed.
        aggroChaseState.UpdateBehaviorTree = BM.BTFactory.Chase(new ChaseBTSettings
        {
            TargetEntity = TargetEntity,
            MoveAnim = Anim.Walk,
            AccelerationScaling = _runSpeed
        });

        // Idles and faces the target, then waits out the charge time while turning toward the
        // target. Next come the attack animation, the trigger delay, the spell cast and both
        // sounds, followed by the movement lock and the cooldown reset. With the default values,
        // the spell fires about 0.3 seconds after the attack animation starts, plus the scaled
        // charge time.
        aggroAttackState.UpdateBehaviorTree = BM.BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new LookAt<EntityWrapper>(TargetEntity))
                .Composite(new ParallelSequence(requireAll: false))
                    .Leaf(new Wait(_attackChargeDuration))
                    .Composite(new Sequence())
                        .Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
                        .Leaf(new SmoothLookInDirection("targetEntityDirection", 360))
                    .End()
                .End()
                .Leaf(new PlayAnimation(Anim.Attack))
                .Leaf(new Wait(_attackSpellTriggerDelay))
                .Leaf(new CastSpellNode(new CastSpellNode.Args
                {
                    SpellId = _attackSpell
                }))
                .Leaf(new PlaySfxOnEntityFromServer("event:/creature/zombie/zombie_attack"))
                .Leaf(new PlaySfxOnEntityFromServer("event:/items/sword/sword_swing"))
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new Wait(_attackMovementLockDuration))
                .Leaf(new ResetCooldownTimer(AttackCooldownTimer, AttackOnCooldown, 0.0f))
            .End()
            .Build();
        
        
        // Moves away from the shared target at run speed.
        fleeState.UpdateBehaviorTree = BM.BTFactory.Flee(new FleeBTSettings
        {
            Entity = Entity,
            PathFindArgs = new PathFindTaskArgs(),
            MoveAnim = 1,
            AccelerationScaling = _runSpeed,
            Target = TargetEntity
        });

        // Flee sits outside normal, so it can interrupt both passive and aggro. It triggers for a
        // temporary entity during the day when the entity is outside both ghost town biomes.
        ref var t15 = ref normalBranch.AddTransition(fleeState);
        
        t15.Condition = ConditionHelper.Sequence(
            new CustomBool((_, _, _) => IsTemporary),
            new IsNight().InvertLeaf(),
            new IsInBiome("biome:ghosttown", "biome:ghosttown_center").InvertLeaf()
        );
            
        
        // Passive and aggro toggle on whether a threat exists, and t19 and t20 get transition
        // trees further down.
        ref var t19 = ref passiveBranch.AddTransition(aggroBranch);
        ref var t20 = ref aggroBranch.AddTransition(passiveBranch);
        
        t19.Condition = ConditionHelper.Leaf(new HasThreateningEntity(Node.Status.Failure));
        t20.Condition = ConditionHelper.InvertLeaf(new HasThreateningEntity(Node.Status.Failure));
        
        // Once the swing tree succeeds and the attack is on cooldown, the entity chases if the
        // target is out of range and otherwise idles until the cooldown ends.
        ref var t21 = ref aggroAttackState.AddTransition(aggroChaseState);
        ref var t22 = ref aggroAttackState.AddTransition(aggroIdleState);
        
        t21.Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange, true, true).InvertLeaf()
        );
        
        t22.Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange, true, true)
        );
        
        // From chase, a target in range leads to attack when the cooldown is off, or to idle when
        // it is still running.
        ref var t23 = ref aggroChaseState.AddTransition(aggroAttackState);
        ref var t24 = ref aggroChaseState.AddTransition(aggroIdleState);
        
        t23.Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange, true, true)
        );
        
        t24.Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, true),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange, true, true)
        );
        
        // From idle, the entity attacks as soon as the cooldown ends with the target in range. It
        // resumes chasing once the target is out of range and a 0.25 second wait has passed.
        ref var t25 = ref aggroIdleState.AddTransition(aggroAttackState);
        ref var t26 = ref aggroIdleState.AddTransition(aggroChaseState);
        
        t25.Condition = ConditionHelper.Sequence(
            new BoolCondition(AttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange, true, true)
        );
        
        t26.Condition = ConditionHelper.Sequence(
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange, true, true).InvertLeaf(),
            new Wait(0.25f)
        );
        
        // Plays the aggro sound while passing from passive to aggro.
        t19.OnTransitionBT = BM.BTBuilderPool.Get()
            .Leaf(new PlaySfxOnEntityFromServer("event:/creature/zombie/zombie_aggro"))
            .Build();
        
        // When aggro is lost, the entity stops moving, shows the idle animation and waits for the
        // configured pause before passive behavior takes over.
        t20.OnTransitionBT = BM.BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new StopMoving())
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new Wait(_pauseDurationAfterLosingAggro))
            .End()
            .Build();
        
        return sm;
    }
    
    /// <summary>
    /// Zero or negative damage returns at once. A damaging source that differs from the current
    /// target can take over the target, but only if it is strictly closer.
    /// </summary>
    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        if (damageResult.SourceEntity is not null && !Equals(damageResult.SourceEntity, Entity.TargetOfAggro))
        {
            // Stands in for an unlimited distance when there is no current target, so any attacker
            // within a million units counts as closer.
            var distance = 1000000.0f;
            
            if (Entity.TargetOfAggro is not null)
            {
                distance = Vector2.Distance(Entity.TargetOfAggro.Position2, Entity.Position2);
            }
            
            // For example, if the current target is 100 units away and a non-player attacker is 40
            // units away, the target switches. An attacker 150 units away leaves the target
            // unchanged and goes on to base.OnDamaged.
            if (Vector2.Distance(damageResult.SourceEntity.Position2, Entity.Position2) < distance)
            {
                // A closer source in the player faction returns here, which leaves the target
                // unchanged and also skips base.OnDamaged.
                if (damageResult.SourceEntity.FactionComponent.FactionMask.HasFlags(FactionMask.Player))
                {
                    return;
                }

                Entity.TargetOfAggro = damageResult.SourceEntity;
            }
        }
        
        base.OnDamaged(damageResult);
    }
}
