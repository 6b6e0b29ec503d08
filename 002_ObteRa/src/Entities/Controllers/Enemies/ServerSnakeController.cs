/*
 * Server-side brain for a snake enemy. EntityInitialize reads tuning values from Parameters into
 * fields and scales three of the attack timings through the entity's stats; CreateStateMachine
 * then turns those fields into a hierarchical state machine. In that machine the snake either
 * plays a short summoned intro or wanders, switching between walking, idling and returning home
 * depending on fog of war. It enters aggro when a threatening entity exists, then chases, attacks
 * and idles using the targetEntity and cooldown entries on the shared blackboard. Node
 * constructors take the field values at build time, so the fields must be loaded before
 * CreateStateMachine runs.
 */
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;
using static BehaviorMachine.BTFactory;
using static BehaviorMachine.ConditionHelper;
using BehaviorMachine;
using BM = BehaviorMachine;

namespace ObteRa.Entities.Controllers.Enemies;
/// <summary>
/// Each attribute pairs a parameter key read in EntityInitialize with a value; the fallbacks passed
/// to the Get calls there are 0, false or empty.
/// </summary>
[ControllerParameter("walk_speed", 0.5f)]
[ControllerParameter("run_speed", 0.9f)]
[ControllerParameter("should_wander_home", false)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("attack_spell", "snake_bite:0")]
[ControllerParameter("attack_range", 8)]
[ControllerParameter("attack_charge_duration", 0.6f)]
[ControllerParameter("attack_spell_trigger_delay", 0.1f)]
[ControllerParameter("attack_movement_lock_duration", 0.3f)]
[ControllerParameter("attack_cooldown", 0f)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
[ControllerParameter("idle_range", 112f)]
[ControllerParameter("summoned_idle_duration", 1f)]
public class ServerSnakeController : ServerBehaviorMachineController
{
    /// <summary>
    /// Animation ids passed to PlayAnimation and to the Wander, WanderWalkHome and Chase helpers.
    /// </summary>
    public static class Anim
    {
        public const int Idle = 0;
        public const int SlitherSlow = 1;
        public const int SlitherFast = 2;
        public const int Attack = 3;
    }
    /// <summary>
    /// Effect ids for PlayVfx; Attack is played just before the spell is cast.
    /// </summary>
    public static class Vfx
    {
        public const byte Attack = 0;
    }
    /// <summary>
    /// Spell id handed to CastSpellNode at the end of the attack tree.
    /// </summary>
    private string _attackSpell = "";
    private float _walkSpeed;
    private float _runSpeed;
    private bool _shouldWanderHome;
    private float _wanderHomeRadius;
    /// <summary>
    /// Min/max pairs: distances go to the Wander helper, and idle durations go to IdleWithRange
    /// (0.5 to 2 by default).
    /// </summary>
    private (float min, float max) _wanderDistance;
    private (float min, float max) _wanderIdleDuration;
    /// <summary>
    /// One radius drives both sides of the attack gate: chase→attack requires the target inside it,
    /// and attack→chase requires the target outside it.
    /// </summary>
    private float _attackRange;
    private float _attackChargeDuration;
    private float _attackSpellTriggerDelay;
    private float _attackMovementLockDuration;
    private float _attackCooldown;
    /// <summary>
    /// Length of the Wait in the pause tree that runs when aggro is lost.
    /// </summary>
    private float _pauseDurationAfterLosingAggro;
    /// <summary>
    /// While the attack is on cooldown, chase drops to aggro idle inside this radius, and aggro
    /// idle returns to chase once the target leaves it.
    /// </summary>
    private float _idleRange;
    private float _summonedIdleDuration;

    /// <summary>
    /// Blackboard key that TryGetThreateningEntity fills during aggro; chase, attack and the aggro
    /// transitions all read it.
    /// </summary>
    private const string TargetEntity = "targetEntity";
    /// <summary>
    /// CooldownTimer in the aggro update tree and ResetCooldownTimer at the end of the attack share
    /// these two keys; transitions read AttackOnCooldown as a bool.
    /// </summary>
    private const string AttackCooldownTimer = "attackCooldownTimer";
    private const string AttackOnCooldown = "attackOnCooldown";
    /// <summary>
    /// Read lazily by the chooseState lambda, so setting it after base.EntityInitialize still takes
    /// effect when that transition is evaluated.
    /// </summary>
    private bool _isBeingSummonedByMedusa;
    public override void EntityInitialize()
    {
        _walkSpeed = Parameters.GetFloat("walk_speed", 0);
        _runSpeed = Parameters.GetFloat("run_speed", 0);
        _shouldWanderHome = Parameters.GetBool("should_wander_home", false);
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius", 0);
        _wanderDistance = (Parameters.GetFloat("min_wander_distance", 0), Parameters.GetFloat("max_wander_distance", 0));
        _wanderIdleDuration = (Parameters.GetFloat("min_wander_idle_duration", 0), Parameters.GetFloat("max_wander_idle_duration", 0));

        _attackSpell = Parameters.GetString("attack_spell", "");
        _attackRange = Parameters.GetFloat("attack_range", 0);
        _attackChargeDuration = Parameters.GetFloat("attack_charge_duration", 0);
        _attackSpellTriggerDelay = Parameters.GetFloat("attack_spell_trigger_delay", 0);
        _attackMovementLockDuration = Parameters.GetFloat("attack_movement_lock_duration", 0);
        _attackCooldown = Parameters.GetFloat("attack_cooldown", 0);
        _pauseDurationAfterLosingAggro = Parameters.GetFloat("pause_duration_after_losing_aggro", 0);
        _attackCooldown = Parameters.GetFloat("attack_cooldown", 0);
        _idleRange = Parameters.GetFloat("idle_range", 0);
        _attackRange = Parameters.GetFloat("attack_range", 0);
        _summonedIdleDuration = Parameters.GetFloat("summoned_idle_duration", 0);
        // Only the charge, movement-lock and cooldown durations are rescaled by the entity's
        // stats. The spell trigger delay, the post-aggro pause and the summoned idle stay as
        // configured.
        _attackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackChargeDuration);
        _attackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackMovementLockDuration);
        _attackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_attackCooldown);

        base.EntityInitialize();

        // The summon flag is consumed once. Writing "False" back means a later initialization from
        // the same Parameters no longer routes through the summoned state.
        if (Parameters.GetBool("is-being-summoned", false))
        {
            _isBeingSummonedByMedusa = true;
            Parameters.Set("is-being-summoned", false.ToString());
        }
    }
    /// <summary>
    /// Builds the state tree and then wires its behavior trees and transitions. Every tree captures
    /// the field values current at this call.
    /// </summary>
    public override BM.StateMachine CreateStateMachine()
    {
        // base holds chooseState, summoned, wander and aggro. chooseState has two exits: to
        // summoned when the summon flag is set, and to wander under an always-succeeding
        // condition. wander starts in player_nearby when the entity is not outside fog of war. It
        // flips between player_nearby and no_player_nearby after a 0.5 s wait plus the opposite
        // fog check. Within player_nearby, idle and walk alternate each time their tree succeeds.
        var stateMachine = new SMBuilder()
            .Branch("base", out var baseState, 0, 0)
                .Leaf("chooseState", out var chooseStateState, 2, 0)
                .Leaf("summoned", out var summonedState, 1, 0)
                .Branch("wander", out var wanderState, 1, 1)
                    .Leaf("no_player_nearby", out var noPlayerNearbyState, 1, 0)
                    .Branch("player_nearby", out var playerNearbyState, 1, 1)
                        .Leaf("walk", out var walkState, 1, 0)
                        .Leaf("idle", out var idleState, 1, 0)
                        .Leaf("walkHome", out var walkHomeState, 1, 0)
                    .End()
                .End()
                .Branch("aggro", out var aggroState, 1, 0)
                    .Leaf("chase", out var chaseState, 2, 0)
                    .Leaf("attack", out var attackState, 2, 0)
                    .Leaf("idle", out var aggroIdleState, 2, 0)
                .End()
            .End().Build();

        // Plays the slow slither on entry; the state leaves for wander after
        // Wait(_summonedIdleDuration), 1 second with the default value.
        summonedState.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new BM.PlayAnimation(Anim.SlitherSlow)).Build();
        idleState.UpdateBehaviorTree = IdleWithRange(Anim.Idle, _wanderIdleDuration.min, _wanderIdleDuration.max);
        walkState.UpdateBehaviorTree = Wander(new()
        {
            MoveAnim = Anim.SlitherSlow,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition,
            MinWanderDistance = _wanderDistance.min,
            MaxWanderDistance = _wanderDistance.max,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard,
        });
        // Chosen as player_nearby's start child only when _shouldWanderHome is true and the snake
        // is outside _wanderHomeRadius of SpawnPosition. It moves at run speed with the fast
        // slither and hands over to idle when its tree succeeds.
        walkHomeState.UpdateBehaviorTree = WanderWalkHome(new()
        {
            HomePosition = SpawnPosition,
            MoveAnim = Anim.SlitherFast,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed,
        });

        (wanderState.AddStartChildTransition(playerNearbyState)).Condition = Leaf(new BM.CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)));
        (playerNearbyState.AddStartChildTransition(walkHomeState)).Condition = Sequence(
            new BM.CustomBool((_, _, _) => _shouldWanderHome),
            BM.BTHelper.InvertLeaf(new BM.IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition,  _wanderHomeRadius))
        );
        (playerNearbyState.AddTransition(noPlayerNearbyState)).Condition = Sequence(
            new BM.Wait(0.5f),
            new BM.CustomBool(() => EnemyUtil.IsOutsideFoW(Entity))
        );
        (noPlayerNearbyState.AddTransition(playerNearbyState)).Condition = Sequence(
            new BM.Wait(0.5f),
            new BM.CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity))
        );
        (idleState.AddTransition(walkState)).Condition = Leaf(new BM.BehaviorTreeSucceeded());
        (walkState.AddTransition(idleState)).Condition = Leaf(new BM.BehaviorTreeSucceeded());
        (walkHomeState.AddTransition(idleState)).Condition = Leaf(new BM.BehaviorTreeSucceeded());

        // Aggro
        aggroState.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new BM.PlaySfxOnEntityFromServer("event:/creature/snakes/snake_aggro"))
            .Build();
        // Runs for the whole aggro branch beside the active child. It refreshes targetEntity and
        // ticks the cooldown keys in parallel, which is what keeps the child transitions' range
        // and cooldown checks current.
        aggroState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new BM.ParallelSequence())
                .Leaf(new BM.TryGetThreateningEntity(TargetEntity))
                .Leaf(new BM.CooldownTimer(BehaviorMachine.Blackboard, _attackCooldown, AttackCooldownTimer, AttackOnCooldown))
            .End()
            .Build();
        // Leaves for attack once the cooldown flag is false and the target is within _attackRange
        // (8 by default). It leaves for aggro idle if the flag is set and the target is within
        // _idleRange (112).
        chaseState.UpdateBehaviorTree = Chase(new()
        {
            TargetEntity = TargetEntity,
            MoveAnim = Anim.SlitherFast,
            AccelerationScaling = _runSpeed,
        });
        // The charge wait runs alongside turning toward the target; the spell fires after the
        // trigger delay and is followed by the movement lock. With default values before stat
        // scaling, that is 0.6 + 0.1 + 0.3 = 1.0 s of waiting. The outgoing transitions need
        // AttackOnCooldown and a succeeded tree, then pick chase or aggro idle by whether the
        // target is still within _attackRange.
        attackState.UpdateBehaviorTree = BTBuilderPool.Get().Composite(new BM.Sequence())
            .Leaf(new BM.PlayAnimation(Anim.SlitherSlow))
            .Leaf(new BM.LookAt<EntityWrapper>(TargetEntity))
            .Composite(new BM.ParallelSequence())
                .Leaf(new BM.Wait(_attackChargeDuration))
                .Composite(new BM.Sequence())
                    .Leaf(new BM.GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
                    .Leaf(new BM.SmoothLookInDirection("targetEntityDirection"))
                .End()
            .End()
            .Leaf(new BM.Wait(_attackSpellTriggerDelay))
            .Leaf(new BM.PlayVfx(Vfx.Attack))
            .Leaf(new BM.CastSpellNode(new() { SpellId = _attackSpell }))
            .Leaf(new BM.PlaySfxOnEntityFromServer("event:/creature/snakes/snake_attack"))
            .Leaf(new BM.Wait(_attackMovementLockDuration))
            .Leaf(new BM.ResetCooldownTimer(AttackCooldownTimer, AttackOnCooldown))
        .End()
        .Build();

        (chooseStateState.AddTransition(summonedState)).Condition = Leaf(new BM.CustomBool((_, _, _) => _isBeingSummonedByMedusa));
        (chooseStateState.AddTransition(wanderState)).Condition = Leaf(new BM.Success());
        (summonedState.AddTransition(wanderState)).Condition = Leaf(new BM.Wait(_summonedIdleDuration));
        (wanderState.AddTransition(aggroState)).Condition = Leaf(new BM.HasThreateningEntity());
        // Held by ref so that the OnTransitionBT assigned further down is written to the
        // transition the state stores. If the transition is a value type, a plain var copy would
        // drop that assignment.
        ref var aggroToWanderTransition = ref aggroState.AddTransition(wanderState);
        // Aggro ends as soon as the targetEntity entry is null. The pause tree then stops
        // movement, shows the idle animation and waits _pauseDurationAfterLosingAggro (0.7 s by
        // default).
        aggroToWanderTransition.Condition = Leaf(new BM.IsNull<EntityWrapper>(TargetEntity));
        (attackState.AddTransition(chaseState)).Condition = new BM.AndCondition(
            Leaf(new BM.BoolCondition(AttackOnCooldown)),
            new BM.AndCondition(
                Leaf(new BM.BehaviorTreeSucceeded(attackState.UpdateBehaviorTree)),
                InvertLeaf(new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange))
            )
        );
        (attackState.AddTransition(aggroIdleState)).Condition = new BM.AndCondition(
            Leaf(new BM.BoolCondition(AttackOnCooldown)),
            new BM.AndCondition(
                Leaf(new BM.BehaviorTreeSucceeded(attackState.UpdateBehaviorTree)),
                Leaf(new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange))
            )
        );
        (chaseState.AddTransition(attackState)).Condition = Sequence(
            new BM.BoolCondition(AttackOnCooldown, false),
            new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );
        (chaseState.AddTransition(aggroIdleState)).Condition = new BM.AndCondition(
            Leaf(new BM.BoolCondition(AttackOnCooldown)),
            Leaf(new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _idleRange))
        );
        (aggroIdleState.AddTransition(chaseState)).Condition = InvertLeaf(
            new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _idleRange)
        );
        (aggroIdleState.AddTransition(chaseState)).Condition = Sequence(
            new BM.BoolCondition(AttackOnCooldown, false),
            BM.BTHelper.InvertLeaf(new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange))
        );
        (aggroIdleState.AddTransition(attackState)).Condition = Sequence(
            new BM.BoolCondition(AttackOnCooldown, false),
            new BM.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _attackRange)
        );

        // Pause before choosing a new state after aggro
        aggroToWanderTransition.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new BM.Sequence())
                .Leaf(new BM.StopMoving())
                .Leaf(new BM.PlayAnimation(Anim.Idle))
                .Leaf(new BM.Wait(_pauseDurationAfterLosingAggro))
            .End()
            .Build();

        // All behavior trees and transitions are attached by this point, so the caller receives a
        // fully wired machine.
        return stateMachine;
    }
}
