/*
 * Server-side behaviour for a spell-casting enemy, built as a hierarchical state machine. While
 * passive it wanders near its spawn or walks back to it; once a threatening entity is found it
 * chases, casts a normal or special spell, waits in place, or flees. A qualifying knockback moves
 * it into a stunned state. EntityInitialize reads the tunables from parameters and scales some
 * timings by the entity's stats. CreateStateMachine then wires those values and shared blackboard
 * keys into trees and transitions. OnDamaged raises a one-update knockback flag that the stun
 * condition reads and Update clears.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.CommonTasks;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using System.Text;
using BM = BehaviorMachine;
using GS = ObteRa.MessageModels.Entities;
using ObteRa.ServerServices;

namespace ObteRa.Entities.ControllerSets.Fallen.SkeletonArcher
{
    // Each attribute names a parameter with its default value, and EntityInitialize reads every
    // one of these names back, so a renamed parameter needs the matching Get call renamed too.
    [ControllerParameter("walk_speed", 0.4f)]
    [ControllerParameter("run_speed", 0.6f)]
    [ControllerParameter("should_wander_home", true)]
    [ControllerParameter("wander_home_radius", 256)]
    [ControllerParameter("min_wander_distance", 32f)]
    [ControllerParameter("max_wander_distance", 160f)]
    [ControllerParameter("min_wander_idle_duration", 0.5f)]
    [ControllerParameter("max_wander_idle_duration", 2f)]
    //normalattack
    [ControllerParameter("normal_attack_spell", "magus_mars_normal_attack:0")]
    [ControllerParameter("normal_attack_range", 112)]
    [ControllerParameter("normal_attack_charge_duration", 0.3f)]
    [ControllerParameter("normal_attack_spell_trigger_delay", 0.56f)]
    [ControllerParameter("normal_attack_movement_lock_duration", 0.6f)]
    [ControllerParameter("normal_attack_cooldown", 0f)]
    // combo special attack
    [ControllerParameter("special_attack_spell", "magus_mars_blastwave:0")]
    [ControllerParameter("special_attack_range", 112f)]
    [ControllerParameter("special_attack_charge_duration", 1.5f)]
    [ControllerParameter("special_attack_spell_trigger_delay", 0.512f)]
    [ControllerParameter("special_attack_movement_lock_duration", 0.6f)]
    [ControllerParameter("special_attack_cooldown", 5f)]
    //flee
    [ControllerParameter("flee_range", 168f)]
    [ControllerParameter("stop_fleeing_range", 102.4f)]
    [ControllerParameter("min_flee_duration", 1f)]
    [ControllerParameter("max_flee_duration", 2.5f)]
    [ControllerParameter("max_attacks_in_a_row", 3)]
    [ControllerParameter("initial_flee_chance", 0.25f)]
    [ControllerParameter("flee_chance_progression", 0.15f)]
    //aggro
    [ControllerParameter("pause_duration_after_losing_aggro", 0.7f)]
    [ControllerParameter("idle_range", 112f)]
    [ControllerParameter("los_width", 6)]
    [ControllerParameter("is_facing_knockback_direction_angle_threshold_deg", 180f)]
    public class ServerMagusMarsController : ServerBehaviorMachineController
    {
        // Anim
        public static class Anim
        {
            /// <summary>
            /// Byte ids handed to PlayAnimation, PlayAnimationMsg and the MoveAnim settings below;
            /// Channel and CastUp drive the special attack, CastForward the normal attack, and Hit
            /// the stun.
            /// </summary>
            public const byte Idle = 0;
            public const byte Walk = 1;
            public const byte Run = 2;
            public const byte Channel = 3;
            public const byte Hit = 4;
            public const byte CastUp = 5;
            public const byte CastForward = 6;
            public const byte Death = 7;
        }

        public static class Vfx
        {
            /// <summary>
            /// Effect ids passed to PlayVfx when each attack starts its cast.
            /// </summary>
            public const byte SpecialAttackVfxInHands = 0;
            public const byte NormalAttackVfxInHands = 1;
            public const byte Summon = 2;
        }


        // States
        private string _normalAttackSpell = "";
        // Used as AccelerationScaling only for the wander walk.
        private float _walkSpeed;
        // Used as AccelerationScaling for walking home, chasing and fleeing.
        private float _runSpeed;
        private bool _shouldWanderHome;
        // Distance from SpawnPosition, Z included, beyond which passive entry starts with
        // walkHome.
        private float _wanderHomeRadius;
        // Bounds handed to the wander tree for how far each wander step may go.
        private (float MinDistance, float MaxDistance) _wanderDistance;
        // Bounds for the random pause in the wander idle leaf between wander walks.
        private (float MinIdleDuration, float MaxIdleDuration) _wanderIdleDuration;
        // Reused for chase-to-attack, attack-to-chase, attack-to-idle and idle-to-chase checks, so
        // changing it shifts all four.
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
        // Target must be within this distance when an attack finishes for the flee transition to
        // be considered.
        private float _fleeRange;
        // While fleeing, the target moving beyond this distance lets an attack start once the
        // minimum flee time has passed.
        private float _stopFleeingRange;
        private float _minFleeDuration;
        private float _maxFleeDuration;
        private int _maxAttacksInARow;
        private float _initialFleeChance;
        private float _fleeChanceProgression;
        private float _pauseDurationAfterLosingAggro;
        // Only checked by the chase-to-idle transition, where the entity stops closing in while
        // its normal attack cools down.
        private float _idleRange;
        // Width passed to every IsInLos check, all with a height threshold of 2.
        private float _losWidth;
        // Set by OnDamaged for a hit that should stun, and cleared at the end of Update after
        // base.Update, so it stays set for the next Update call only.
        private bool _wasKnockbackedThisFrame;
        // Raw knockback direction from the hit; the stun condition negates it before comparing it
        // to the facing.
        private Vector3 _knockBackDirection;
        // Tracks whether the stunned entity has started moving downward, so landing is detected
        // only after a rise and fall.
        private bool _isFalling;
        // Angle limit in degrees passed to IsFacingDirection for the knockback check.
        private float _isFacingKnockBackDirectionAngleThresholdDeg;

        // Blackboard vals
        private const string TargetEntity = "targetEntity";
        // Position the normal attack aims and casts at; written on entering normalAttack and
        // refreshed each tick while the target is valid.
        private const string TargetPosition = "targetPosition";
        // Flag maintained by the root CooldownTimer and read by BoolCondition in the transitions;
        // ResetCooldownTimer puts it back on cooldown after each cast.
        private const string NormalAttackOnCooldown = "normalAttackOnCooldown";
        private const string NormalAttackCooldownTimer = "normalAttackCooldownTimer";
        private const string SpecialAttackOnCooldown = "specialAttackOnCooldown";
        private const string SpecialAttackCooldownTimer = "specialAttackCooldownTimer";
        // Elapsed flee time written by the Timer leaf in the fleeing tree, compared against the
        // min and max flee durations.
        private const string FleeTimer = "fleeTimer";

        // Reads every parameter into fields, then scales the attack timings. It must finish before
        // the state machine is built, because the nodes below copy these float values when they
        // are constructed and later changes would not reach them.
        public override void EntityInitialize()
        {
            _walkSpeed = Parameters.GetFloat("walk_speed");
            _runSpeed = Parameters.GetFloat("run_speed");
            _shouldWanderHome = Parameters.GetBool("should_wander_home");
            _wanderHomeRadius = Parameters.GetFloat("wander_home_radius");
            _wanderDistance = (Parameters.GetFloat("min_wander_distance"), Parameters.GetFloat("max_wander_distance"));
            _wanderIdleDuration = (Parameters.GetFloat("min_wander_idle_duration"), Parameters.GetFloat("max_wander_idle_duration"));
            _normalAttackSpell = Parameters.GetString("normal_attack_spell", "");
            _normalAttackRange = Parameters.GetFloat("normal_attack_range");
            _normalAttackChargeDuration = Parameters.GetFloat("normal_attack_charge_duration");
            _normalAttackSpellTriggerDelay = Parameters.GetFloat("normal_attack_spell_trigger_delay");
            _normalAttackMovementLockDuration = Parameters.GetFloat("normal_attack_movement_lock_duration");
            _normalAttackCooldown = Parameters.GetFloat("normal_attack_cooldown");
            _specialAttackSpell = Parameters.GetString("special_attack_spell", "");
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

            // Only charge, movement-lock and cooldown durations pass through the weapon-cooldown
            // stat; spell trigger delays, flee durations and ranges keep their raw parameter
            // values.
            _normalAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackChargeDuration);
            _normalAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackMovementLockDuration);
            _normalAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_normalAttackCooldown);
            _specialAttackChargeDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackChargeDuration);
            _specialAttackMovementLockDuration = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackMovementLockDuration);
            _specialAttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(_specialAttackCooldown);

            // Base initialization runs last so all fields are already set for anything it
            // triggers.
            base.EntityInitialize();
        }

        // Runs the state machine update first, then drops the knockback flag, so a hit reported by
        // OnDamaged is visible to conditions evaluated in exactly one update.
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            _wasKnockbackedThisFrame = false;
        }

        // Builds the state hierarchy, attaches behaviour trees to states, and registers the
        // transitions between them. The attack states are protected so that only the stun
        // transition can interrupt them.
        public override BehaviorMachine.StateMachine CreateStateMachine()
        {
            // Branch opens a nesting level and End closes it: base holds mobile and stunned;
            // mobile holds passive and aggroed; passive holds wander and walkHome; wander holds
            // no_player_nearby and player_nearby; player_nearby holds walk and idle. The two
            // states named idle are distinct and are told apart only by their out variables.
            var sm = new BehaviorMachine.SMBuilder()
                .Branch("base", out var root, 0, 0)
                .Branch("mobile", out var alive, 1, 0)
                .Branch("passive", out var passive, 1, 1)
                .Branch("wander", out var wander, 0, 1)
                .Leaf("no_player_nearby", out var noPlayerNearby, 1, 0)
                .Branch("player_nearby", out var playerNearby, 1, 1)
                .Leaf("walk", out var wanderWalk, 1, 0)
                .Leaf("idle", out var wanderIdle, 1, 0)
                .End()
                .End()
                .Leaf("walkHome", out var replenish, 1, 0)
                .End()
                .Branch("aggroed", out var aggroed, 1, 0)
                .Leaf("chasing", out var chase, 3, 0)
                .Leaf("normalAttack", out var normalAttack, 3, 0)
                .Leaf("specialAttack", out var specialAttack, 3, 0)
                .Leaf("idle", out var idle, 3, 0)
                .Leaf("fleeing", out var fleeing, 2, 0)
                .End()
                .End()
                .Leaf("stunned", out var stunned, 2, 0)
                .End()
                .Build();

            // The root tree runs its three leaves in parallel. One looks up the threatening entity
            // into TargetEntity, and two cooldown timers keep the attack on-cooldown flags
            // current. Because it sits on the top state, these values stay maintained under every
            // child state.
            root.UpdateBehaviorTree = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.ParallelSequence())

                .Leaf(new BehaviorMachine.TryGetThreateningEntity(TargetEntity))

                .Leaf(new BehaviorMachine.CooldownTimer(
                    BehaviorMachine.Blackboard,
                    _normalAttackCooldown,
                    NormalAttackCooldownTimer,
                    NormalAttackOnCooldown
                    ))

                .Leaf(new BehaviorMachine.CooldownTimer(
                    BehaviorMachine.Blackboard,
                    _specialAttackCooldown,
                    SpecialAttackCooldownTimer,
                    SpecialAttackOnCooldown
                    ))

                .End()

                .Build();

            // Stun sequence: a short wait, then casts and channels are cancelled and the hit
            // animation plays. It then polls until the entity has risen and landed, and ends after
            // a further 0.2 wait. Its success is what lets stunned hand control back to mobile.
            stunned.UpdateBehaviorTree = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.Wait(0.1f))

                .Leaf(new BehaviorMachine.CustomVoid((context, bb, val) =>
                {
                    // Reset here so a repeated stun starts landing detection fresh instead of
                    // inheriting a finished fall.
                    _isFalling = false;
                    // Cancelling both casting and channelling means an attack cut short by the
                    // stun leaves no spell in progress.
                    EntityServerService.SendEntitiesControllerMessage(Entity, new GS.StopCasting());
                    EntityServerService.SendEntitiesControllerMessage(Entity, new GS.StopChanneling());
                }))

                .Leaf(new BehaviorMachine.PlayAnimationMsg(Anim.Hit))

                .Composite(new BehaviorMachine.ParallelSequence())

                .Leaf(new BehaviorMachine.CustomBool(() =>
                {
                    // Wait until animation is done(fall to the ground)
                    if (!_isFalling && Entity.VelocityZ < 0)
                    {
                        // Falling is latched the first time vertical velocity turns negative,
                        // after the knockback has lifted the entity.
                        _isFalling = true;
                    }
                    // Requiring the latched fall avoids succeeding on the first tick, when the
                    // entity is still on the floor before the knockback lifts it.
                    return _isFalling && Entity.HeightFromFloor <= 0;
                }))

                .Leaf(new BehaviorMachine.CustomVoid((context, bb, val) =>
                {
                    OnHitTheGround();
                }))

                .End()

                .Leaf(new BehaviorMachine.Wait(0.2f))

                .End()

                .Build();

            // Aggro

            aggroed.EnterBehaviorTree = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.PlaySfxOnEntityFromServer("event:/creature/Magus/magus_aggro"))

                .Leaf(new BehaviorMachine.ResetCooldownTimer(
                    SpecialAttackCooldownTimer,
                    SpecialAttackOnCooldown,
                    _specialAttackCooldown - 2f))

                .End()

                .Build();

            // Wander

            wanderIdle.UpdateBehaviorTree = BM.BTFactory.IdleWithRange(
                Anim.Idle,
                _wanderIdleDuration.MinIdleDuration,
                _wanderIdleDuration.MaxIdleDuration);

            // The wander walk uses walking speed and the shared blackboard, and succeeds each time
            // a wander leg completes.
            wanderWalk.UpdateBehaviorTree = BM.BTFactory.Wander(new BehaviorMachine.WanderBTSettings
            {
                MoveAnim = Anim.Walk,
                ShouldWanderHome = _shouldWanderHome,
                SpawnPosition = SpawnPosition,
                MinWanderDistance = _wanderDistance.MinDistance,
                MaxWanderDistance = _wanderDistance.MaxDistance,
                AccelerationScaling = _walkSpeed,
                Blackboard = BehaviorMachine.Blackboard
            });

            // On entering wander, player_nearby is chosen as the start child when IsOutsideFoW is
            // false for this entity.
            wander.AddStartChildTransition(playerNearby).Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.CustomBool(() =>
            {
                return !BM.EnemyUtil.IsOutsideFoW(Entity);
            }));

            // The 30/60 = 0.5 wait, in the same units as the other Wait durations, means the
            // IsOutsideFoW result must hold through the wait before switching, which damps rapid
            // flipping between the two states.
            playerNearby.AddTransition(noPlayerNearby).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.Wait(30f / 60f),
                new BehaviorMachine.CustomBool(() =>
                {
                    return BM.EnemyUtil.IsOutsideFoW(Entity);
                }));

            // Mirror of the transition above, returning to player_nearby after the same 0.5 wait
            // once IsOutsideFoW is false.
            noPlayerNearby.AddTransition(playerNearby).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.Wait(30f / 60f),
                new BehaviorMachine.CustomBool(() =>
                {
                    return !BM.EnemyUtil.IsOutsideFoW(Entity);
                }));

            // Idle and walk alternate: each succeeds into the other, giving pause, walk, pause
            // cycles.
            wanderIdle.AddTransition(wanderWalk).Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.BehaviorTreeSucceeded());

            // Completes the idle–walk loop started by the transition above.
            wanderWalk.AddTransition(wanderIdle).Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.BehaviorTreeSucceeded());

            // Walks home at run speed and animation until inside HomeRadius of SpawnPosition.
            replenish.UpdateBehaviorTree = BM.BTFactory.WanderWalkHome(new BehaviorMachine.WanderWalkHomeBTSettings
            {
                HomePosition = SpawnPosition,
                MoveAnim = Anim.Run,
                HomeRadius = _wanderHomeRadius,
                AccelerationScaling = _runSpeed
            });

            // Passive starts in walkHome only when wandering home is enabled and the entity is
            // outside the home radius. For example, with the default 256 radius, being 300 units
            // from spawn (Z included) selects walkHome.
            passive.AddStartChildTransition(replenish).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.CustomBool(() =>
                {
                    return _shouldWanderHome;
                }),
                BM.BTHelper.InvertLeaf(new BehaviorMachine.IsInRange<EntityWrapper, Vector2>(Entity, SpawnPosition, _wanderHomeRadius, includeZ: true)));

            // After arriving home, control goes to the wander idle leaf, which restarts the
            // idle–walk cycle.
            replenish.AddTransition(wanderIdle).Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.BehaviorTreeSucceeded());

            // Chase

            chase.UpdateBehaviorTree = BM.BTFactory.Chase(new BehaviorMachine.ChaseBTSettings
            {
                TargetEntity = TargetEntity,
                MoveAnim = Anim.Run,
                AccelerationScaling = _runSpeed
            });

            // Normal Attack

            normalAttack.EnterBehaviorTree = BM.BTBuilderPool.Get()

                .Leaf(new BehaviorMachine.CustomVoid(() =>
                {
                    // Seeds TargetPosition with a point ahead of the current facing, so the cast
                    // has a position even if the target is never valid during the update tree.
                    var pointOnGround = Entity.Position + Entity.Direction.DirectionToVector3();
                    Blackboard.SetValue(TargetPosition, pointOnGround);
                }))

                .Build();

            // A parallel sequence pairs a target-tracking leaf with the attack sequence. The
            // sequence plays idle, faces the target, charges while turning smoothly, plays the
            // cast animation and effect, and keeps turning until the trigger delay elapses. It
            // then casts at TargetPosition, holds for the movement lock, and restarts the
            // cooldown.
            normalAttack.UpdateBehaviorTree = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.ParallelSequence())

                .Leaf(new BehaviorMachine.CustomVoid(() =>
                {
                    // Read each tick so TargetPosition follows a moving target throughout the
                    // charge and trigger delay.
                    var targetEntity = Blackboard.GetValue<EntityWrapper>(TargetEntity);

                    // With no target, the previous TargetPosition is kept, so the cast still aims
                    // at the last known point.
                    if (targetEntity is null)
                    {
                        return;
                    }

                    // A target that fails IsEntityOk is treated the same way: its position is not
                    // copied and the last value stays.
                    if (!BM.EnemyUtil.IsEntityOk(Entity.System, targetEntity.Id, out var _))
                    {
                        return;
                    }

                    // Stores a copy of the target's current position; later LookAt, GetDirection
                    // and CastSpellNode read this key rather than the entity.
                    Blackboard.SetValue(TargetPosition, targetEntity.Position);
                }))

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.PlayAnimation(Anim.Idle))

                .Leaf(new BehaviorMachine.LookAt<Vector3>(TargetPosition))

                .Composite(new BehaviorMachine.ParallelSequence())

                .Leaf(new BehaviorMachine.Wait(_normalAttackChargeDuration))

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))

                .Leaf(new BehaviorMachine.SmoothLookInDirection("targetEntityDirection"))

                .End()

                .End()

                .Leaf(new BehaviorMachine.PlayAnimation(Anim.CastForward))

                .Leaf(new BehaviorMachine.PlayVfx(Vfx.NormalAttackVfxInHands))

                .Composite(new BehaviorMachine.ParallelSequence())

                .Leaf(new BehaviorMachine.Wait(_normalAttackSpellTriggerDelay))

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.GetDirection<EntityWrapper, Vector3>("targetEntityDirection", Entity, TargetPosition))

                .Leaf(new BehaviorMachine.SmoothLookInDirection("targetEntityDirection"))

                .End()

                .End()

                .Leaf(new BehaviorMachine.CastSpellNode(new()
                {
                    SpellId = _normalAttackSpell,
                    DirectionalOffsetId = "magus_normal_attack_projectile",
                    TargetPosition = TargetPosition,
                }))

                .Leaf(new BehaviorMachine.Wait(_normalAttackMovementLockDuration))

                .Leaf(new BehaviorMachine.ResetCooldownTimer(
                    NormalAttackCooldownTimer,
                    NormalAttackOnCooldown))

                .End()

                .End()

                .Build();

            // Special Attack

            specialAttack.UpdateBehaviorTree = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.PlayAnimation(Anim.Channel))

                .Leaf(new BehaviorMachine.PlayVfx(Vfx.SpecialAttackVfxInHands))

                .Leaf(new BehaviorMachine.LookAt<EntityWrapper>(TargetEntity))

                .Composite(new BehaviorMachine.ParallelSequence())

                .Leaf(new BehaviorMachine.Wait(_specialAttackChargeDuration))

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.GetDirection<EntityWrapper, EntityWrapper>("targetEntityDirection", Entity, TargetEntity))

                .Leaf(new BehaviorMachine.SmoothLookInDirection("targetEntityDirection"))

                .End()

                .End()

                .Leaf(new BehaviorMachine.PlayAnimation(Anim.CastUp))

                .Leaf(new BehaviorMachine.Wait(_specialAttackSpellTriggerDelay))

                .Leaf(new BehaviorMachine.CastSpellNode(new()
                {
                    SpellId = _specialAttackSpell,
                }))

                .Leaf(new BehaviorMachine.Wait(_specialAttackMovementLockDuration))

                .Leaf(new BehaviorMachine.ResetCooldownTimer(
                    SpecialAttackCooldownTimer,
                    SpecialAttackOnCooldown
                    ))

                .End()

                .Build();

            // Idle

            idle.EnterBehaviorTree = BM.BTBuilderPool.Get()

                .Leaf(new BehaviorMachine.PlayAnimation(Anim.Idle))

                .Build();

            // While waiting in the aggroed idle state, the entity keeps turning toward the target
            // each update.
            idle.UpdateBehaviorTree = BM.BTBuilderPool.Get()

                .Leaf(new BehaviorMachine.LookAt<EntityWrapper>(TargetEntity))

                .Build();

            // Fleeing

            fleeing.UpdateBehaviorTree = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.ParallelSequence())

                .SubTree(BM.BTFactory.Flee(new BehaviorMachine.FleeBTSettings
                {
                    Entity = Entity,
                    PathFindArgs = new PathFindTaskArgs(),
                    MoveAnim = Anim.Run,
                    AccelerationScaling = _runSpeed
                }))

                .Leaf(new BehaviorMachine.Timer(Blackboard, FleeTimer))

                .End()

                .Build();

            // Transition Root BT

            ref var aliveToStunned = ref alive.AddTransition(stunned);

            // True only for the update after a qualifying hit, and only when the entity faces
            // against the knockback direction within the angle threshold. The same condition
            // object is shared by the two stun transitions below.
            var knockbackCondition = BM.ConditionHelper.Leaf(new BehaviorMachine.CustomBool(() =>
            {
                return _wasKnockbackedThisFrame
                && BM.EnemyUtil.IsFacingDirection(Entity, -_knockBackDirection.ToVector2(), _isFacingKnockBackDirectionAngleThresholdDeg);
            }));

            // Any mobile state can drop into stunned through this transition, and the attack
            // states whitelist it below.
            aliveToStunned.Condition = knockbackCondition;

            // Self-transition lets a fresh knockback during the stun fire again rather than being
            // ignored.
            stunned.AddTransition(stunned).Condition = knockbackCondition;

            // Once the stun tree succeeds, i.e. after landing and the final wait, control returns
            // to mobile.
            stunned.AddTransition(alive).Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.BehaviorTreeSucceeded());

            // Transition Passive BT

            passive.AddTransition(aggroed).Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.HasThreateningEntity(BM.Node.Status.Failure));

            // Held by reference so its OnTransitionBT can be attached after the condition.
            ref var aggroedToPassive = ref aggroed.AddTransition(passive);

            // Aggro ends as soon as the root tree leaves TargetEntity null; the transition tree
            // then stops movement, plays idle, and pauses for the configured duration before
            // passive runs.
            aggroedToPassive.Condition = BM.ConditionHelper.Leaf(new BehaviorMachine.IsNull<EntityWrapper>(TargetEntity));

            aggroedToPassive.OnTransitionBT = BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.StopMoving())

                .Leaf(new BehaviorMachine.PlayAnimation(Anim.Idle))

                .Leaf(new BehaviorMachine.Wait(_pauseDurationAfterLosingAggro))

                .End()

                .Build();

            // Transition Aggroed BT

            chase.AddTransition(specialAttack).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(SpecialAttackOnCooldown, false),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _specialAttackRange,
                    includeZ: true
                    ),

                new BehaviorMachine.IsInLos<EntityWrapper>(TargetEntity, _losWidth, heightThresh: 2));

            // Normal attack starts from chase when it is off cooldown, the target is within normal
            // range including Z, and line of sight holds. The special attack transition registered
            // just before has the same shape with its own flag and range.
            chase.AddTransition(normalAttack).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(NormalAttackOnCooldown, false),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _normalAttackRange,
                    includeZ: true
                    ),

                new BehaviorMachine.IsInLos<EntityWrapper>(TargetEntity, _losWidth, heightThresh: 2)
            );

            // When the normal attack is still cooling down but the target is close and visible,
            // chase hands over to idle, so the entity stands and faces the target instead of
            // running into it.
            chase.AddTransition(idle).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(NormalAttackOnCooldown, true),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                TargetEntity,
                Entity,
                _idleRange,
                includeZ: true
                ),

                new BehaviorMachine.IsInLos<EntityWrapper>(TargetEntity, _losWidth, heightThresh: 2)
                );

            // Returns to chase only after the special tree has finished and its cooldown flag is
            // set, and when the target is either out of special range or out of sight. The
            // selector over inverted leaves acts as an OR of the two negations.
            specialAttack.AddTransition(chase).Condition = BM.ConditionHelper.Tree(BM.BTBuilderPool.Get()
                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.BoolCondition(SpecialAttackOnCooldown, true))

                .Leaf(new BehaviorMachine.BehaviorTreeSucceeded())

                .Composite(new BehaviorMachine.Selector())

                .InvertLeaf(new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _specialAttackRange,
                    includeZ: true
                    ))

                .InvertLeaf(new BehaviorMachine.IsInLos<EntityWrapper>(TargetEntity, _losWidth, heightThresh: 2))

                .End()

                .End()

                .Build());

            // After a finished special attack with the target within flee range, the chance
            // condition decides whether to flee. It is given this state's update tree, along with
            // the initial chance, progression and max-attacks parameters.
            specialAttack.AddTransition(fleeing).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BehaviorTreeSucceeded(),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _fleeRange,
                    includeZ: true
                    ),

                BM.BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard,
                specialAttack.UpdateBehaviorTree,
                _initialFleeChance,
                _fleeChanceProgression,
                _maxAttacksInARow)
                );

            // Unlike the return to chase, this check has no line-of-sight test, so a target in
            // range but hidden still leads to idle.
            specialAttack.AddTransition(idle).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(SpecialAttackOnCooldown, true),

                new BehaviorMachine.BehaviorTreeSucceeded(),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                TargetEntity,
                Entity,
                _specialAttackRange,
                includeZ: true
                ));

            // Same shape as the special-attack return to chase, using the normal attack's flag and
            // range.
            normalAttack.AddTransition(chase).Condition = BM.ConditionHelper.Tree(BM.BTBuilderPool.Get()
                .Composite(new BehaviorMachine.Sequence())

                .Leaf(new BehaviorMachine.BoolCondition(NormalAttackOnCooldown, true))

                .Leaf(new BehaviorMachine.BehaviorTreeSucceeded())

                .Composite(new BehaviorMachine.Selector())

                .InvertLeaf(new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _normalAttackRange,
                    includeZ: true
                    ))

                .InvertLeaf(new BehaviorMachine.IsInLos<EntityWrapper>(TargetEntity, _losWidth, heightThresh: 2))

                .End()

                .End()

                .Build());

            // Flee roll after a finished normal attack, tied to the normal attack's update tree.
            normalAttack.AddTransition(fleeing).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BehaviorTreeSucceeded(),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _fleeRange,
                    includeZ: true
                    ),

                BM.BTFactory.ExitOnChanceCondition(BehaviorMachine.Blackboard,
                normalAttack.UpdateBehaviorTree,
                _initialFleeChance,
                _fleeChanceProgression,
                _maxAttacksInARow));

            // Idle after a normal attack when the target remains within normal range, again
            // without a sight check.
            normalAttack.AddTransition(idle).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(NormalAttackOnCooldown, true),

                new BehaviorMachine.BehaviorTreeSucceeded(),

                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                TargetEntity,
                Entity,
                _normalAttackRange,
                includeZ: true
                ));

            // Fleeing ends in a special attack once it is off cooldown and the flee timer has
            // reached the minimum, and either the target is beyond stop-fleeing range or the
            // maximum time is reached. With defaults 1, 2.5 and 102.4, a target 90 units away at
            // 1.2 keeps the entity fleeing. At 2.5 the attack starts regardless of distance.
            fleeing.AddTransition(specialAttack).Condition = BM.ConditionHelper.Tree(BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.Sequence())
                .Leaf(new BehaviorMachine.BoolCondition(SpecialAttackOnCooldown, false))
                .Leaf(new BehaviorMachine.NumericalCondition<float>(FleeTimer, BM.ComparisonOperators.GreaterThanOrEqual, _minFleeDuration))
                .Composite(new BehaviorMachine.Selector())

                .InvertLeaf(new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _stopFleeingRange,
                    includeZ: true
                    ))

                .Leaf(new BehaviorMachine.NumericalCondition<float>(FleeTimer, BM.ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration))

                .End()

                .End()

                .Build());

            // Same exit as above for the normal attack, using its own cooldown flag.
            fleeing.AddTransition(normalAttack).Condition = BM.ConditionHelper.Tree(BM.BTBuilderPool.Get()

                .Composite(new BehaviorMachine.Sequence())
                .Leaf(new BehaviorMachine.BoolCondition(NormalAttackOnCooldown, false))
                .Leaf(new BehaviorMachine.NumericalCondition<float>(FleeTimer, BM.ComparisonOperators.GreaterThanOrEqual, _minFleeDuration))
                .Composite(new BehaviorMachine.Selector())

                .InvertLeaf(new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(
                    TargetEntity,
                    Entity,
                    _stopFleeingRange,
                    includeZ: true
                    ))

                .Leaf(new BehaviorMachine.NumericalCondition<float>(FleeTimer, BM.ComparisonOperators.GreaterThanOrEqual, _maxFleeDuration))

                .End()

                .End()

                .Build());

            // Idle gives way to chase as soon as the target is outside normal attack range; with
            // defaults this matches the 112 idle range used to enter idle.
            idle.AddTransition(chase).Condition = BM.ConditionHelper.Sequence(
                BM.BTHelper.InvertLeaf(new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, includeZ: true))
                );

            // From idle, a ready special attack starts on range alone, with no line-of-sight
            // check.
            idle.AddTransition(specialAttack).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(SpecialAttackOnCooldown, false),
                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _specialAttackRange, includeZ: true)
                );

            // From idle, a ready normal attack starts on range alone, with no line-of-sight check.
            idle.AddTransition(normalAttack).Condition = BM.ConditionHelper.Sequence(
                new BehaviorMachine.BoolCondition(NormalAttackOnCooldown, false),
                new BehaviorMachine.IsInRange<EntityWrapper, EntityWrapper>(TargetEntity, Entity, _normalAttackRange, includeZ: true)
                );

            // Attack states run their trees to completion unless a whitelisted transition fires.
            specialAttack.IsInterruptible = false;

            normalAttack.IsInterruptible = false;

            // Capacity of one matches the single whitelisted stun transition added next.
            specialAttack.WhiteListedTransitions.SetCapacity(1);

            // The whitelist receives the same transition object registered on mobile, by
            // reference, so knockback stuns can still cut a special attack short.
            specialAttack.WhiteListedTransitions.Add(ref aliveToStunned);

            normalAttack.WhiteListedTransitions.SetCapacity(1);

            // Same stun exception for the normal attack.
            normalAttack.WhiteListedTransitions.Add(ref aliveToStunned);

            return sm;
        }

        // Records knockback data for the stun condition before handing the damage to the base
        // class.
        public override void OnDamaged(DamageResult damageResult)
        {
            // Hits dealing no damage return here without reaching base.OnDamaged.
            if (damageResult.TotalDamageTaken <= 0)
                return;

            // The stun is considered only with the stun component flag set and when the hit leaves
            // health above zero. For example, 50 health with 49 damage leaves 1 and qualifies,
            // while 50 damage leaves 0 and does not.
            if (Entity.MaskRef.HasFlag(Component.SYSTEM_COMPONENT_STUN) && Entity.Health - damageResult.TotalDamageTaken > 0)
            {
                var hitInfo = damageResult.HitInfo;

                // Both stun power and knockback must be positive; a hit with only one of them sets
                // no flag.
                if (hitInfo.StunPower > 0 && hitInfo.Knockback > 0)
                {
                    _wasKnockbackedThisFrame = true;
                    _knockBackDirection = damageResult.HitInfo.KnockbackDirection;
                }
            }

            // Base handling runs after the flag is recorded.
            base.OnDamaged(damageResult);
        }
    }
}
