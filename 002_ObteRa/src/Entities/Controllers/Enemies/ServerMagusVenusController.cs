/*
 * Server-side AI for a spell-casting enemy. EntityInitialize reads the tunable values once from
 * the ControllerParameter defaults and rescales several durations by the entity's weapon-cooldown
 * stat. CreateStateMachine then fixes those numbers into a hierarchical state machine whose states
 * run behavior trees. With no threat the enemy wanders near its spawn or walks back to it. Once a
 * threatening entity is found it chases, casts an aimed normal spell, casts a special spell when
 * allies are close, idles when the target is near but the normal attack is cooling, and may flee
 * after attacking. States share data through blackboard keys, while OnDamaged and Update share a
 * one-update knockback flag that drives the stun transitions.
 */
using DorleZa.Shared.Attributes;
using ObteRa.Entities.CommonTasks;
using Microsoft.Xna.Framework;
using Shared.Entity;
using BehaviorMachine;
using Timer = BehaviorMachine.Timer;
using DorleZa.Shared.Helpers;
using Shared.Entity.Components;
using ObteRa.Entities;
using Shared.Combat;
using Microsoft.Xna.Framework.Audio;
using Steamworks;
using static ObteRa.Entities.Controllers.ServerBehaviorMachineController;

namespace ObteRa.Entities.Controllers.Enemies;

// Defaults read by EntityInitialize through Parameters, several written as products:
// wander_home_radius is 32 * 8 = 256, normal_attack_range is 32*3 + 16 = 112 and idle_range is
// 32.0f * 3.5f = 112. So by default the too-close idle distance equals the normal attack range,
// and special_attack_range is 32 * 1.75 = 56.
[ControllerParameter("walk_speed", 0.4f)]
[ControllerParameter("run_speed", 0.6f)]
[ControllerParameter("should_wander_home", true)]
[ControllerParameter("wander_home_radius", 32 * 8)]
[ControllerParameter("min_wander_distance", 32.0f * 1)]
[ControllerParameter("max_wander_distance", 32.0f * 5)]
[ControllerParameter("min_wander_idle_duration", 0.5f)]
[ControllerParameter("max_wander_idle_duration", 2f)]

[ControllerParameter("normal_attack_spell", "magus_venus_normal_attack:0")]
[ControllerParameter("normal_attack_range", 32*3 + 16)]
[ControllerParameter("normal_attack_charge_duration", 0.3f)]
[ControllerParameter("normal_attack_spell_trigger_delay", 14f / 25.0f)]
[ControllerParameter("normal_attack_movement_lock_duration", 15/25.0f)]
[ControllerParameter("normal_attack_cooldown", 0f)]

[ControllerParameter("special_attack_spell", "magus_venus_enrage")]
[ControllerParameter("special_attack_range", 32.0f*1.75f)]
[ControllerParameter("special_attack_charge_duration", 1.5f)]
[ControllerParameter("special_attack_spell_trigger_delay", 0.512f)]
[ControllerParameter("special_attack_movement_lock_duration", 15f / 25.0f)]
[ControllerParameter("special_attack_cooldown", 8f)]

[ControllerParameter("flee_range", 168f)]
[ControllerParameter("stop_fleeing_range", 102.4f)]
[ControllerParameter("min_flee_duration", 1f)]
[ControllerParameter("max_flee_duration", 2f + 0.5f)]
[ControllerParameter("max_attacks_in_a_row", 3)]
[ControllerParameter("initial_flee_chance", 0.25f)]
[ControllerParameter("flee_chance_progression", 0.15f)]
[ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
[ControllerParameter("idle_range", 32.0f * 3.5f)]
[ControllerParameter("los_width", 6)] 
[ControllerParameter("is_facing_knockback_direction_angle_threshold_deg", 180f)]

public class ServerMagusVenusController : ServerBehaviorMachineController
{
    // Animation indices passed to PlayAnimation, PlayAnimationMsg and the idle, wander and chase
    // factory trees in CreateStateMachine; changing a value changes which clip that state
    // requests.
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

    // Effect indices passed to PlayVfx during the attack wind-ups.
    public static class Vfx
    {
        public const byte SpecialAttackVfxInHands = 0;
        public const byte NormalAttackVfxInHands = 1;
        public const byte Summon = 2;
    }

    // Blackboard keys shared by nodes and transition conditions. TargetEntity is filled by the
    // root tree's threat search and read by the chase, look-at, range, sight and null checks.
    // TargetPosition is the aim point the normal attack writes and its look, turn and cast nodes
    // read.
    private const string TargetEntity = "targetEntity";
    private const string TargetPosition = "targetPosition";
    // Each OnCooldown flag is kept by a CooldownTimer in the root tree under the matching timer
    // key and restarted by ResetCooldownTimer at the end of its attack. Transitions read the flag
    // through BoolCondition.
    private const string NormalAttackOnCooldown = "normalAttackOnCooldown";
    private const string NormalAttackCooldownTimer = "normalAttackCooldownTimer";
    private const string SpecialAttackOnCooldown = "specialAttackOnCooldown";
    private const string SpecialAttackCooldownTimer = "specialAttackCooldownTimer";
    // Elapsed flee time, written by the Timer node in the fleeing tree and compared with the min
    // and max flee durations by the exits from fleeing.
    private const string FleeTimer = "fleeTimer";

    private float _walkSpeed;
    private float _runSpeed;
    private bool _shouldWanderHome;
    private float _wanderHomeRadius;
    // Both tuples hold (min, max); Item1 and Item2 become the lower and upper bounds handed to the
    // wander and idle factory trees.
    private (float, float) _wanderDistance;
    private (float, float) _wanderIdleDuration;
    private string _normalAttackSpell = "";
    private float _normalAttackRange;
    private float _normalAttackChargeDuration;
    private float _normalAttackSpellTriggerDelay;
    private float _normalAttackMovementLockDuration;
    private float _normalAttackCooldown;
    private string _specialAttackSpell = "";
    private float _specialAttackRange;
    private float _specialAttackChargeDuration;
    private float _specialAttackSpellTriggerDelay;
    private float _specialAttackMovementLockDuration;
    private float _specialAttackCooldown;
    private float _fleeRange;
    private float _stopFleeingRange;
    private float _minFleeDuration;
    private float _maxFleeDuration;
    private int _maxAttacksInARow;
    private float _initialFleeChance;
    private float _fleeChanceProgression;
    private float _pauseDurationAfterLosingAggro;
    private float _idleRange;
    private float _losWidth;
    // Set by OnDamaged for a surviving hit that both stuns and knocks back, and cleared at the end
    // of Update. It is therefore true only for what base.Update evaluates after that hit.
    private bool _wasKnockbackedThisFrame;
    // Direction of the latest qualifying knockback. The stun condition negates its 2D part and
    // asks whether the entity faces that way, that is back toward where the push came from.
    private Vector3 _knockBackDirection;
    // Latched once the stunned entity starts descending, so the landing check cannot pass before a
    // fall has been seen.
    private bool _isFalling;
    private float _isFacingKnockBackDirectionAngleThresholdDeg;


    // CreateStateMachine passes these fields into nodes by value, so they must hold their final
    // values before it runs. All of them are assigned before the base call at the end.
    public override void EntityInitialize()
    {
        _walkSpeed = Parameters.GetFloat("walk_speed");
        _runSpeed = Parameters.GetFloat("run_speed");
        _shouldWanderHome = Parameters.GetBool("should_wander_home");
        _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
        _wanderDistance = (
            Parameters.GetFloat("min_wander_distance"),
            Parameters.GetFloat("max_wander_distance")
        );
        _wanderIdleDuration = (
            Parameters.GetFloat("min_wander_idle_duration"),
            Parameters.GetFloat("max_wander_idle_duration")
        );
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
        // Charge, movement-lock and cooldown durations are overwritten with the stat-adjusted
        // value of the raw parameter, so the rest of the class only ever sees the scaled numbers.
        _normalAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackChargeDuration);
        _normalAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackMovementLockDuration);
        _normalAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackCooldown);
        _specialAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackChargeDuration);
        _specialAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackMovementLockDuration);
        _specialAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackCooldown);
        base.EntityInitialize();
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // Cleared after base.Update so a flag set by a hit lasts exactly one update; without this,
        // one knockback would keep satisfying the stun transitions.
        _wasKnockbackedThisFrame = false;
    }

    // Builds the state hierarchy first, then attaches behavior trees, then creates transitions and
    // fills in their conditions. The state variables come from the builder's out parameters, so
    // the later sections depend on this order.
    public override StateMachine CreateStateMachine()
    {
        // base holds mobile and stunned. mobile holds passive (wander, with noPlayerNearby and
        // playerNearby, plus walkHome) and aggroed (chasing, normalAttack, specialAttack,
        // tooCloseIdle, fleeing); playerNearby holds walk and idle. tooCloseIdle is registered
        // under the name idle, the same name as the wander idle leaf, so only the variables tell
        // them apart.
        StateMachine stateMachine = new SMBuilder()
            .Branch("base", out State baseState, 0, 0)
                .Branch("mobile", out State mobile, 1, 0)
                    .Branch("passive", out State passive, 1, 1)
                        .Branch("wander", out State wander, 0, 1)
                            .Leaf("no_player_nearby", out State noPlayerNearby, 1, 0)
                            .Branch("player_nearby", out State playerNearby, 1, 1)
                                .Leaf("walk", out State walk, 1, 0)
                                .Leaf("idle", out State idle, 1, 0)
                            .End()
                        .End()
                        .Leaf("walkHome", out State walkHome, 1, 0)
                    .End()
                    .Branch("aggroed", out State aggroed, 1, 0)
                        .Leaf("chasing", out State chasing, 3, 0)
                        .Leaf("normalAttack", out State normalAttack, 3, 0)
                        .Leaf("specialAttack", out State specialAttack, 3, 0)
                        .Leaf("idle", out State tooCloseIdle, 3, 0)
                        .Leaf("fleeing", out State fleeing, 2, 0)
                    .End()
                .End()
                .Leaf("stunned", out State stunnedState, 2, 0)
            .End()
            .Build();

        // The threat search and both cooldown timers run side by side on the root branch, keeping
        // TargetEntity and the cooldown flags current for the conditions of every nested state.
        baseState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new ParallelSequence(false))
                .Leaf(new TryGetThreateningEntity(TargetEntity))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _normalAttackCooldown, NormalAttackCooldownTimer, NormalAttackOnCooldown))
                .Leaf(new CooldownTimer(BehaviorMachine.Blackboard, _specialAttackCooldown, SpecialAttackCooldownTimer, SpecialAttackOnCooldown))
            .End()
            .Build();

        // Stun sequence: a short wait, the push, the hit animation, then a hold until the entity
        // has fallen and landed while movement stops, then a short pause. The success of this tree
        // is what lets stunnedToMobile fire, so a stun takes at least 0.1 + 0.2 plus the time
        // spent in the air.
        stunnedState.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
            .Leaf(new Wait(0.1f))
            .Leaf(new CustomVoid((c, b, p) =>
            {
                // Cleared on every stun entry, including a re-stun through stunnedAgain, so a fall
                // from an earlier stun can't satisfy this stun's landing check.
                _isFalling = false;
                var entity = Entity.GetServerPerceivableEntityByIdOrDefault(Entity.StunningEntityId);
                // No stunning entity known, or it is gone: nothing to push towards.
                if (entity == null)
                {
                    return;
                }
                Entity.PushTo(entity.WorldPosition, 1f, 1f);
            }))
            .Leaf(new PlayAnimationMsg(ServerMagusVenusController.Anim.Hit, null))
            .Composite(new ParallelSequence(false))
                .Leaf(new CustomBool(() =>
                {
                    // Enforce the fact that been sent in the air makes us fell at least once
                    if(!_isFalling && Entity.VelocityZ < 0.0f)
                    {
                        _isFalling = true;
                    }

                    // Rising (VelocityZ >= 0) does not count. The first tick with negative
                    // VelocityZ latches _isFalling, and from then on the check passes once
                    // HeightFromFloor is at or below 0.
                    return _isFalling && Entity.HeightFromFloor <= 0.0f;
                }))
                .Leaf(new StopMoving())
            .End()
            .Leaf(new Wait(0.2f))
            .End()
            .Build();

        // On entering aggro, play the aggro sound and restart the special cooldown with the
        // special cooldown minus 2, where the attacks themselves restart with 0. The first special
        // after aggro is therefore timed differently from later ones.
        aggroed.EnterBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new PlaySfxOnEntityFromServer("event:/creature/Magus/magus_aggro"))
                .Leaf(new ResetCooldownTimer(SpecialAttackCooldownTimer, SpecialAttackOnCooldown, _specialAttackCooldown-2f))
            .End()
            .Build();
        // Idles for a duration bounded by the min and max wander idle durations; success hands
        // over to walk through idleToWalk.
        idle.UpdateBehaviorTree = BTFactory.IdleWithRange(ServerMagusVenusController.Anim.Idle, _wanderIdleDuration.Item1, _wanderIdleDuration.Item2);
        // Wanders at walk speed using the spawn position; success returns to idle, so walk and
        // idle alternate for as long as playerNearby stays active.
        walk.UpdateBehaviorTree = BTFactory.Wander(new WanderBTSettings()
        {
            MoveAnim = ServerMagusVenusController.Anim.Walk,
            ShouldWanderHome = _shouldWanderHome,
            SpawnPosition = SpawnPosition,
            MinWanderDistance = _wanderDistance.Item1,
            MaxWanderDistance = _wanderDistance.Item2,
            AccelerationScaling = _walkSpeed,
            Blackboard = BehaviorMachine.Blackboard,
        });
        // wander starts in playerNearby when EnemyUtil.IsOutsideFoW is false. noPlayerNearby has
        // no tree attached here, so nothing runs while it is active.
        wander.AddStartChildTransition(playerNearby).Condition = new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)).Leaf();
        ref Transition playerNearbyToNoPlayerNearby = ref playerNearby.AddTransition(noPlayerNearby);
        ref Transition noPlayerNearbyToPlayerNearby = ref noPlayerNearby.AddTransition(playerNearby);
        ref Transition idleToWalk = ref idle.AddTransition(walk);
        ref Transition walkToIdle = ref walk.AddTransition(idle);
        // Both toggles put a 0.5 wait before the fog-of-war check, so the state does not flip on
        // every tick while the result changes back and forth.
        playerNearbyToNoPlayerNearby.Condition = ConditionHelper.Sequence(new Node[] { new Wait(0.5f), new CustomBool(() => EnemyUtil.IsOutsideFoW(Entity)) });
        noPlayerNearbyToPlayerNearby.Condition = ConditionHelper.Sequence(new Node[] { new Wait(0.5f), new CustomBool(() => !EnemyUtil.IsOutsideFoW(Entity)) });
        // Each switch fires as soon as the current leaf's tree reports success, which chains idle
        // and walk endlessly.
        idleToWalk.Condition = new BehaviorTreeSucceeded().Leaf();
        walkToIdle.Condition = new BehaviorTreeSucceeded().Leaf();

        // Runs back toward SpawnPosition with HomeRadius as the home area. When this tree
        // succeeds, walkHome hands over to the wander idle leaf.
        walkHome.UpdateBehaviorTree = BTFactory.WanderWalkHome(new WanderWalkHomeBTSettings()
        {
            HomePosition = SpawnPosition,
            MoveAnim = ServerMagusVenusController.Anim.Run,
            HomeRadius = _wanderHomeRadius,
            AccelerationScaling = _runSpeed,
        });
        // passive starts in walkHome only if wandering home is enabled and the entity is outside
        // the home radius. By default that means more than 256 from the spawn, such as after
        // chasing a target away.
        passive.AddStartChildTransition(walkHome).Condition = ConditionHelper.Sequence(new Node[]
        {
            new CustomBool(() => _shouldWanderHome),
            new IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius).InvertLeaf()
        });
        walkHome.AddTransition(idle).Condition = new BehaviorTreeSucceeded().Leaf();

        // Chases TargetEntity at run speed; the attack and idle transitions below decide when
        // chasing stops.
        chasing.UpdateBehaviorTree = BTFactory.Chase(new ChaseBTSettings()
        {
            TargetEntity = TargetEntity,
            MoveAnim = ServerMagusVenusController.Anim.Run,
            AccelerationScaling = _runSpeed
        });

        // Seeds the aim point at an offset along the current facing, so TargetPosition holds a
        // value even if the update tree's target check never writes one.
        normalAttack.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new CustomVoid(() =>
            {
                Vector3 directionVec = Entity.Position + Entity.Direction.DirectionToVector3();
                Blackboard.SetValue(TargetPosition, directionVec);
            }))
            .Build();
        // The cast sequence takes the idle pose and faces the aim, charges while turning toward
        // it, then plays the cast animation and hand effect. It keeps turning until the trigger
        // delay ends, casts the spell at TargetPosition, holds for the movement lock, then
        // restarts the normal cooldown. Default waits before stat scaling total 0.3 + 0.56 + 0.6 =
        // 1.46, and the cooldown only restarts after all of them.
        normalAttack.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new ParallelSequence(false))
                .Leaf(new CustomVoid(() =>
                {
                    // Runs beside the cast sequence and copies the target's live position into
                    // TargetPosition whenever the target exists and passes IsEntityOk. The look,
                    // turn and cast nodes therefore follow a moving target, and an invalid target
                    // leaves the last aim in place.
                    EntityWrapper targetEntity = Blackboard.GetValue<EntityWrapper>(TargetEntity);

                    if (targetEntity == null)
                    {
                        return;
                    }

                    if (!EnemyUtil.IsEntityOk(Entity.System, targetEntity.Id, out EntityWrapper entity))
                    {
                        return;
                    }

                    Blackboard.SetValue(TargetPosition, targetEntity.Position);
                }))
                .Composite(new Sequence())
                    .Leaf(new PlayAnimation(ServerMagusVenusController.Anim.Idle, null))
                    .Leaf(new LookAt<Vector3>(TargetPosition))
                    .Composite(new ParallelSequence(false))
                        .Leaf(new Wait(_normalAttackChargeDuration))
                        .Composite(new Sequence())
                            .Leaf(new GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))
                            .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                        .End()
                    .End()
                    .Leaf(new PlayAnimation(ServerMagusVenusController.Anim.CastForward, null))
                    .Leaf(new PlayVfx(Vfx.NormalAttackVfxInHands))
                    .Composite(new ParallelSequence(false))
                        .Leaf(new Wait(_normalAttackSpellTriggerDelay))
                        .Composite(new Sequence())
                            .Leaf(new GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))
                            .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                        .End()
                    .End()
                    .Leaf(new CastSpellNode(new CastSpellNode.Args()
                    {
                        TargetPosition = TargetPosition,
                        SpellId = _normalAttackSpell,
                        DirectionalOffsetId = "magus_normal_attack_projectile"
                    }))
                    .Leaf(new Wait(_normalAttackMovementLockDuration))
                    .Leaf(new ResetCooldownTimer(NormalAttackCooldownTimer, NormalAttackOnCooldown, 0f))
                .End()
            .End()
            .Build();

        // Channel animation and effect, face TargetEntity, charge while tracking it, cast-up
        // animation, trigger delay, then the spell cast with no target position, the movement lock
        // and the special cooldown restart. Default waits before scaling total 1.5 + 0.512 + 0.6 =
        // 2.612.
        specialAttack.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new PlayAnimation(ServerMagusVenusController.Anim.Channel, null))
                .Leaf(new PlayVfx(Vfx.SpecialAttackVfxInHands))
                .Leaf(new LookAt<EntityWrapper>(TargetEntity))
                .Composite(new ParallelSequence(false))
                    .Leaf(new Wait(_specialAttackChargeDuration))
                    .Composite(new Sequence())
                        .Leaf(new GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))
                        .Leaf(new SmoothLookInDirection("targetEntityDirection", 360f))
                    .End()
                .End()
                .Leaf(new PlayAnimation(ServerMagusVenusController.Anim.CastUp, null))
                .Leaf(new Wait(_specialAttackSpellTriggerDelay))
                .Leaf(new CastSpellNode(new CastSpellNode.Args()
                {
                    SpellId = _specialAttackSpell
                }))
                .Leaf(new Wait(_specialAttackMovementLockDuration))
                .Leaf(new ResetCooldownTimer(SpecialAttackCooldownTimer, SpecialAttackOnCooldown, 0f))
            .End()
            .Build();

        // Used when the target is close but the normal attack is cooling: plays idle once on
        // entry, then only turns to face the target on each update.
        tooCloseIdle.EnterBehaviorTree = BTBuilderPool.Get()
            .Leaf(new PlayAnimation(ServerMagusVenusController.Anim.Idle, null))
            .Build();
        tooCloseIdle.UpdateBehaviorTree = BTBuilderPool.Get()
            .Leaf(new LookAt<EntityWrapper>(TargetEntity))
            .Build();

        // The flee tree and the Timer run in parallel, so FleeTimer measures the time spent
        // fleeing for the exit conditions.
        fleeing.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new ParallelSequence(false))
                .SubTree(BTFactory.Flee(new FleeBTSettings()
                {
                    Entity = Entity,
                    PathFindArgs = new PathFindTaskArgs(),
                    MoveAnim = ServerMagusVenusController.Anim.Run,
                    AccelerationScaling = _runSpeed
                }))
                .Leaf(new Timer(Blackboard, FleeTimer))
            .End()
            .Build();

        // AddTransition returns a ref, so each condition assigned below is written into the
        // transition the state holds. toStunned is also the one entry later put on the attack
        // whitelists.
        ref Transition toStunned = ref mobile.AddTransition(stunnedState);
        ref Transition stunnedAgain = ref stunnedState.AddTransition(stunnedState);
        ref Transition stunnedToMobile = ref stunnedState.AddTransition(mobile);
        // stunned is reached from mobile as a whole, so any passive or aggroed leaf can be knocked
        // into it.
        ref Transition transitioningPassive = ref passive.AddTransition(aggroed);
        ref Transition outOfAggro = ref aggroed.AddTransition(passive);

        ref Transition toSpecial = ref chasing.AddTransition(specialAttack);
        ref Transition toNormal = ref chasing.AddTransition(normalAttack);
        ref Transition toIdle = ref chasing.AddTransition(tooCloseIdle);

        ref Transition specialToChasing = ref specialAttack.AddTransition(chasing);
        ref Transition toFleeing = ref specialAttack.AddTransition(fleeing);
        ref Transition specialToIdle = ref specialAttack.AddTransition(tooCloseIdle);

        ref Transition normalAtkToChasing = ref normalAttack.AddTransition(chasing);
        ref Transition normalAtkToFleeing = ref normalAttack.AddTransition(fleeing);
        ref Transition normalAtkToIdle = ref normalAttack.AddTransition(tooCloseIdle);

        // Fleeing has no direct exit to chasing. It ends only in an attack, or through the stun or
        // out-of-aggro transitions on its ancestors.
        ref Transition toSpecialAtkFromFleeing = ref fleeing.AddTransition(specialAttack);
        ref Transition toNormalAtkFromFleeing = ref fleeing.AddTransition(normalAttack);

        ref Transition toChasing = ref tooCloseIdle.AddTransition(chasing);
        ref Transition toSpecialFromEntityTooClose = ref tooCloseIdle.AddTransition(specialAttack);
        ref Transition toNormalFromEntityTooClose = ref tooCloseIdle.AddTransition(normalAttack);

        // One condition instance serves both entering and re-entering the stun. It needs a
        // knockback in this update and the entity facing opposite the knockback direction within
        // the angle threshold.
        IBaseCondition knockbackCondition = new CustomBool(
            () => _wasKnockbackedThisFrame && EnemyUtil.IsFacingDirection(Entity, -_knockBackDirection.ToVector2(), _isFacingKnockBackDirectionAngleThresholdDeg))
            .Leaf();
        stunnedAgain.Condition = knockbackCondition;
        toStunned.Condition = knockbackCondition;
        stunnedToMobile.Condition = new BehaviorTreeSucceeded().Leaf();
        transitioningPassive.Condition = new HasThreateningEntity(Node.Status.Failure).Leaf();
        // Aggro ends once TargetEntity is null. The transition tree then stops movement and idles
        // for the pause duration (0.7 by default) before passive takes over.
        outOfAggro.Condition = new IsNull<EntityWrapper>(TargetEntity).Leaf();
        outOfAggro.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new Sequence())
            .Leaf(new StopMoving())
            .Leaf(new PlayAnimation(ServerMagusVenusController.Anim.Idle, null))
            .Leaf(new Wait(_pauseDurationAfterLosingAggro))
            .End()
            .Build();

        // Special is picked from chasing whenever it is off cooldown and an ally is within special
        // range (56 by default); the target's distance is not checked.
        toSpecial.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(SpecialAttackOnCooldown, false),
            new CustomBool(() => EnemyUtil.HasNearbyAllies(Entity, _specialAttackRange))
        });

        // A normal attack needs the cooldown flag clear, the target within 112 by default and a
        // line of sight of width 6.
        toNormal.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(NormalAttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange),
            new IsInLos<EntityWrapper>(TargetEntity, _losWidth)
        });

        // While the normal attack cools, a target within idle range and in sight makes the enemy
        // stand instead of closing in. By default idle range and attack range are both 112.
        toIdle.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(NormalAttackOnCooldown, true),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _idleRange),
            new IsInLos<EntityWrapper>(TargetEntity, _losWidth)
        });

        // Once the special has finished and its cooldown flag is set again, return to chasing if
        // the target is out of special range or out of sight.
        specialToChasing.Condition = ConditionHelper.Tree(BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new BoolCondition(SpecialAttackOnCooldown, true))
                .Leaf(new BehaviorTreeSucceeded())
                .Composite(new Selector())
                    .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange))
                    .InvertLeaf(new IsInLos<EntityWrapper>(TargetEntity, _losWidth))
                .End()
            .End()
            .Build());

        // Fleeing after a special needs the tree finished and the target within 168. The last gate
        // comes from ExitOnChanceCondition, tied to this state's update tree and given the initial
        // chance, the progression and the cap on attacks in a row.
        toFleeing.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _fleeRange),
            BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard, specialAttack.UpdateBehaviorTree, _initialFleeChance, _fleeChanceProgression, _maxAttacksInARow)
        });

        // After a special, stay idle near a target still within special range; unlike the chase
        // exit, this one does not test line of sight.
        specialToIdle.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(SpecialAttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange)
        });

        // Counterpart of the special's chase exit for the normal attack, using the normal range.
        normalAtkToChasing.Condition = ConditionHelper.Tree(BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new BoolCondition(NormalAttackOnCooldown, true))
                .Leaf(new BehaviorTreeSucceeded())
                .Composite(new Selector())
                    .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange))
                    .InvertLeaf(new IsInLos<EntityWrapper>(TargetEntity, _losWidth))
                .End()
            .End()
            .Build());

        // Same flee gate as after a special but tied to the normal attack's tree; a target beyond
        // 168 never triggers it.
        normalAtkToFleeing.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _fleeRange),
            BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard, normalAttack.UpdateBehaviorTree, _initialFleeChance, _fleeChanceProgression, _maxAttacksInARow)
        });

        // After a normal attack with the target still within normal range, idle rather than chase.
        // With the default ranges, the enemy holds position while the cooldown runs.
        normalAtkToIdle.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(NormalAttackOnCooldown, true),
            new BehaviorTreeSucceeded(),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange)
        });

        // Leaving flight for a special needs the special ready, at least the min flee time
        // elapsed, an ally nearby, and either the target beyond stop-fleeing range or the max time
        // reached. With defaults, after 1.2 fled and a target at 90, neither 90 > 102.4 nor 1.2 >=
        // 2.5 holds, so fleeing continues; at 2.5 the range stops mattering.
        toSpecialAtkFromFleeing.Condition = ConditionHelper.Tree(BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new BoolCondition(SpecialAttackOnCooldown, false))
                .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _minFleeDuration))
                .Leaf(new CustomBool(() => EnemyUtil.HasNearbyAllies(Entity, _specialAttackRange)))
                .Composite(new Selector())
                    .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _stopFleeingRange))
                    .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration))
                .End()
            .End()
            .Build());

        // Same exit for the normal attack without the ally check; attack range and sight are not
        // tested here.
        toNormalAtkFromFleeing.Condition = ConditionHelper.Tree(BTBuilderPool.Get()
            .Composite(new Sequence())
                .Leaf(new BoolCondition(NormalAttackOnCooldown, false))
                .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _minFleeDuration))
                .Composite(new Selector())
                    .InvertLeaf(new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _stopFleeingRange))
                    .Leaf(new NumericalCondition<float>(FleeTimer, ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration))
                .End()
             .End()
            .Build());

        // A single-node sequence: return to chasing once the target leaves normal attack range,
        // whatever the cooldowns are.
        toChasing.Condition = ConditionHelper.Sequence(new Node[]
        {
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange).InvertLeaf()
        });

        // Same gates as chasing's special transition.
        toSpecialFromEntityTooClose.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(SpecialAttackOnCooldown, false),
            new CustomBool(() => EnemyUtil.HasNearbyAllies(Entity, _specialAttackRange))
        });

        // Unlike chasing's normal transition, this one does not require line of sight.
        toNormalFromEntityTooClose.Condition = ConditionHelper.Sequence(new Node[]
        {
            new BoolCondition(NormalAttackOnCooldown, false),
            new IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange)
        });

        // Both attacks are marked non-interruptible, and each whitelist, sized for one entry,
        // admits only toStunned.
        normalAttack.IsInterruptible = false;
        specialAttack.IsInterruptible = false;

        normalAttack.WhiteListedTransitions.SetCapacity(1);
        normalAttack.WhiteListedTransitions.Add(ref toStunned);
        specialAttack.WhiteListedTransitions.SetCapacity(1);
        specialAttack.WhiteListedTransitions.Add(ref toStunned);

        return stateMachine;
    }

    // Records a qualifying knockback for the stun condition, then passes the hit on to the base
    // handler.
    public override void OnDamaged(DamageResult damageResult)
    {
        // A hit that deals no damage returns before base.OnDamaged, so it neither stuns nor
        // reaches the base handler.
        if (damageResult.TotalDamageTaken <= 0.0f)
        {
            return;
        }
        // Only an entity with a StunStatusManager that survives the hit can be stunned. At 10
        // health, a 12-damage hit gives 10 - 12 < 0 and records nothing, while a 4-damage hit
        // leaves 6 and can record a knockback.
        if (Entity.MaskRef.HasFlag(Component.StunStatusManager) && Entity.Health - damageResult.TotalDamageTaken > 0.0f)
        {
            HitInfo hitInfo = damageResult.HitInfo;
            // Stun power and knockback must both be positive. A later qualifying hit in the same
            // update overwrites the stored direction.
            if (hitInfo.StunPower > 0.0f && hitInfo.Knockback > 0.0f)
            {
                _wasKnockbackedThisFrame = true;
                _knockBackDirection = damageResult.HitInfo.KnockbackDirection;
            }
        }
        base.OnDamaged(damageResult);
    }
}
