/*
 * Runs a robot boss built from a body, two fists and a head through a fight state machine that
 * Update advances each frame by FightState. The states are 4 for the descent intro, 1, 2 and 3 for
 * the phases, 5 and 6 for timed pauses between phases, 7 for the death sequence and 8 for the
 * finished state. Attacks start from network messages routed through
 * ReceiveEntityControllerMessage or from the queued extra attack; the start methods raise
 * AttackCounter and ActiveAttacks, while the fist, head and laser handlers carry out the motion.
 * SetUpBodyParts finds the part entities and links them back here; until it has found them,
 * ReceiveSync only calls it, SendSync sends nothing and the fist and head attacks do nothing.
 * SendSync and ReceiveSync copy the same field set in opposite directions, so a field added to one
 * must also be added to the other.
 */
using System;
using System.Linq;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Entities.ControllerSets.RobotBoss;
using ObteRa.MessageModels.RobotBoss;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.RobotBossController;

public partial class RobotBossController : AbstractController
{
    // state
    public static bool DonePhase1 = false;

    /// <summary>
    /// Attack kind queued for the next RandomBasicAttack call: 0 is a left smash, 1 a right smash
    /// and 2 a double sweep. That call launches this value and then rolls a new one.
    /// </summary>
    public int NextAttack;

    /// <summary>
    /// Zeroed by Reset and each time a phase begins, that is, when FightState becomes 1, 2 or 3.
    /// </summary>
    public float CurrentPhaseDamage;
    /// <summary>
    /// Raised by each attack start and zeroed by Reset and the phase transitions. While DonePhase1
    /// is set, state 1 forces it to 6 on every frame.
    /// </summary>
    public int AttackCounter;
    /// <summary>
    /// Each attack start sets this to 15.
    /// </summary>
    public float AttackTimer;
    /// <summary>
    /// Count of moves in progress. Each launched part adds 1, and FinishAttack or
    /// FinishLaserSweepAttack takes 1 away. A double sweep with both fists adds 2.
    /// </summary>
    public int ActiveAttacks;
    /// <summary>
    /// Grows by dt on each Update while FightState is above 0. A wake message overwrites it with
    /// the sender's value.
    /// </summary>
    public float FightDuration;
    /// <summary>
    /// Update also uses 4 for the intro, 5 and 6 for the pauses before phases 2 and 3, 7 for death
    /// and 8 for done. Update resets any other positive value to 0.
    /// </summary>
    public int FightState; // 0 = Inactive, 1 = Phase 1, 2 = Phase 2, 3 = Phase 3

    /// <summary>
    /// Rest positions of the fists relative to the body. SetUpBodyParts copies them into each
    /// fist's PositionOffset, and SetPartPositions and the intro descent place the fists with them.
    /// </summary>
    public Vector3 LeftFistOffset = new Vector3(96f, 0f, 0f);
    public Vector3 RightFistOffset = new Vector3(-96f, 0f, 0f);

    // Body
    [Unmanaged]
    public RobotBossFistController LeftFist;

    [Unmanaged]
    public RobotBossFistController RightFist;

    // head
    [Unmanaged]
    public RobotBossHeadController Head;

    public bool HasSplitHead;

    /// <summary>
    /// Filled by SetUpBodyParts with a head controller whose HasJaw is false. A head that has a jaw
    /// goes to Head instead.
    /// </summary>
    [Unmanaged]
    public RobotBossHeadController HeadNoJaw;

    /// <summary>
    /// The entity named robot_boss_jaw, which has no controller component. SetUpBodyParts picks it
    /// up.
    /// </summary>
    public Shared.Entity.EntityWrapper Jaw;

    /// <summary>
    /// Rest offset of the head from the body. Each "new head" message adds (0, 1, -2), so the
    /// shifts add up; two swaps give (0, 2, 28).
    /// </summary>
    public Vector3 HeadOffset = new Vector3(0f, 0f, 32f);

    public bool LaserDisabled = false;

    /// <summary>
    /// The entity the fight aims at. ValidateSituation returns the fight to inactive when this is
    /// null.
    /// </summary>
    public Shared.Entity.EntityWrapper Target;

    /// <summary>
    /// Endpoints of the body's scripted moves. Both the intro descent in state 4 and the rise in
    /// state 7 lerp from StartPosition to EndPosition.
    /// </summary>
    public Vector3 StartPosition;
    public Vector3 EndPosition;

    /// <summary>
    /// Owns the laser effect. SetUpBodyParts points its BossController back at this controller, and
    /// Update, BeforeRender, WorldLoad and EntityUnload are forwarded to it.
    /// </summary>
    public readonly RobotBossLaserHandler LaserHandler = new RobotBossLaserHandler();

    /// <summary>
    /// While this is true, Update runs only the laser sweep sequence and skips the head check, the
    /// entrance check and the fight state switch.
    /// </summary>
    public bool LaserSweeping;
    public float LaserSweepTimer;
    /// <summary>
    /// Current sweep step: 2 moves to an edge, 11 charges, 1 fires while crossing, 12 holds at the
    /// far edge, 4 returns to the centre and 0 is idle.
    /// </summary>
    public int LaserSweepState;
    public Vector3 LaserSweepStartPosition;
    public Vector3 LaserSweepEndPosition;
    /// <summary>
    /// Length of the current sweep step. The progress fraction of a move is LaserSweepTimer /
    /// LaserSweepMoveTime.
    /// </summary>
    public float LaserSweepMoveTime;

    /// <summary>
    /// Chosen at random for each sweep. When true, the body first moves to ArenaLeft and fires
    /// while crossing to ArenaRight; when false, it goes the other way.
    /// </summary>
    public bool LaserSweepFromLeft;

    /// <summary>
    /// Used by UpdateSpawns. SpawnTimer is the wait before the next spawn step, and SpawnCount is
    /// the number of items left in the current wave.
    /// </summary>
    public float SpawnTimer = 0f;
    public float SpawnCount = 0f;

    /// <summary>
    /// Time on the state 7 Timer at which the next death explosion fires. Each explosion moves it
    /// forward.
    /// </summary>
    public float ExplosionTimer = 0f;
    /// <summary>
    /// Set when the head is blown up in state 7, so ExplodeHead runs only once per death sequence.
    /// </summary>
    public bool ExplodedHead = false;

    /// <summary>
    /// Countdown for the queued extra attack. UpdateExtraAttack fires the attack when this reaches
    /// zero or below.
    /// </summary>
    public float ExtraAttackTimer = 0f;
    /// <summary>
    /// Kind of extra attack queued, or null when none is queued. InvokeExtraAttack maps each value
    /// to a move.
    /// </summary>
    public int? ExtraAttackType = null;
    
    /// <summary>
    /// Holds the attack launched by the previous RandomBasicAttack call. The next roll uses it to
    /// steer away from repeats.
    /// </summary>
    public int LastRandomAttack = 0; // 0 left - 1 right - 2 double

    /// <summary>
    /// Intro progress in state 4. Stages 1 to 3 mark the body, left fist and right fist landing,
    /// and 5 to 7 are the settle steps before phase 1. Each landing effect fires only on the frame
    /// the stage matches, which keeps it to one frame.
    /// </summary>
    public int TransitionStage = 0;

    /// <summary>
    /// Guards DropEntranceBlocks so the blocks spawn once. Reset leaves this unchanged, so a
    /// restarted fight does not drop them again.
    /// </summary>
    public bool DroppedEntranceBlocks = false;

    public float WorldOwnerSyncTimer;
    public float BossSyncTimer;

    public readonly float WorldOwnerSyncTime = 1f;
    public readonly float BossSyncTime = 0.2f;

    /// <summary>
    /// Applies a full snapshot built by SendSync: boss fields, laser state, part positions and
    /// every slam and sweep handler. If any part is still unknown, it only runs SetUpBodyParts and
    /// drops this snapshot; a later snapshot is then applied normally.
    /// </summary>
    public void ReceiveSync(SyncRobotBossMessage msg)
    {
        if (Head == null || LeftFist == null || RightFist == null)
        {
            SetUpBodyParts();
            return;
        }

        if (Head == null || LeftFist == null || RightFist == null) return;

        DonePhase1 = msg.DonePhase1;
        CurrentPhaseDamage = msg.CurrentPhaseDamage;
        AttackCounter = msg.AttackCounter;
        AttackTimer = msg.AttackTimer;
        ActiveAttacks = msg.ActiveAttacks;
        NextAttack = msg.NextAttack;
        FightDuration = msg.FightDuration;
        HasSplitHead = msg.HasSplitHead;
        LaserDisabled = msg.LaserDisabled;
        StartPosition = msg.StartPosition;
        EndPosition = msg.EndPosition;
        LaserSweeping = msg.LaserSweeping;
        LaserSweepTimer = msg.LaserSweepTimer;
        LaserSweepState = msg.LaserSweepState;
        LaserSweepStartPosition = msg.LaserSweepStartPosition;
        LaserSweepEndPosition = msg.LaserSweepEndPosition;
        LaserSweepMoveTime = msg.LaserSweepMoveTime;
        LaserSweepFromLeft = msg.LaserSweepFromLeft;
        SpawnTimer = msg.SpawnTimer;
        SpawnCount = msg.SpawnCount;
        ExplosionTimer = msg.ExplosionTimer;
        ExplodedHead = msg.ExplodedHead;
        ExtraAttackTimer = msg.ExtraAttackTimer;
        ExtraAttackType = msg.ExtraAttackType;
        LastRandomAttack = msg.LastRandomAttack;
        TransitionStage = msg.TransitionStage;
        State = msg.State;
        Timer = msg.Timer;

        // Entity ids are resolved through GetTarget, so an id not present locally becomes null.
        Target = GetTarget(msg.TargetEntityId);

        Entity.Position = msg.Body.Position;

        LaserHandler.State = msg.Laser.State;
        LaserHandler.ChargeTime = msg.Laser.ChargeTime;
        LaserHandler.SweepTime = msg.Laser.SweepTime;
        LaserHandler.Timer = msg.Laser.Timer;

        // Dead and PositionOffset are sent with each fist's position, so a remote fist rests at
        // the same offset and keeps the same dead flag as on the sender.
        LeftFist.Entity.Position = msg.LeftFist.Position;
        LeftFist.Dead = msg.LeftFist.Dead;
        LeftFist.PositionOffset = msg.LeftFist.PositionOffset;

        RightFist.Entity.Position = msg.RightFist.Position;
        RightFist.Dead = msg.RightFist.Dead;
        RightFist.PositionOffset = msg.RightFist.PositionOffset;

        Head.Entity.Position = msg.Head.Position;
        Head.SlamHandler.EndHeight = msg.HeadSlam.EndHeight;
        Head.SlamHandler.FloatHeight = msg.HeadSlam.FloatHeight;
        Head.SlamHandler.State = msg.HeadSlam.State;
        // Each handler's target arrives as an id and is looked up here. The handler fields are
        // written one by one into the existing handlers rather than replacing them.
        Head.SlamHandler.Target = GetTarget(msg.HeadSlam.TargetEntityId);
        Head.SlamHandler.PredictionScale = msg.HeadSlam.PredictionScale;
        Head.SlamHandler.RecoveryTime = msg.HeadSlam.RecoveryTime;
        Head.SlamHandler.ReturnPosition = msg.HeadSlam.ReturnPosition;
        Head.SlamHandler.SlamTime = msg.HeadSlam.SlamTime;
        Head.SlamHandler.StartHeight = msg.HeadSlam.StartHeight;
        Head.SlamHandler.Timer = msg.HeadSlam.Timer;

        LeftFist.SlamHandler.EndHeight = msg.LeftFistSlam.EndHeight;
        LeftFist.SlamHandler.FloatHeight = msg.LeftFistSlam.FloatHeight;
        LeftFist.SlamHandler.State = msg.LeftFistSlam.State;
        LeftFist.SlamHandler.Target = GetTarget(msg.LeftFistSlam.TargetEntityId);
        LeftFist.SlamHandler.PredictionScale = msg.LeftFistSlam.PredictionScale;
        LeftFist.SlamHandler.RecoveryTime = msg.LeftFistSlam.RecoveryTime;
        LeftFist.SlamHandler.ReturnPosition = msg.LeftFistSlam.ReturnPosition;
        LeftFist.SlamHandler.SlamTime = msg.LeftFistSlam.SlamTime;
        LeftFist.SlamHandler.StartHeight = msg.LeftFistSlam.StartHeight;
        LeftFist.SlamHandler.Timer = msg.LeftFistSlam.Timer;

        LeftFist.SweepHandler.EndPosition = msg.LeftFistSweep.EndPosition;
        LeftFist.SweepHandler.Side = msg.LeftFistSweep.Side;
        LeftFist.SweepHandler.StartPosition = msg.LeftFistSweep.StartPosition;
        LeftFist.SweepHandler.State = msg.LeftFistSweep.State;
        LeftFist.SweepHandler.SweepTime = msg.LeftFistSweep.SweepTime;
        LeftFist.SweepHandler.Timer = msg.LeftFistSweep.Timer;
        LeftFist.SweepHandler.TopSide = msg.LeftFistSweep.TopSide;
        LeftFist.SweepHandler.Velocity = msg.LeftFistSweep.Velocity;

        RightFist.SlamHandler.EndHeight = msg.RightFistSlam.EndHeight;
        RightFist.SlamHandler.FloatHeight = msg.RightFistSlam.FloatHeight;
        RightFist.SlamHandler.State = msg.RightFistSlam.State;
        RightFist.SlamHandler.Target = GetTarget(msg.RightFistSlam.TargetEntityId);
        RightFist.SlamHandler.PredictionScale = msg.RightFistSlam.PredictionScale;
        RightFist.SlamHandler.RecoveryTime = msg.RightFistSlam.RecoveryTime;
        RightFist.SlamHandler.ReturnPosition = msg.RightFistSlam.ReturnPosition;
        RightFist.SlamHandler.SlamTime = msg.RightFistSlam.SlamTime;
        RightFist.SlamHandler.StartHeight = msg.RightFistSlam.StartHeight;
        RightFist.SlamHandler.Timer = msg.RightFistSlam.Timer;

        RightFist.SweepHandler.EndPosition = msg.RightFistSweep.EndPosition;
        RightFist.SweepHandler.Side = msg.RightFistSweep.Side;
        RightFist.SweepHandler.StartPosition = msg.RightFistSweep.StartPosition;
        RightFist.SweepHandler.State = msg.RightFistSweep.State;
        RightFist.SweepHandler.SweepTime = msg.RightFistSweep.SweepTime;
        RightFist.SweepHandler.Timer = msg.RightFistSweep.Timer;
        RightFist.SweepHandler.TopSide = msg.RightFistSweep.TopSide;
        RightFist.SweepHandler.Velocity = msg.RightFistSweep.Velocity;
    }

    /// <summary>
    /// Handles boss messages by Type: 0 starts the attack named by ByteValue, 1 wakes the boss, 2
    /// swaps in a new head and 3 starts the death sequence. Explosion messages replay an explosion
    /// at the sent position, and any other message is ignored.
    /// </summary>
    public override void ReceiveEntityControllerMessage(object roughMessage)
    {
        if (roughMessage is RobotBossMessage message)
        {
            switch (message.Type)
            {
                case 0: // change attack
                {
                    // The smashes and the head slam need a target that resolves locally and are
                    // skipped otherwise. The double sweep, the laser twist and the laser sweep run
                    // without a target, and an unknown ByteValue does nothing.
                    Shared.Entity.EntityWrapper target = GetTarget(message.Target);

                    switch (message.ByteValue)
                    {
                        case 0:
                            if (target == null) return;
                            StartLeftHandSmash(target);
                            break;
                        case 1:
                            if (target == null) return;
                            StartRightHandSmash(target);
                            break;
                        case 2:
                            StartDoubleHandSweep();
                            break;
                        case 3:
                            if (target == null) return;
                            StartHeadSlamAttack(target);
                            break;
                        case 4:
                            StartLaserTwistAttack();
                            break;
                        case 5:
                            StartLaserSweepAttack();
                            break;
                        default:
                            break;
                    }
                    break;
                }
                case 1: // wake
                {
                    Shared.Entity.EntityWrapper target = GetTarget(message.Target);
                    // FightDuration is set after the intro starts because
                    // StartTransitionInactiveToPhase1 calls Reset, which zeroes it. Setting it
                    // earlier would wipe the sender's elapsed time.
                    Reset();
                    StartTransitionInactiveToPhase1(target);
                    FightDuration = message.FloatValue;
                    break;
                }
                case 2: // new head
                {
                    // The new head takes over the old head's SlamHandler, which is first repointed
                    // at the new entity, so a slam already in progress carries on. The swap is
                    // skipped if no head is known yet or if the id does not resolve to a head
                    // controller.
                    if (Head != null)
                    {
                        Shared.Entity.EntityWrapper newHeadEntity = GetTarget(message.Target);

                        RobotBossHeadController newHead = newHeadEntity?.Controller as RobotBossHeadController;
                        if (newHead == null) break;
                        Head.SlamHandler.Entity = newHeadEntity;
                        newHead.SlamHandler = Head.SlamHandler;
                        Head = newHead;
                        HeadOffset += new Vector3(0f, 1f, -2f);
                    }

                    break;
                }
                case 3: // end fight
                    StartTransitionPhase3ToDead();
                    break;
            }

            return;
        }

        if (roughMessage is RobotBossExplosionMessage explosion)
        {
            // ExplodeAt2 produces both the particle cube and the visual explosion, so a remote
            // explosion looks the same as a local one.
            ExplodeAt2(explosion.Position, explosion.Size, explosion.Step, explosion.Radius, explosion.Strength);
        }
    }


    public override void EntityInitialize()
    {
        // Tall collision height for the boss before the fight. State 4 lowers it to 32 once the
        // parts have settled.
        Entity.Shape.Height3D = 160;
    }

    public override void EntityUnload()
    {
        LaserHandler.Unload();
    }

    public override void WorldLoad()
    {
        // The laser is loaded before the parts are collected. SetUpBodyParts also links
        // LaserHandler back to this controller.
        LaserHandler.WorldLoad();
        SetUpBodyParts();
    }

    /// <summary>
    /// Returns the fight fields to an inactive state. Positions, the laser sweep fields, the
    /// explosion fields, the queued extra attack type and DroppedEntranceBlocks keep their values.
    /// </summary>
    public void Reset()
    {
        Timer = 0f;
        FightState = 0;
        State = 0;
        Target = null;
        LaserDisabled = false;
        FightDuration = 0f;
        ActiveAttacks = 0;
        HasSplitHead = false;
        AttackCounter = 0;
        ExtraAttackTimer = 0f;
        AttackCounter = 0;
        LastRandomAttack = 0;
        TransitionStage = 0;
        CurrentPhaseDamage = 0f;
    }

    /// <summary>
    /// Looks an id up in GameState.Entities. A null id, Guid.Empty or an unknown id all give null,
    /// so callers must check the result before using it.
    /// </summary>
    private Shared.Entity.EntityWrapper GetTarget(Guid? guid)
    {
        if (guid != null)
        {
            if (guid.Value != Guid.Empty && GameState.Entities.TryGetValue(guid.Value, out Shared.Entity.EntityWrapper result))
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a snapshot of the boss and every part and hands it to RobotBossService. It does
    /// nothing until SetUpBodyParts has found the head and both fists. Targets are sent as ids,
    /// which are null when no target is set.
    /// </summary>
    public void SendSync()
    {
        if (Head == null || LeftFist == null || RightFist == null) return;

        SyncRobotBossMessage message = new SyncRobotBossMessage
        {
            State = State,
            Timer = Timer,
            LeftFistSlam = new SlamHandlerMessage
            {
                EndHeight = LeftFist.SlamHandler.EndHeight,
                FloatHeight = LeftFist.SlamHandler.FloatHeight,
                PredictionScale = LeftFist.SlamHandler.PredictionScale,
                RecoveryTime = LeftFist.SlamHandler.RecoveryTime,
                ReturnPosition = LeftFist.SlamHandler.ReturnPosition,
                SlamTime = LeftFist.SlamHandler.SlamTime,
                StartHeight = LeftFist.SlamHandler.StartHeight,
                TargetEntityId = LeftFist.SlamHandler.Target?.Id,
                State = LeftFist.SlamHandler.State,
                Timer = LeftFist.SlamHandler.Timer
            },
            LeftFistSweep = new SweepHandlerMessage
            {
                Velocity = LeftFist.SweepHandler.Velocity,
                StartPosition = LeftFist.SweepHandler.StartPosition,
                EndPosition = LeftFist.SweepHandler.EndPosition,
                State = LeftFist.SweepHandler.State,
                Timer = LeftFist.SweepHandler.Timer,
                Side = LeftFist.SweepHandler.Side,
                SweepTime = LeftFist.SweepHandler.SweepTime,
                TopSide = LeftFist.SweepHandler.TopSide
            },
            RightFistSlam = new SlamHandlerMessage
            {
                EndHeight = RightFist.SlamHandler.EndHeight,
                FloatHeight = RightFist.SlamHandler.FloatHeight,
                PredictionScale = RightFist.SlamHandler.PredictionScale,
                RecoveryTime = RightFist.SlamHandler.RecoveryTime,
                ReturnPosition = RightFist.SlamHandler.ReturnPosition,
                SlamTime = RightFist.SlamHandler.SlamTime,
                StartHeight = RightFist.SlamHandler.StartHeight,
                TargetEntityId = RightFist.SlamHandler.Target?.Id,
                State = RightFist.SlamHandler.State,
                Timer = RightFist.SlamHandler.Timer
            },
            RightFistSweep = new SweepHandlerMessage
            {
                Velocity = RightFist.SweepHandler.Velocity,
                StartPosition = RightFist.SweepHandler.StartPosition,
                EndPosition = RightFist.SweepHandler.EndPosition,
                State = RightFist.SweepHandler.State,
                Timer = RightFist.SweepHandler.Timer,
                Side = RightFist.SweepHandler.Side,
                SweepTime = RightFist.SweepHandler.SweepTime,
                TopSide = RightFist.SweepHandler.TopSide
            },
            HeadSlam = new SlamHandlerMessage
            {
                EndHeight = Head.SlamHandler.EndHeight,
                FloatHeight = Head.SlamHandler.FloatHeight,
                PredictionScale = Head.SlamHandler.PredictionScale,
                RecoveryTime = Head.SlamHandler.RecoveryTime,
                ReturnPosition = Head.SlamHandler.ReturnPosition,
                SlamTime = Head.SlamHandler.SlamTime,
                StartHeight = Head.SlamHandler.StartHeight,
                TargetEntityId = Head.SlamHandler.Target?.Id,
                State = Head.SlamHandler.State,
                Timer = Head.SlamHandler.Timer
            },
            Laser = new LaserHandlerMessage
            {
                State = LaserHandler.State,
                SweepTime = LaserHandler.SweepTime,
                Timer = LaserHandler.Timer,
                ChargeTime = LaserHandler.ChargeTime
            },
            Head = new RobotBossPartMessage
            {
                Position = Head.Entity.Position
            },
            Body = new RobotBossPartMessage
            {
                Position = Entity.Position
            },
            LeftFist = new RobotBossPartMessage
            {
                Position = LeftFist.Entity.Position,
                Dead = LeftFist.Dead,
                PositionOffset = LeftFist.PositionOffset
            },
            RightFist = new RobotBossPartMessage
            {
                Position = RightFist.Entity.Position,
                Dead = RightFist.Dead,
                PositionOffset = RightFist.PositionOffset
            }
        };

        // The boss-level fields are filled after the initializer. ReceiveSync reads back this same
        // set.
        message.TargetEntityId = Target?.Id;

        message.ActiveAttacks = ActiveAttacks;
        message.NextAttack = NextAttack;

        message.AttackCounter = AttackCounter;
        message.AttackTimer = AttackTimer;
        message.CurrentPhaseDamage = CurrentPhaseDamage;
        message.DonePhase1 = DonePhase1;
        message.EndPosition = EndPosition;
        message.ExplodedHead = ExplodedHead;
        message.ExplosionTimer = ExplosionTimer;
        message.ExtraAttackTimer = ExtraAttackTimer;
        message.ExtraAttackType = ExtraAttackType;
        message.FightDuration = FightDuration;
        message.HasSplitHead = HasSplitHead;
        message.LaserDisabled = LaserDisabled;
        message.LaserSweepEndPosition = LaserSweepEndPosition;
        message.LaserSweepFromLeft = LaserSweepFromLeft;
        message.LaserSweepMoveTime = LaserSweepMoveTime;
        message.LaserSweepStartPosition = LaserSweepStartPosition;
        message.LaserSweepState = LaserSweepState;
        message.LaserSweepTimer = LaserSweepTimer;
        message.LaserSweeping = LaserSweeping;
        message.LastRandomAttack = LastRandomAttack;
        message.SpawnCount = SpawnCount;
        message.SpawnTimer = SpawnTimer;
        message.StartPosition = StartPosition;
        message.TransitionStage = TransitionStage;

        RobotBossService.SendSyncRobotBossMessage(message);
    }

    /// <summary>
    /// Scans every entity in the system and links the boss parts to this controller. Heads are
    /// sorted by HasJaw, fists by Side (0 left, 1 right), and the jaw is found by name among
    /// entities without a controller. Each part gets Body set, and each of its handlers gets
    /// BossController and Entity set, so the handler moves its own entity. If several entities fit
    /// one slot, the last one scanned wins; a slot with no match keeps its old reference.
    /// </summary>
    public void SetUpBodyParts()
    {
        LaserHandler.BossController = this;

        // The laser link above is set even when a negative FightState skips the scan.
        if (FightState < 0) return;

        // recollect body parts
        foreach (Shared.Entity.EntityWrapper potentialBody in Entity.System.GetEntityWrappers())
        {
            // An entity without a controller component is only checked against the jaw name and
            // then skipped.
            if ((potentialBody.Mask & Component.Controller) == 0)
            {
                if (potentialBody.Name == "robot_boss_jaw")
                {
                    Jaw = potentialBody;
                }

                continue;
            }

            // maybe head
            if (potentialBody.Controller is RobotBossHeadController head)
            {
                if (head.HasJaw)
                {
                    Head = head;
                    Head.Body = this;
                    Head.SlamHandler.BossController = this;
                    Head.SlamHandler.Entity = Head.Entity;
                    Head.Entity.Direction = 0f;
                    continue;
                }
                else
                {
                    HeadNoJaw = head;
                    HeadNoJaw.Body = this;
                    HeadNoJaw.SlamHandler.BossController = this;
                    HeadNoJaw.SlamHandler.Entity = HeadNoJaw.Entity;
                    HeadNoJaw.Entity.Direction = 0f;
                    continue;
                }
            }

            // maybe arms
            else if (potentialBody.Controller is RobotBossFistController fist)
            {
                // left
                if (fist.Side == 0)
                {
                    LeftFist = fist;
                    LeftFist.Body = this;

                    LeftFist.SlamHandler.BossController = this;
                    LeftFist.SlamHandler.Entity = LeftFist.Entity;

                    LeftFist.SweepHandler.BossController = this;
                    LeftFist.SweepHandler.Entity = LeftFist.Entity;

                    // The fist's PositionOffset is overwritten with the boss's stored offset for
                    // that side.
                    LeftFist.PositionOffset = LeftFistOffset;
                }
                // right
                else if (fist.Side == 1)
                {
                    RightFist = fist;
                    RightFist.Body = this;

                    RightFist.SlamHandler.BossController = this;
                    RightFist.SlamHandler.Entity = RightFist.Entity;

                    RightFist.SweepHandler.BossController = this;
                    RightFist.SweepHandler.Entity = RightFist.Entity;

                    RightFist.PositionOffset = RightFistOffset;
                }
            }
        }
    }

    /// <summary>
    /// While a fight is running and the target is null, returns the fight to inactive and clears
    /// LaserDisabled. A target that is dead or removed but not null leaves the fight running.
    /// </summary>
    public void ValidateSituation()
    {
        if (FightState == 0) return;

        if (Target == null || Target.Health <= 0f || Target.Removed)
        {
            if (Target == null)
            {
                FightState = 0;
                Target = null;
                LaserDisabled = false;
                return;
            }
        }
    }

    /// <summary>
    /// Per-frame driver, which does nothing while FightState is 0 or below. An active laser sweep
    /// takes the whole frame before the head check and the state switch run. The entrance blocks
    /// drop on the first frame the local player stands inside the arena bounds, with 16 units
    /// trimmed from the bottom edge.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        float dt = Entity.Fdt;

        if (FightState <= 0) return;

        FightDuration += dt;

        LaserHandler.Update(gameTime);

        if (LaserSweeping)
        {
            UpdateLaserSweepAttack(dt);
            return;
        }

        // Every step below needs the head. Without one, only the fight clock and the laser
        // advance.
        if (Head == null) return;

        if (!DroppedEntranceBlocks)
        {
            // Uses the local player's position rather than Target.
            Vector2 playerPos = Globals.Game.Player.Position2;

            if (playerPos.X >= RobotBossFightConstants.ArenaLeft && playerPos.X <= RobotBossFightConstants.ArenaRight &&
                playerPos.Y <= RobotBossFightConstants.ArenaBottom - 16 && playerPos.Y >= RobotBossFightConstants.ArenaTop)
            {
                DropEntranceBlocks();
            }
        }

        switch (FightState)
        {
            // Intro descent over 1.3. The body, left fist, right fist and head each lerp from
            // StartPosition to EndPosition plus their offset over 1, 1.1, 1.2 and 1.3
            // respectively, so they land one after another.
            case 4:
            {
                Timer += dt;

                if (Timer < 0f + 1.3f)
                {
                    // warning!!!
                    Head.Entity.Frame = 2;

                    if (Timer < 0f + 1f)
                    {
                        // Progress is 1 - BackIn(1 - Timer), the BackIn curve mirrored to ease
                        // out. It equals 1 - BackIn(0) when Timer reaches 1.
                        Entity.Position = Vector3.Lerp(StartPosition, EndPosition, 1f - InterpolationHelper.BackIn(1f - Timer));
                    }
                    else if (TransitionStage == 0)
                    {
                        TransitionStage = 1;

                        Entity.Position = EndPosition;
                        Globals.Game.Camera.AddTrauma(1.0);
                        RobotBossSpawnHandler.SpawnRubble(10);
                    }

                    // Left
                    if (LeftFist != null)
                    {
                        // The left fist uses Timer / 1.1, so it lands 0.1 after the body. For
                        // example, Timer 0.55 gives 1 - BackIn(0.5), which is halfway along the
                        // curve.
                        if (Timer < 0f + 1.1f)
                            // descend
                        {
                            LeftFist.Entity.Position = Vector3.Lerp(StartPosition + LeftFistOffset, EndPosition + LeftFistOffset,
                                1f - InterpolationHelper.BackIn(1f - (Timer - 0f) / 1.1f));
                        }
                        else if (TransitionStage == 1)
                        {
                            TransitionStage = 2;
                            LeftFist.Entity.Position = EndPosition + LeftFistOffset;
                            Globals.Game.Camera.AddTrauma(0.5);

                            RobotBossSpawnHandler.SpawnRubble(4);
                        }
                    }
                    else if (TransitionStage == 1)
                    {
                        TransitionStage = 2;
                    }


                    // Right
                    if (RightFist != null)
                    {
                        if (Timer < 0f + 1.2f)
                            // descend
                        {
                            RightFist.Entity.Position = Vector3.Lerp(StartPosition + RightFistOffset, EndPosition + RightFistOffset,
                                1f - InterpolationHelper.BackIn(1f - (Timer - 0f) / 1.2f));
                        }
                        else if (TransitionStage == 2)
                        {
                            TransitionStage = 3;
                            RightFist.Entity.Position = EndPosition + RightFistOffset;
                            Globals.Game.Camera.AddTrauma(0.5);
                            RobotBossSpawnHandler.SpawnRubble(4);
                        }
                    }
                    else if (TransitionStage == 2)
                    {
                        TransitionStage = 3;
                    }

                    // Head
                    if (Timer < 0f + 1.3f)
                        // descend
                    {
                        Head.Entity.Position = Vector3.Lerp(StartPosition + HeadOffset, EndPosition + HeadOffset,
                            1f - InterpolationHelper.BackIn(1f - (Timer - 0f) / 1.3f));
                    }
                    else
                    {
                        TransitionStage = 4;
                        Head.Entity.Position = EndPosition + HeadOffset;
                        Globals.Game.Camera.AddTrauma(0.5);
                        RobotBossSpawnHandler.SpawnRubble(4);
                    }
                }
                else
                {
                    // After 1.3, the first frame snaps the body and parts to rest and sets stage
                    // 5. Stage 5 lowers the collision height on the next frame. Stage 6 waits
                    // until Timer reaches 5 to restore head frame 0, and stage 7 waits until 5.5
                    // to begin phase 1 with Timer reset to 0.
                    if (TransitionStage >= 5)
                    {
                        if (TransitionStage == 5)
                        {
                            Entity.Shape.Height3D = 32;
                            TransitionStage++;
                            return;
                        }

                        if (TransitionStage == 6) // resume eyes
                        {
                            if (Timer >= 0f + 5f)
                            {
                                Head.Entity.Frame = 0;
                                TransitionStage++;
                                return;
                            }

                            return;
                        }

                        if (TransitionStage == 7) // start fight
                        {
                            if (Timer >= 0f + 5f + 0.5f)
                            {
                                FightState = 1;
                                CurrentPhaseDamage = 0f;
                                Timer = 0f;
                            }

                            return;
                        }

                        return;
                    }


                    Entity.Position = EndPosition;
                    SetPartPositions();
                    TransitionStage = 5;
                }

                break;
            }
            // While DonePhase1 is set, AttackCounter is held at 6 on every frame before the phase
            // update runs.
            case 1:
            {
                if (DonePhase1)
                {
                    AttackCounter = 6;
                }

                UpdatePhase1(dt);
                UpdateExtraAttack(dt);
                break;
            }
            // Pause before phase 2. StartTransitionPhase1ToPhase2 set Timer to 10, which counts
            // down here while the head shows frame 2. When it drops below 0, phase 2 starts with
            // the damage, Timer and spawn timer zeroed.
            case 5:
            {
                Head.Entity.Frame = 2;
                Timer -= dt;
                if (Timer < 0f)
                {
                    Globals.Game.Camera.AddTrauma(3.0);
                    FightState = 2;
                    CurrentPhaseDamage = 0f;
                    Timer = 0f;

                    SpawnTimer = 0f;
                    Head.Entity.Frame = 0;
                }

                break;
            }
            case 2:
            {
                UpdatePhase2(dt);
                UpdateExtraAttack(dt);
                break;
            }
            // Pause before phase 3, the same as state 5. The 10 comes from
            // StartTransitionPhase2ToPhase3.
            case 6:
            {
                Head.Entity.Frame = 2;
                Timer -= dt;
                if (Timer < 0f)
                {
                    Globals.Game.Camera.AddTrauma(3.0);
                    FightState = 3;
                    CurrentPhaseDamage = 0f;
                    Timer = 0f;

                    SpawnTimer = 0f;
                    Head.Entity.Frame = 0;
                }

                break;
            }
            case 3:
            {
                UpdatePhase3(dt);
                UpdateExtraAttack(dt);
                break;
            }
            // Death sequence on a rising Timer. Small blasts go off near the head until 4, the
            // head explodes once, and blasts along the body follow from 5 to 8. From 5 the body
            // also moves to EndPosition over 7, arriving at 12.
            case 7:
            {
                Timer += dt;

                // At most one blast fires per frame, and each blast moves ExplosionTimer forward
                // by a fixed step (0.4 or 0.7).
                if (Timer > ExplosionTimer)
                {
                    if (Timer < 4f)
                    {
                        float rand1 = RandomHelper.NextFloat(Globals.ParticleRandom, -24, 24);
                        float rand2 = RandomHelper.NextFloat(Globals.ParticleRandom, 24, 24);
                        float rand3 = RandomHelper.NextFloat(Globals.ParticleRandom, 0, 48);

                        ExplodeAt2(Head.Entity.Position + new Vector3(rand1, rand2, rand3), new Vector3(8, 8, 8), 4f, 8f,
                            64f);

                        ExplosionTimer += 0.4f;
                    }
                    else if (!ExplodedHead)
                    {
                        // ExplodedHead keeps this branch to a single run. From then on, blasts
                        // fire only while Timer is between 5 and 8.
                        ExplodedHead = true;

                        ExplodeHead();

                        Vector3 position = Head != null ? Head.Entity.Position : Globals.Game.Player.Position;
                        position.Y += 16 + 20;
                    }
                    else if (Timer >= 5f && Timer < 8f)
                    {
                        float rand1 = RandomHelper.NextFloat(Globals.ParticleRandom, -72, 72);
                        float rand2 = RandomHelper.NextFloat(Globals.ParticleRandom, 24, 24);
                        float rand3 = RandomHelper.NextFloat(Globals.ParticleRandom, 0, 48);

                        ExplodeAt(Entity.Position + new Vector3(rand1, rand2, rand3), new Vector3(8, 8, 8), 6f, 8f,
                            64f);

                        ExplosionTimer += 0.7f;
                    }
                }

                // Fraction of the rise. For example, Timer 8.5 gives (8.5 - 5) / 7 = 0.5, which is
                // halfway to EndPosition. Negative values before 5 leave the body where it is.
                float nTime = (Timer - 5f) / 7f;

                if (nTime >= 0)
                {
                    Entity.Position = Vector3.Lerp(StartPosition, EndPosition, nTime);
                    Globals.Game.Camera.AddTrauma(2.0 * dt);
                }

                // On arrival the state becomes 8, a large final explosion fires, and every entity
                // named "block" is exploded and deleted.
                if (nTime >= 1)
                {
                    Entity.Position = EndPosition;
                    FightState = 8;

                    ExplodeAt(Entity.Position + new Vector3(0, 0, 16), new Vector3(32, 24, 32), 6f, 16f, 120f);

                    foreach (Shared.Entity.EntityWrapper block in Entity.System.GetEntitiesByName("block"))
                    {
                        ExplodeAt(block.Position + new Vector3(8, 8, 8), new Vector3(16, 16, 16), 6f, 8f, 64f);
                        block.Delete();
                    }
                }

                break;
            }
            case 8: break;
            // Any other positive FightState is treated as inactive.
            default:
                FightState = 0;
                break;
        }
    }

    /// <summary>
    /// True when pos lies inside the arena bounds, edges included.
    /// </summary>
    private bool InArena(Vector2 pos)
    {
        return !(pos.X < RobotBossFightConstants.ArenaLeft) &&
               !(pos.X > RobotBossFightConstants.ArenaRight) &&
               !(pos.Y < RobotBossFightConstants.ArenaTop) &&
               !(pos.Y > RobotBossFightConstants.ArenaBottom);
    }

    /// <summary>
    /// Runs the queued extra attack. Type 0 finds entities named potman, skips the first one
    /// returned, keeps those with positive FloorHeight, sets the health of the first remaining
    /// match to 15 and sends the right fist at it. Types 1 and 3 smash Target with the left and
    /// right fist, and type 4 is the double sweep. Unknown values do nothing.
    /// </summary>
    private void InvokeExtraAttack()
    {
        if (ExtraAttackType == null) return;

        switch (ExtraAttackType.Value)
        {
            case 0:
            {
                // Only the first match is used, because the loop breaks after one.
                foreach (Shared.Entity.EntityWrapper entity in Entity.System.GetEntitiesByName("potman")
                             .Skip(1) // skip guider croc
                             .Where(e => e.FloorHeight > 0)
                            )
                {
                    entity.Health = 15f;
                    StartRightHandSmash(entity);
                    break;
                }

                break;
            }
            case 1:
                StartLeftHandSmash(Target);
                break;
            case 2:
                StartLeftHandSmash(Target);
                ExtraAttackTimer = 2f;
                ExtraAttackType = 3;
                break;
            case 3:
                StartRightHandSmash(Target);
                break;
            case 4:
                StartDoubleHandSweep();
                break;
            default: break;
        }
    }

    /// <summary>
    /// Counts the queued attack down on each phase frame. When the timer reaches zero or below, the
    /// attack runs and the queue is cleared to null.
    /// </summary>
    private void UpdateExtraAttack(float dt)
    {
        if (ExtraAttackType == null)
        {
            return;
        }

        ExtraAttackTimer -= dt;

        if (ExtraAttackTimer <= 0)
        {
            InvokeExtraAttack();
            ExtraAttackType = null;
        }
    }

    private void UpdatePhase1(float dt)
    {
    }

    private void UpdatePhase2(float dt)
    {
    }

    private void UpdatePhase3(float dt)
    {
    }

    /// <summary>
    /// Wave spawner. When the count is 0 and the timer runs out, rubble falls and a wave of
    /// spawnCount steps begins. Each step lowers the count, waits timeBetweenSpawns and has a 1 in
    /// 4 chance of spawning a health potion, and the last step waits cooldownTime. For example,
    /// spawnCount 3 with a gap of 2 and a cooldown of 10 gives rubble, steps at about 0, 2 and 4,
    /// then a pause of 10.
    /// </summary>
    private void UpdateSpawns(float dt, int spawnCount, float timeBetweenSpawns, float cooldownTime)
    {
        SpawnTimer -= dt;

        if (SpawnTimer < 0)
        {
            if (SpawnCount == 0)
            {
                RobotBossSpawnHandler.SpawnRubble(5);
                SpawnCount = spawnCount;
                SpawnTimer = 0;
                Globals.Game.Camera.AddTrauma(0.5);
            }
            else
            {
                SpawnCount--;
                // Adding the gap to the timer instead of setting it carries the overshoot forward,
                // which keeps the steps evenly spaced.
                SpawnTimer += timeBetweenSpawns;

                if (Globals.Random.NextDouble() < 0.25)
                {
                    RobotBossSpawnHandler.SpawnHealthPotion(Entity.System);
                }

                if (SpawnCount == 0)
                {
                    SpawnTimer = cooldownTime;
                }
            }
        }
    }

    /// <summary>
    /// Launches the attack chosen on the previous call, then rolls the next one from 0 to 2. If the
    /// roll matches the launched attack or the one before it, it rolls once more, which makes
    /// repeats less likely but still possible. For example, with 1 launched and 0 before it, a roll
    /// of 0 or 1 is redone once.
    /// </summary>
    private void RandomBasicAttack()
    {
        int lastAttackType = NextAttack;

        NextAttack = Globals.Random.Next(3);
        if (lastAttackType == NextAttack || LastRandomAttack == NextAttack)
            NextAttack = Globals.Random.Next(3);

        LastRandomAttack = lastAttackType;


        if (lastAttackType == 0)
        {
            StartLeftHandSmash(Target);
        }
        else if (lastAttackType == 1)
        {
            StartRightHandSmash(Target);
        }
        else if (lastAttackType == 2)
        {
            StartDoubleHandSweep();
        }
    }

    /// <summary>
    /// Starts the laser sweep. The body glides for 2 to a random side edge of the arena in state 2,
    /// keeping its Y and Z. UpdateLaserSweepAttack runs the rest, and FinishLaserSweepAttack undoes
    /// the ActiveAttacks raise made here.
    /// </summary>
    public void StartLaserSweepAttack()
    {
        AttackCounter++;
        ActiveAttacks++;
        AttackTimer = 15f;

        LaserSweeping = true;
        LaserSweepTimer = 0f;

        LaserSweepMoveTime = 2f;
        LaserSweepState = 2;

        LaserSweepStartPosition = Entity.Position;

        LaserSweepFromLeft = RandomHelper.NextBool(Globals.Random);

        if (LaserSweepFromLeft)
        {
            LaserSweepEndPosition = new Vector3(RobotBossFightConstants.ArenaLeft, Entity.Position.Y, Entity.Position.Z);
        }
        else
        {
            LaserSweepEndPosition = new Vector3(RobotBossFightConstants.ArenaRight, Entity.Position.Y, Entity.Position.Z);
        }

        Globals.Game.Camera.AddTrauma(3.0);
        RobotBossSpawnHandler.SpawnRubble(20);
    }

    /// <summary>
    /// Steps through the sweep. State 2 moves to the edge (2), 11 sparks (1), 1 fires while
    /// crossing to the other edge (6), 12 holds (1) and then stops firing, and 4 returns to the
    /// arena centre (2) and finishes. Each move lerps with CubeInOut over LaserSweepTimer /
    /// LaserSweepMoveTime and places the parts again.
    /// </summary>
    public void UpdateLaserSweepAttack(float dt)
    {
        LaserSweepTimer += dt;

        switch (LaserSweepState)
        {
            // sweeping to left or right in
            case 2:
            {
                Entity.Position = Vector3.Lerp(LaserSweepStartPosition, LaserSweepEndPosition, InterpolationHelper.CubeInOut(LaserSweepTimer / LaserSweepMoveTime));

                SetPartPositions();

                // Once the step time has passed, the body is set exactly on the end point before
                // the next step begins.
                if (LaserSweepTimer > LaserSweepMoveTime)
                {
                    Entity.Position = LaserSweepEndPosition;

                    SetPartPositions();

                    LaserSweepState = 11;
                    LaserSweepTimer = 0f;
                    LaserSweepMoveTime = 1f;
                    LaserHandler.StartSparking(Entity);
                }

                break;
            }

            // charge at source
            case 11:
            {
                if (LaserSweepTimer > LaserSweepMoveTime)
                {
                    LaserHandler.StartFiring();
                    LaserSweepState = 1;
                    LaserSweepTimer = 0f;
                    LaserSweepMoveTime = 6f;

                    LaserSweepStartPosition = Entity.Position;

                    if (LaserSweepFromLeft)
                    {
                        LaserSweepEndPosition = new Vector3(RobotBossFightConstants.ArenaRight, Entity.Position.Y, Entity.Position.Z);
                    }
                    else
                    {
                        LaserSweepEndPosition = new Vector3(RobotBossFightConstants.ArenaLeft, Entity.Position.Y, Entity.Position.Z);
                    }

                    // In phase 3 the fists sweep as soon as the laser fires. In phase 2 they sweep
                    // only once the crossing ends.
                    if (FightState == 3)
                    {
                        StartDoubleHandSweep();
                    }
                }

                break;
            }

            // lasering

            case 1:
            {
                Entity.Position = Vector3.Lerp(LaserSweepStartPosition, LaserSweepEndPosition, InterpolationHelper.CubeInOut(LaserSweepTimer / LaserSweepMoveTime));

                SetPartPositions();

                if (LaserSweepTimer > LaserSweepMoveTime)
                {
                    Entity.Position = LaserSweepEndPosition;

                    SetPartPositions();

                    LaserSweepState = 12;
                    LaserSweepTimer = 0f;
                    LaserSweepMoveTime = 1f;

                    if (FightState == 2)
                    {
                        StartDoubleHandSweep();
                    }
                }

                break;
            }

            // charge at end
            case 12:
            {
                if (LaserSweepTimer > LaserSweepMoveTime)
                {
                    LaserHandler.StopFiring();

                    LaserSweepState = 4;
                    LaserSweepTimer = 0f;
                    LaserSweepMoveTime = 2f;

                    LaserSweepStartPosition = Entity.Position;

                    // Centre of the arena width: ArenaLeft + ArenaWidth / 2.
                    LaserSweepEndPosition = new Vector3(RobotBossFightConstants.ArenaLeft + RobotBossFightConstants.ArenaWidth / 2f, Entity.Position.Y, Entity.Position.Z);
                }

                break;
            }

            // moving to back
            case 4:
            {
                Entity.Position = Vector3.Lerp(LaserSweepStartPosition, LaserSweepEndPosition, InterpolationHelper.CubeInOut(LaserSweepTimer / LaserSweepMoveTime));

                SetPartPositions();

                if (LaserSweepTimer > LaserSweepMoveTime)
                {
                    Entity.Position = LaserSweepEndPosition;

                    SetPartPositions();

                    FinishLaserSweepAttack();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Ends the sweep, so Update resumes the normal state switch on the next frame.
    /// </summary>
    public void FinishLaserSweepAttack()
    {
        LaserSweepState = 0;
        LaserSweeping = false;

        ActiveAttacks--;
    }

    /// <summary>
    /// Undoes one ActiveAttacks raise made by a start method.
    /// </summary>
    public void FinishAttack()
    {
        ActiveAttacks--;
    }

    /// <summary>
    /// Picks at random whether the left fist takes the top side, storing the choice in a static
    /// field of RobotBossSweepHandler. Each present fist then sweeps and adds one active attack.
    /// AttackCounter rises by one even when no fist is present.
    /// </summary>
    public void StartDoubleHandSweep()
    {
        RobotBossSweepHandler.LeftIsTop = RandomHelper.NextBool(Globals.Random);

        if (LeftFist != null)
        {
            LeftFist.SweepAttack();
            AttackTimer = 15f;
            ActiveAttacks++;
        }

        if (RightFist != null)
        {
            RightFist.SweepAttack();
            AttackTimer = 15f;
            ActiveAttacks++;
        }

        AttackCounter++;
    }

    /// <summary>
    /// Does nothing without a right fist. Otherwise it slams at target and records one active
    /// attack.
    /// </summary>
    public void StartRightHandSmash(Shared.Entity.EntityWrapper target)
    {
        if (RightFist == null) return;

        RightFist.SlamAttack(target);
        AttackCounter++;
        AttackTimer = 15f;
        ActiveAttacks++;
    }

    /// <summary>
    /// Left-hand version of StartRightHandSmash, with the same bookkeeping.
    /// </summary>
    public void StartLeftHandSmash(Shared.Entity.EntityWrapper target)
    {
        if (LeftFist == null) return;

        LeftFist.SlamAttack(target);
        AttackCounter++;
        AttackTimer = 15f;
        ActiveAttacks++;
    }

    /// <summary>
    /// Needs no body part, so it can run before SetUpBodyParts has found the parts.
    /// </summary>
    public void StartLaserTwistAttack()
    {
        LaserHandler.Attack(Entity);
        AttackCounter++;
        AttackTimer = 15f;
        ActiveAttacks++;
    }

    public void StartHeadSlamAttack(Shared.Entity.EntityWrapper target)
    {
        if (Head == null) return;

        Head.SlamAttack(target);
        AttackCounter++;
        AttackTimer = 15f;
        ActiveAttacks++;
    }

    public override void BeforeRender()
    {
        LaserHandler.BeforeRender();
    }

    /// <summary>
    /// Places the head and fists at their offsets from the body. A fist whose SweepHandler.State is
    /// not 0 is left where its sweep put it.
    /// </summary>
    public void SetPartPositions()
    {
        if (Head != null)
        {
            Head.Entity.Position = Entity.Position + HeadOffset;
        }

        if (LeftFist != null && LeftFist.SweepHandler.State == 0)
        {
            LeftFist.Entity.Position = Entity.Position + LeftFistOffset;
        }

        if (RightFist != null && RightFist.SweepHandler.State == 0)
        {
            RightFist.Entity.Position = Entity.Position + RightFistOffset;
        }
    }

    /// <summary>
    /// Once, when the fight begins or the player first stands inside the arena: blocks fall along
    /// the arena's south edge, where the player came in, so the fight cannot be left, and the
    /// ceiling sheds rubble.
    /// </summary>
    public void DropEntranceBlocks()
    {
        if (DroppedEntranceBlocks)
        {
            return;
        }

        DroppedEntranceBlocks = true;
        // Places blocks every 32 units from ArenaLeft + 16 up to, but not including, ArenaRight,
        // along ArenaBottom and 32 * 20 = 640 above ArenaZ. For example, an arena 96 wide gets
        // blocks at ArenaLeft + 16, + 48 and + 80.
        for (var x = RobotBossFightConstants.ArenaLeft + 16; x < RobotBossFightConstants.ArenaRight; x += 32)
        {
            var position = new Vector3(x, RobotBossFightConstants.ArenaBottom, RobotBossFightConstants.ArenaZ + 32 * 20);
            EntityController.SpawnEntityBase(RobotBossSpawnHandler.BlockId, position, Guid.NewGuid(), Entity.WorldId, true, false);
        }

        Globals.Game.Camera.AddTrauma(1.0);
        RobotBossSpawnHandler.SpawnRubble(10);
    }

    /// <summary>
    /// Begins the intro. The body will drop straight from its current X and Y to ArenaZ. The
    /// entrance blocks fall now if they have not yet, and the parts are found again so the descent
    /// in state 4 can move them.
    /// </summary>
    public void StartTransitionInactiveToPhase1(Shared.Entity.EntityWrapper target)
    {
        Reset();

        Target = target;
        FightState = 4;

        StartPosition = Entity.Position;
        EndPosition = Entity.Position;

        EndPosition.Z = RobotBossFightConstants.ArenaZ;

        DropEntranceBlocks();

        SetUpBodyParts();
    }

    /// <summary>
    /// Shakes the camera, drops rubble and a health potion, and enters pause state 5 with a
    /// countdown of 10. AttackCounter and the extra and spawn timers are cleared so phase 2 starts
    /// fresh.
    /// </summary>
    public void StartTransitionPhase1ToPhase2()
    {
        Globals.Game.Camera.AddTrauma(3.0);
        RobotBossSpawnHandler.SpawnRubble(40);
        RobotBossSpawnHandler.SpawnHealthPotion(Entity.System);

        Timer = 10f;

        FightState = 5;


        AttackCounter = 0;
        ExtraAttackTimer = 0f;
        SpawnTimer = 0f;
    }

    /// <summary>
    /// Same as the phase 1 to 2 step, except that it enters state 6, which leads to phase 3.
    /// </summary>
    public void StartTransitionPhase2ToPhase3()
    {
        Globals.Game.Camera.AddTrauma(3.0);
        RobotBossSpawnHandler.SpawnRubble(40);
        RobotBossSpawnHandler.SpawnHealthPotion(Entity.System);

        Timer = 10f;

        FightState = 6;


        AttackCounter = 0;
        ExtraAttackTimer = 0f;
        SpawnTimer = 0f;
    }

    /// <summary>
    /// Lets both fists fall under gravity and records the rise path from the current position to X
    /// at the arena centre, Y at ArenaTop - 24 and Z at ArenaZ - 32. It then enters state 7 with
    /// Timer at 0.
    /// </summary>
    public void StartTransitionPhase3ToDead()
    {
        Globals.Game.Camera.AddTrauma(3.0);
        RobotBossSpawnHandler.SpawnRubble(20);

        ExplosionTimer = 0f;

        if (LeftFist != null)
        {
            LeftFist.Entity.Immovable = false;
            LeftFist.Entity.GravityScale = 1f;
        }

        if (RightFist != null)
        {
            RightFist.Entity.Immovable = false;
            RightFist.Entity.GravityScale = 1f;
        }

        StartPosition = Entity.Position;

        EndPosition = new Vector3(RobotBossFightConstants.ArenaLeft + RobotBossFightConstants.ArenaWidth * 0.5f,
            RobotBossFightConstants.ArenaTop - 24, RobotBossFightConstants.ArenaZ - 32);

        Timer = 0f;

        FightState = 7;

        ExtraAttackTimer = 0f;
        SpawnTimer = 0f;
    }

    /// <summary>
    /// Lets the head fall, sets off a large explosion at it and deletes the head entity. Both fists
    /// have their slam and sweep states set to 0 and are marked Dead.
    /// </summary>
    public void ExplodeHead()
    {
        if (Head != null)
        {
            Head.Entity.Immovable = false;
            Head.Entity.GravityScale = 1f;
            ExplodeAt(Head.Entity.Position, new Vector3(48, 48, 48), 8f, 32f, 200f);
            Head.Entity.Delete();
        }

        if (LeftFist != null)
        {
            LeftFist.SlamHandler.State = 0;
            LeftFist.SweepHandler.State = 0;
            LeftFist.Dead = true;
        }

        if (RightFist != null)
        {
            RightFist.SlamHandler.State = 0;
            RightFist.SweepHandler.State = 0;
            RightFist.Dead = true;
        }
    }

    public void ExplodeAt(Vector3 position, Vector3 size, float step, float radius, float strength)
    {
    }

    /// <summary>
    /// Fills a box of the given size around position with wall particles spaced step apart on each
    /// axis, then triggers a visual explosion with the given radius and strength. For example, size
    /// 8 with step 4 gives offsets -4, 0 and 4 per axis, which is 27 particles. The grid is skipped
    /// if CanStep rejects any axis.
    /// </summary>
    public void ExplodeAt2(Vector3 position, Vector3 size, float step, float radius, float strength)
    {
        if (CanStep(size.X, step) && CanStep(size.Y, step) && CanStep(size.Z, step))
        {
            for (float x = -size.X / 2; x <= size.X / 2; x += step)
            {
                for (float y = -size.Y / 2; y <= size.Y / 2; y += step)
                {
                    for (float z = -size.Z / 2; z <= size.Z / 2; z += step)
                    {
                        RobotBossSpawnHandler.SpawnWallParticle(position + new Vector3(x, y, z), Vector3.Zero, true);
                    }
                }
            }
        }

        Calratec.Combat.VisualExplosionHelper.DoExplosion(position, radius, strength, 1f, true, true, true, true, false, true, false, true, Vector3.One);
    }

    /// <summary>
    /// Guards the grid loops against running forever. The size must be finite and the step positive
    /// and large enough to change the start value in float arithmetic, because a step too small to
    /// change a large float leaves it the same.
    /// </summary>
    private static bool CanStep(float size, float step)
    {
        float start = -size / 2;
        return float.IsFinite(size) && step > 0f && start + step > start;
    }
}
