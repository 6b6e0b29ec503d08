/*
 * Runs a server-side enemy that casts spells, using a state machine built once in
 * CreateStateMachine. While passive it wanders or walks home. Once a threatening entity is found
 * it chases, fires a forward spell, summons helpers, stands idle or flees. Any mobile state can
 * drop into a stunned state. EntityInitialize reads the attribute parameters into fields, and
 * CreateStateMachine passes those floats by value into the tree nodes, so they must be set before
 * the machine is built. Blackboard keys carry the target, aim point, cooldown flags and flee time
 * between trees and transition conditions. Update prunes dead summons, runs the base update, then
 * clears the knockback flag that OnDamaged raises.
 */
using BehaviorMachine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObteRa.Entities.CommonTasks;
using ObteRa.Entities.Controllers;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.CommonTasks;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using BM = BehaviorMachine;
using Timer = BehaviorMachine.Timer;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace ObteRa.Entities.ControllerSets.Fallen.SkeletonArcher;

// Each key declared here is read back by the same string in EntityInitialize, so a key renamed on
// only one side no longer matches.
[ControllerParameter("walk_speed", 0.4f)]
[ControllerParameter("run_speed", 0.6f)]
[ControllerParameter("should_wander_home", true)]
[ControllerParameter("wander_home_radius", 256)]
[ControllerParameter("min_wander_distance", 32f)]
[ControllerParameter("max_wander_distance", 160f)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]
[ControllerParameter("normal_attack_spell", "orcus_normal_attack:0")]
[ControllerParameter("normal_attack_range", 112)]
[ControllerParameter("normal_attack_charge_duration", 0.3f)]
[ControllerParameter("normal_attack_spell_trigger_delay", .56f)]
[ControllerParameter("normal_attack_movement_lock_duration", 0.6f)]
[ControllerParameter("normal_attack_cooldown", 0f)]
[ControllerParameter("special_attack_spell", "summon_skull:0")]
[ControllerParameter("special_attack_range", 112f)]
[ControllerParameter("special_attack_charge_duration", 1.5f)]
[ControllerParameter("special_attack_spell_trigger_delay", .512f)]
[ControllerParameter("special_attack_movement_lock_duration", 0.6f)]
[ControllerParameter("special_attack_cooldown", 5f)]
[ControllerParameter("max_summoned_entities", 3)]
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
public partial class ServerMagusOrcusController : ServerBehaviorMachineController
{
    // Byte ids handed to PlayAnimation, PlayAnimationMsg and the move settings of the wander,
    // chase and flee trees, so changing a value changes which animation those calls request.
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
    
    // The attack trees call PlayVfx with the literals 0 and 1 rather than these names, so
    // renumbering these constants does not change those calls.
    public static class Vfx
    {
        public const byte SpecialAttackVfxInHands = 0;
        public const byte NormalAttackVfxInHands = 1;
        public const byte Summon = 2;
    }
    
    // Blackboard variables
    private const string TargetEntity = "targetEntity";
    // Aim point for both attacks: each attack's enter tree seeds it along the current facing, then
    // CheckAttackTarget overwrites it with the target's position on every tick the target is
    // valid.
    private const string TargetPosition = "targetPosition";
    
    // Flag that CooldownTimer in the base tree maintains, and that the attack transitions read
    // through BoolCondition.
    private const string NormalAttackOnCooldown = "normalAttackOnCooldown";
    // Timer key that CooldownTimer advances and ResetCooldownTimer restarts at the end of a normal
    // attack.
    private const string NormalAttackCooldownTimer = "normalAttackCooldownTimer";
    
    // Same pairing as the normal attack flag, but for the summon attack, and also reset when aggro
    // starts.
    private const string SpecialAttackOnCooldown = "specialAttackOnCooldown";
    private const string SpecialAttackCooldownTimer = "specialAttackCooldownTimer";
    
    // Elapsed flee time written by the Timer leaf in the flee tree and compared with the min and
    // max flee durations in both flee exits.
    private const string FleeTimer = "fleeTimer";
    
    // Controller variables
    private float _walkSpeed;
    private float _runSpeed;
    
    private bool _shouldWanderHome;
    private float _wanderHomeRadius;
    // Range from which the wander tree picks each walk distance.
    private (float MinDistance, float MaxDistance) _wanderDistance;
    // Range from which the wander idle leaf picks its idle time.
    private (float MinIdleDuration, float MaxIdleDuration) _wanderIdleDuration;
    
    private string _normalAttackSpell = string.Empty;
    private float _normalAttackRange;
    private float _normalAttackChargeDuration;
    private float _normalAttackSpellTriggerDelay;
    private float _normalAttackMovementLockDuration;
    private float _normalAttackCooldown;
    
    private string _specialAttackSpell = string.Empty;
    private float _specialAttackRange;
    private float _specialAttackChargeDuration;
    private float _specialAttackSpellTriggerDelay;
    private float _specialAttackMovementLockDuration;
    private float _specialAttackCooldown;
    // Ids of live summons: CastSummonSpellNode adds ids through OutSummonedEntityIds,
    // RemoveMissingSummons drops ids whose entity is gone, and CanSummonMoreEntities compares the
    // count with _maxSummonedEntities.
    private readonly HashSet<Guid> _summonedEntities = [];
    
    private float _fleeRange;
    private float _stopFleeingRange;
    private float _minFleeDuration;
    private float _maxFleeDuration;
    // Handed with the two flee-chance values to BTFactory.ExitOnChanceCondition for both
    // attack-to-flee transitions.
    private int _maxAttacksInARow;
    private float _initialFleeChance;
    private float _fleeChanceProgression;
    // Length of the wait in the transition tree that runs when the machine leaves aggroed for
    // passive.
    private float _pauseDurationAfterLosingAggro;
    private float _idleRange;
    // Width passed to every IsInLos check, so it governs all line-of-sight gates on attacking and
    // idling.
    private float _losWidth;

    
    // threatened variables
    private bool _wasKnockbackedThisFrame;
    
    // Stored by OnDamaged and negated in WasThreatenedThisFrameByDirectDamage to test whether the
    // entity faces back along the hit.
    private Vector3 _knockBackDirection;
    // Persists between IsOnTheGround calls so a fall that began on an earlier tick is still known
    // when landing happens.
    private bool _isFalling;
    
    // aggroed variables
    private float _isFacingKnockBackDirectionAngleThresholdDeg;
    
    // Cap that CanSummonMoreEntities checks against the number of live summons.
    private int _maxSummonedEntities;

    // Loads every tunable from Parameters, then scales the timing values through the entity's
    // weapon cooldown stats before the base initialization runs.
    public override void EntityInitialize()
    {
        _walkSpeed = Parameters.GetFloat("walk_speed");
        _runSpeed = Parameters.GetFloat("run_speed");
        
        _shouldWanderHome = Parameters.GetBool("should_wander_home");
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
        // Min and max are stored as-is, with no check that min does not exceed max.
        _wanderDistance = (Parameters.GetFloat("min_wander_distance"), Parameters.GetFloat("max_wander_distance"));
        _wanderIdleDuration = (Parameters.GetFloat("min_wander_idle_duration"), Parameters.GetFloat("max_wander_idle_duration"));
        
        _normalAttackSpell = Parameters.GetString("normal_attack_spell");
        _normalAttackRange = Parameters.GetFloat("normal_attack_range");
        _normalAttackChargeDuration = Parameters.GetFloat("normal_attack_charge_duration");
        _normalAttackSpellTriggerDelay = Parameters.GetFloat("normal_attack_spell_trigger_delay");
        _normalAttackMovementLockDuration = Parameters.GetFloat("normal_attack_movement_lock_duration");
        _normalAttackCooldown = Parameters.GetFloat("normal_attack_cooldown");
        
        _specialAttackSpell = Parameters.GetString("special_attack_spell");
        _specialAttackRange = Parameters.GetFloat("special_attack_range");
        _specialAttackChargeDuration = Parameters.GetFloat("special_attack_charge_duration");
        _specialAttackSpellTriggerDelay = Parameters.GetFloat("special_attack_spell_trigger_delay");
        _specialAttackMovementLockDuration = Parameters.GetFloat("special_attack_movement_lock_duration");
        _specialAttackCooldown = Parameters.GetFloat("special_attack_cooldown");
        _maxSummonedEntities = Parameters.GetInt("max_summoned_entities");
        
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

        // Charge, movement lock and cooldown are rescaled by the entity's stats. Spell trigger
        // delays and flee durations are not, so they stay at their raw parameter values.
        _normalAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackChargeDuration);
        _normalAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackMovementLockDuration);
        _normalAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackCooldown);
        
        _specialAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackChargeDuration);
        _specialAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackMovementLockDuration);
        _specialAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackCooldown);
        // The base call comes last, so any base work that reads these fields sees the scaled
        // values.
        base.EntityInitialize();
    }

    public override void Update(GameTime gameTime)
    {
        // Pruning before base.Update means summon-count checks made during this update see only
        // entities that still exist.
        RemoveMissingSummons();

        base.Update(gameTime);

        // The knockback flag is cleared after base.Update, so a hit recorded by OnDamaged is
        // visible to what base.Update runs and is then forgotten.
        _wasKnockbackedThisFrame = false;
    }

    // Builds the hierarchy base, then mobile and stunned under base. Mobile holds passive and
    // aggroed. Passive holds wander and walkHome. Wander holds no_player_nearby and player_nearby,
    // which has walk and idle. It then attaches trees to states and wires the transitions and
    // their conditions.
    public override BM.StateMachine CreateStateMachine()
    {
        // Each Branch opens a nesting level that the next End closes. The two leaves named "idle"
        // are separate states, told apart only by their idle and idleAggro variables.
        var machine = new BM.SMBuilder()
            .Branch("base", out var baseState, 0, 0)
            .Branch("mobile", out var mobile, 1, 0)
            .Branch("passive", out var passive, 1, 1)
            .Branch("wander", out var wander, 0, 1)
            .Leaf("no_player_nearby", out var noPlayerNearby, 1, 0)
            .Branch("player_nearby", out var playerNearby, 1, 1)
            .Leaf("walk", out var walk, 1, 0)
            .Leaf("idle", out var idle, 1, 0)
            .End()
            .End()
            .Leaf("walkHome", out var walkHome, 1, 0)
            .End()
            .Branch("aggroed", out var aggroed, 1, 0)
            .Leaf("chasing", out var chase, 3, 0)
            .Leaf("normalAttack", out var normalAttack, 3, 0)
            .Leaf("specialAttack", out var specialAttack, 3, 0)
            .Leaf("idle", out var idleAggro, 3, 0)
            .Leaf("fleeing", out var flee, 2, 0)
            .End()
            .End()
            .Leaf("stunned", out var stunned, 2, 0)
            .End()
            .Build();

        // On the root branch, one parallel tree refreshes TargetEntity from the threat lookup and
        // ticks both cooldown timers together.
        baseState.UpdateBehaviorTree
            = BTBuilderPool.Get()
                .Composite(new ParallelSequence())
                .Leaf(new TryGetThreateningEntity(TargetEntity))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _normalAttackCooldown, NormalAttackCooldownTimer, NormalAttackOnCooldown))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _specialAttackCooldown, SpecialAttackCooldownTimer, SpecialAttackOnCooldown))
                .End()
                .Build();

        // A short wait is followed by ResetTargetPosition and the hit animation. The tree then
        // holds until IsOnTheGround reports a landing, calling ResetTargetPosition each tick, and
        // ends with a short wait. Its success is what stunnedToMobile waits for.
        stunned.UpdateBehaviorTree
            = BTBuilderPool.Get()
                .Composite(new Sequence())
                .Leaf(new Wait(0.1f))
                .Leaf(new CustomVoid(ResetTargetPosition))
                .Leaf(new PlayAnimationMsg(Anim.Hit))
                .Composite(new ParallelSequence())
                .Leaf(new CustomBool(IsOnTheGround))
                .Leaf(new CustomVoid(ResetTargetPosition))
                .End()
                .Leaf(new Wait(0.2f))
                .End()
                .Build();

        // Entering aggro plays a sound and restarts the summon cooldown with the cooldown minus
        // two seconds as the extra argument. It also turns existing summons onto the new target.
        aggroed.EnterBehaviorTree
            = BTBuilderPool.Get()
                .Composite(new Sequence())
                .Leaf(new PlaySfxOnEntityFromServer("event:/creature/Magus/magus_aggro"))
                .Leaf(new ResetCooldownTimer(SpecialAttackCooldownTimer, SpecialAttackOnCooldown, _specialAttackCooldown-2f))
                .Leaf(new CustomVoid(SetMaxThreatInSummons))
                .End()
                .Build();
        
        // wander
        idle.UpdateBehaviorTree = BTFactory.IdleWithRange(Anim.Idle, _wanderIdleDuration.MinIdleDuration, _wanderIdleDuration.MaxIdleDuration);

        // Walks at _walkSpeed scaling around SpawnPosition, using the blackboard for its state.
        walk.UpdateBehaviorTree = BTFactory.Wander(new WanderBTSettings
        {
            MoveAnim = Anim.Walk,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition,
            MinWanderDistance = _wanderDistance.MinDistance,
            MaxWanderDistance = _wanderDistance.MaxDistance,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard
        });

        // On entering wander, player_nearby becomes the start child only when IsPlayerNearby
        // holds.
        wander.AddStartChildTransition(playerNearby).Condition = ConditionHelper.Leaf(new CustomBool(IsPlayerNearby));
        // Each direction first waits half a second and then checks visibility, so the two wander
        // sub-branches cannot swap faster than that.
        playerNearby.AddTransition(noPlayerNearby).Condition = ConditionHelper.Sequence(new Wait(0.5f), new CustomBool(IsOutsideFoW));
        noPlayerNearby.AddTransition(playerNearby).Condition = ConditionHelper.Sequence(new Wait(0.5f), new CustomBool(AreTargetOfAggroNearby));

        // Walk and idle alternate whenever the current one's tree finishes successfully.
        idle.AddTransition(walk).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());
        walk.AddTransition(idle).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // has been aggroed
        walkHome.UpdateBehaviorTree = BTFactory.WanderWalkHome(new WanderWalkHomeBTSettings
        {
            HomePosition = SpawnPosition,
            MoveAnim = Anim.Run,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed
        });
        // On entering passive, walkHome starts only when homing is enabled and the entity is
        // outside _wanderHomeRadius of SpawnPosition.
        passive.AddStartChildTransition(walkHome).Condition = ConditionHelper.Sequence(
            new CustomBool(ShouldWanderHome),
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius))
        );
        // Finishing the walk home hands control to the wander idle leaf inside player_nearby.
        walkHome.AddTransition(idle).Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        // aggroed
        chase.UpdateBehaviorTree = BTFactory.Chase(new ChaseBTSettings
        {
            TargetEntity = TargetEntity,
            MoveAnim = Anim.Run,
            AccelerationScaling = _runSpeed
        });
        
        // Seeds an aim point along the current facing, so the attack has a valid point even if
        // CheckAttackTarget never finds a live target.
        normalAttack.EnterBehaviorTree
            = BTBuilderPool.Get()
                .Leaf(new CustomVoid(() =>
                {
                    Vector3 targetPosition = Entity.Position + Entity.Direction.DirectionToVector3();
                    Blackboard.SetValue(TargetPosition, targetPosition);
                }))
                .Build();
        
        
        // CheckAttackTarget runs beside the attack sequence so the aim follows the target. The
        // sequence charges while turning, plays the cast, waits for the trigger delay while still
        // turning, and casts toward TargetPosition. It then holds for the movement lock and only
        // then restarts the cooldown. The attack exits need this tree to succeed, so they fire
        // only after the cooldown reset.
        normalAttack.UpdateBehaviorTree
            = BTBuilderPool.Get()
                .Composite(new ParallelSequence())
                .Leaf(new CustomVoid(CheckAttackTarget))
                .Composite(new Sequence())
                .Leaf(new PlayAnimation(Anim.Idle))
                .Leaf(new LookAt<Vector3>(TargetPosition))
                    .Composite(new ParallelSequence())
                    .Leaf(new Wait(_normalAttackChargeDuration))
                    .Composite(new Sequence())
                        .Leaf(new GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))
                        .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                    .End()
                    .End()
                .Leaf(new PlayAnimation(Anim.CastForward))
                .Leaf(new PlayVfx(1))
                    .Composite(new ParallelSequence())
                    .Leaf(new Wait(_normalAttackSpellTriggerDelay))
                    .Composite(new Sequence())
                        .Leaf(new GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))
                        .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                    .End()
                    .End()
                .Leaf(new CastSpellNode(new CastSpellNode.Args
                    {
                        TargetPosition = TargetPosition,
                        SpellId = _normalAttackSpell,
                        DirectionalOffsetId = "magus_normal_attack_projectile"
                    })
                )
                .Leaf(new Wait(_normalAttackMovementLockDuration))
                .Leaf(new ResetCooldownTimer(NormalAttackCooldownTimer, NormalAttackOnCooldown))
                .End()
                .End()
                .Build();

        // Same seeding as the normal attack, so the summon attack also starts with an aim point.
        specialAttack.EnterBehaviorTree
            = BTBuilderPool.Get()
                .Leaf(new CustomVoid(() =>
                {
                    Vector3 targetPosition = Entity.Position + Entity.Direction.DirectionToVector3();
                    Blackboard.SetValue(TargetPosition, targetPosition);
                }))
                .Build();

        // Same shape as the normal attack, but it channels with the other hand effect. After the
        // cast animation it waits for the trigger delay without turning. It then summons at four
        // offsets of plus or minus 20 on each axis, each jittered up to 8 units, and adds the new
        // ids to _summonedEntities.
        specialAttack.UpdateBehaviorTree
            = BTBuilderPool.Get()
                .Composite(new ParallelSequence())
                    .Leaf(new CustomVoid(CheckAttackTarget))
                    .Composite(new Sequence())
                    .Leaf(new PlayAnimation(Anim.Channel))
                    .Leaf(new PlayVfx(0))
                    .Leaf(new LookAt<Vector3>(TargetPosition))
                        .Composite(new ParallelSequence())
                        .Leaf(new Wait(_specialAttackChargeDuration))
                        .Composite(new Sequence())
                            .Leaf(new GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))
                            .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                        .End()
                        .End()
                    .Leaf(new PlayAnimation(Anim.CastUp))
                    .Leaf(new Wait(_specialAttackSpellTriggerDelay))
                    .Leaf(new CastSummonSpellNode(new CastSummonSpellNode.Args
                    {
                        SpellId = _specialAttackSpell,
                        SummonOffsets = [
                            new (20f, 20f),
                            new (-20f, 20f),
                            new (-20f, -20f),
                            new (20f, -20f),
                        ],
                        UseRandomOffset = true,
                        MaxRandomOffsetDistance = 8f,
                        OutSummonedEntityIds = _summonedEntities,
                        MakeCasterLeader = true,
                        EmitParticlesOnSummons = true,
                        ParticleEmitterId = "black_smoke",
                        ParticleEmitterDuration = 0.5f,
                        SummonSoundEvent = new SoundEventArgs("event:/spells/cast_spell_cosmo", 0.5f, 1f)

                    }))
                    .Leaf(new Wait(_specialAttackMovementLockDuration))
                    .Leaf(new ResetCooldownTimer(SpecialAttackCooldownTimer, SpecialAttackOnCooldown))
                    .End()
                .End()
                .Build();


        // Idle animation plays once on entry, while the update tree only keeps the entity facing
        // TargetEntity.
        idleAggro.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new PlayAnimation(Anim.Idle))
            .Build();
        
        idleAggro.UpdateBehaviorTree = BTBuilderPool.Get()
            .Leaf(new LookAt<EntityWrapper>(TargetEntity))
            .Build();
        
        // Runs the flee subtree and the FleeTimer counter in parallel, so FleeTimer measures time
        // spent fleeing for the exit conditions.
        flee.UpdateBehaviorTree
            = BTBuilderPool.Get()
                .Composite(new ParallelSequence())
                .SubTree(BTFactory.Flee(new FleeBTSettings
                {
                    Entity = Entity,
                    PathFindArgs = new PathFindTaskArgs(),
                    MoveAnim = Anim.Run,
                    AccelerationScaling = _runSpeed
                }))
                .Leaf(new Timer(Blackboard, FleeTimer))
                .End()
                .Build();

        // stunned transitions
        ref var mobileToStunned = ref mobile.AddTransition(stunned);
        // Assigning through ref locals writes the condition into the transition that AddTransition
        // returned by reference. The self-transition lets a fresh hit restart the stun while
        // already stunned.
        ref var stunnedToStunned = ref stunned.AddTransition(stunned);
        ref var stunnedToMobile = ref stunned.AddTransition(mobile);

        // aggro transitions
        ref var passiveToAggroed = ref passive.AddTransition(aggroed);
        ref var aggroedToPassive = ref aggroed.AddTransition(passive);

        // chase transitions
        ref var chaseToSpecialAttack = ref chase.AddTransition(specialAttack);
        ref var chaseToNormalAttack = ref chase.AddTransition(normalAttack);
        ref var chaseToIdle = ref chase.AddTransition(idleAggro);

        // special attack transitions
        ref var specialAttackToChase = ref specialAttack.AddTransition(chase);
        ref var specialAttackToFlee = ref specialAttack.AddTransition(flee);
        ref var specialAttackToIdle = ref specialAttack.AddTransition(idleAggro);

        // normal attack transitions
        ref var normalAttackToChase = ref normalAttack.AddTransition(chase);
        ref var normalAttackToFlee = ref normalAttack.AddTransition(flee);
        ref var normalAttackToIdle = ref normalAttack.AddTransition(idleAggro);

        // flee transitions
        ref var fleeToSpecialAttack = ref flee.AddTransition(specialAttack);
        ref var fleeToNormalAttack = ref flee.AddTransition(normalAttack);

        // idle transitions
        ref var idleToChase = ref idleAggro.AddTransition(chase);
        ref var idleToSpecialAttack = ref idleAggro.AddTransition(specialAttack);
        ref var idleToNormalAttack = ref idleAggro.AddTransition(normalAttack);

        // One condition instance is shared by both stun entries, so the same facing and knockback
        // test guards entering and restarting a stun.
        var stunnedCondition = ConditionHelper.Leaf(new CustomBool(WasThreatenedThisFrameByDirectDamage));
        stunnedToStunned.Condition = stunnedCondition;
        mobileToStunned.Condition = stunnedCondition;
        stunnedToMobile.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded());

        passiveToAggroed.Condition = ConditionHelper.Leaf(new HasThreateningEntity(Node.Status.Failure));
        // Leaving aggro depends on TargetEntity becoming null, which is up to the threat lookup
        // the base tree runs each update.
        aggroedToPassive.Condition = ConditionHelper.Leaf(new IsNull<EntityWrapper>(TargetEntity));

        // Summoning from chase needs the cooldown over, room for another summon, the target within
        // special range and in line of sight.
        chaseToSpecialAttack.Condition = ConditionHelper.Sequence(
            new BoolCondition(SpecialAttackOnCooldown, false),
            new CustomBool(CanSummonMoreEntities),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange),
            new IsInLos<EntityWrapper>(TargetEntity, _losWidth)
        );
        // From idle the summon skips the line-of-sight check that the chase version applies.
        idleToSpecialAttack.Condition = ConditionHelper.Sequence(
            new BoolCondition(SpecialAttackOnCooldown, false),
            new CustomBool(CanSummonMoreEntities),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange)
        );

        chaseToNormalAttack.Condition = ConditionHelper.Sequence(
            new BoolCondition(NormalAttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange),
            new IsInLos<EntityWrapper>(TargetEntity, _losWidth)
        );
        
        // Chase stops and idles when the normal attack is still cooling down but the target is
        // already within idle range and in sight, rather than closing further.
        chaseToIdle.Condition = ConditionHelper.Sequence(
            new BoolCondition(NormalAttackOnCooldown, true),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _idleRange),
            new IsInLos<EntityWrapper>(TargetEntity, _losWidth)
        );
        
        // After a summon, chase resumes only once the tree has finished and the cooldown is
        // running. The target must also be out of range or out of sight, since the selector of
        // inverted checks acts as an OR.
        specialAttackToChase.Condition = ConditionHelper.Tree(BTBuilderPool.Get().Composite(new Sequence())
            .Leaf(new BoolCondition(SpecialAttackOnCooldown, true)) 
            .Leaf(new BehaviorTreeSucceeded())
            .Composite(new Selector())
            .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange)) 
            .InvertLeaf(new IsInLos<EntityWrapper>(TargetEntity, _losWidth)) 
            .End()
            .End()
            .Build());
        
        // After the attack finishes with the target within flee range, a chance condition decides
        // whether to flee. That condition is built from the initial chance, its progression, the
        // max attacks in a row and this attack's update tree.
        specialAttackToFlee.Condition = ConditionHelper.Sequence(
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _fleeRange),
            BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard, specialAttack.UpdateBehaviorTree, _initialFleeChance, _fleeChanceProgression, _maxAttacksInARow)
        );
        
        // A finished summon with the target still in range but the cooldown running leads to idle
        // rather than chase.
        specialAttackToIdle.Condition = ConditionHelper.Sequence(
            new BoolCondition(SpecialAttackOnCooldown, true),
            new BehaviorTreeSucceeded(), 
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange)
        );
        
        // Mirrors the summon-to-chase rule using the normal attack's cooldown flag and range.
        normalAttackToChase.Condition = ConditionHelper.Tree(BTBuilderPool.Get().Composite(new Sequence())
            .Leaf(new BoolCondition(NormalAttackOnCooldown, true)) 
            .Leaf(new BehaviorTreeSucceeded()) 
            .Composite(new Selector()) 
            .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange))
            .InvertLeaf(new IsInLos<EntityWrapper>(TargetEntity, _losWidth))
            .End()
            .End()
            .Build());
        
        normalAttackToFlee.Condition = ConditionHelper.Sequence(
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _fleeRange),
            BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard, normalAttack.UpdateBehaviorTree, _initialFleeChance, _fleeChanceProgression, _maxAttacksInARow)
        );
        
        // A finished normal attack with the target still in range waits in idle until the cooldown
        // allows the next one.
        normalAttackToIdle.Condition = ConditionHelper.Sequence(
            new BoolCondition(NormalAttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange)
        );

        // Fleeing ends into a summon only after the minimum flee time, once the target is beyond
        // stop range or the maximum flee time has passed. Example with the defaults: at 1.2 s with
        // the target 90 units away, both selector branches fail and fleeing continues. At 2.5 s it
        // ends regardless of distance.
        fleeToSpecialAttack.Condition = ConditionHelper.Tree(BTBuilderPool.Get().Composite(new Sequence())
            .Leaf(new BoolCondition(SpecialAttackOnCooldown, false))
            .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _minFleeDuration))
            .Composite(new Selector())
            .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _stopFleeingRange))
            .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration))
            .End()
            .Leaf(new CustomBool(CanSummonMoreEntities))
            .End()
            .Build());
        
        // Same timing rule as above for the normal attack, without the summon-room check.
        fleeToNormalAttack.Condition = ConditionHelper.Tree(BTBuilderPool.Get().Composite(new Sequence())
            .Leaf(new BoolCondition(NormalAttackOnCooldown, false))
            .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _minFleeDuration))
            .Composite(new Selector())
            .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _stopFleeingRange))
            .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration))
            .End()
            .End()
            .Build());
        
        // The sequence holds a single check: idle turns back to chase once the target leaves
        // normal attack range.
        idleToChase.Condition = ConditionHelper.Sequence(
            BTHelper.InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange)));

        // Idle attacks again as soon as the cooldown clears while the target stays in normal
        // range. No line-of-sight check is applied here.
        idleToNormalAttack.Condition = ConditionHelper.Sequence(
            new BoolCondition(NormalAttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange));
        
        // pause when aggro is lost
        aggroedToPassive.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new Sequence())
            .Leaf(new StopMoving())
            .Leaf(new PlayAnimation(Anim.Idle))
            .Leaf(new Wait(_pauseDurationAfterLosingAggro))
            .End()
            .Build();
        
        // attacks can not be interrupted
        normalAttack.IsInterruptible = false;
        // Both attacks refuse interruption, so the whitelist below is the only way out before
        // their trees finish.
        specialAttack.IsInterruptible = false;

        // whitelist
        normalAttack.WhiteListedTransitions.SetCapacity(1);
        // The single whitelisted transition, mobile to stunned, lets a qualifying hit break into
        // an attack. The capacity of 1 matches that one entry.
        normalAttack.WhiteListedTransitions.Add(ref mobileToStunned);
        
        specialAttack.WhiteListedTransitions.SetCapacity(1);
        // Same whitelist for the summon attack, so it can be stunned mid-cast too.
        specialAttack.WhiteListedTransitions.Add(ref mobileToStunned);

        return machine;
    }

    // Drops ids whose entity is no longer in ServerGameState.Entities, so summons that have left
    // the game stop counting toward the cap.
    private void RemoveMissingSummons()
    {
        foreach (Guid id in _summonedEntities)
        {
            if (!ServerGameState.Entities.TryGetValue(id, out _))
            {
                _summonedEntities.Remove(id);
            }
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Hits with zero or negative damage return early and skip base.OnDamaged.
        if (damageResult.TotalDamageTaken <= 0f)
        {
            return;
        }

        // Knockback is recorded only when the entity has the Strength flag and survives the hit.
        // Example: health 50 and damage 50 leaves 0, which is not above 0, so nothing is recorded.
        if (Entity.MaskRef.HasFlag(Component.Strength) && (Entity.Health - damageResult.TotalDamageTaken > 0f))
        {
            Shared.Combat.HitInfo hitInfo = damageResult.HitInfo;

            // A hit needs both stun power and knockback above zero to raise the flag. The
            // direction is kept for the facing test.
            if (hitInfo.StunPower > 0f && hitInfo.Knockback > 0f)
            {
                _wasKnockbackedThisFrame = true;
                _knockBackDirection = damageResult.HitInfo.KnockbackDirection;
            }
        }
        
        base.OnDamaged(damageResult);
    }

    #region Transition Conditions
    // Returns true only on the tick a landing is detected, which is what the stunned tree waits
    // for.
    private bool IsOnTheGround()
    {
        // Negative vertical velocity is taken as the start of the fall; the flag stays set until
        // landing.
        if (!_isFalling && Entity.VelocityZ < 0f)
        {
            _isFalling = true;
        }
        // Example: while rising VelocityZ is positive, so it returns false. Once VelocityZ goes
        // negative, _isFalling is set. When HeightFromFloor reaches 0 or less, it returns true and
        // clears the flag for the next fall.
        bool landed = _isFalling & Entity.HeightFromFloor <= 0;
        if (landed)
        {
            _isFalling = false;
        }
        return landed;
    }
    #endregion

    #region Enter Behavior
    // Points every live summon at this entity's current aggro target through
    // EnemyUtil.SetMaxThreat when aggro begins.
    private void SetMaxThreatInSummons()
    {
        // Without an aggro target there is nothing to hand over, so the summons are left as they
        // are.
        if (Entity.TargetOfAggro is null)
        {
            return;
        }
        
        foreach (Guid summonId in _summonedEntities)
        {
            // Ids that no longer resolve to a server entity, or resolve without a wrapper, are
            // skipped rather than removed here.
            if (!ServerGameState.TryGetServerEntity(summonId, out var model, nameof(CreateStateMachine)))
            {
                continue;
            }
            if (model.EntityWrapper is null)
            {
                continue;
            }
            EnemyUtil.SetMaxThreat(model.EntityWrapper, Entity.TargetOfAggro);
        }
    }

    #endregion

    #region Wander Conditions

    // Gates entry to player_nearby as the inverse of EnemyUtil.IsOutsideFoW.
    private bool IsPlayerNearby()
    {
        return !EnemyUtil.IsOutsideFoW(Entity);
    }

    // Condition for dropping back to no_player_nearby.
    private bool IsOutsideFoW()
    {
        return EnemyUtil.IsOutsideFoW(Entity);
    }

    // Same test as IsPlayerNearby, used for the return from no_player_nearby.
    private bool AreTargetOfAggroNearby()
    {
        return !EnemyUtil.IsOutsideFoW(Entity);
    }

    // Wraps the field so CustomBool can read it inside the walkHome start condition.
    private bool ShouldWanderHome()
    {
        return _shouldWanderHome;
    }

    #endregion

    // Refreshes TargetPosition from the target only when one is on the blackboard and
    // EnemyUtil.IsEntityOk accepts it. Otherwise the last aim point stays, so the attack finishes
    // toward where it was aiming.
    private void CheckAttackTarget()
    {
        if (Blackboard.GetValue<EntityWrapper>(TargetEntity) is not { } target)
        {
            return;
        }

        if (!EnemyUtil.IsEntityOk(Entity.System, target.Id, out _))
        {
            return;
        }

        Blackboard.SetValue(TargetPosition, target.Position);
    }

    // True only for a knockback recorded this frame while the entity faces back along the hit,
    // that is, against the knockback direction, within the configured angle threshold.
    private bool WasThreatenedThisFrameByDirectDamage()
    {
        return _wasKnockbackedThisFrame && EnemyUtil.IsFacingDirection(Entity, -_knockBackDirection.ToVector2(), _isFacingKnockBackDirectionAngleThresholdDeg);
    }

    // Example with the default cap of 3: three live summons give false and block both summon
    // transitions and the flee-to-summon exit, until pruning frees a slot.
    private bool CanSummonMoreEntities()
    {
        return _summonedEntities.Count < _maxSummonedEntities;
    }

}
