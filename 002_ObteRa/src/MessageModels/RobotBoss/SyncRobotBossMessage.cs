/*
 * Full snapshot of a robot boss fight, used for syncing. It holds phase and attack bookkeeping,
 * laser sweep state, spawn and explosion timers, and nested messages for each fist's slam and
 * sweep, the head slam, the laser, and the head, body and fists. SyncRobotBossMessage keeps the
 * top-level counters and owns the nested messages. The slam, sweep and part classes below are
 * plain field groups, each reused for several boss parts.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.RobotBoss;

public class SyncRobotBossMessage
{
    public bool DonePhase1;
    
    public int NextAttack;

    public float CurrentPhaseDamage;
    public int AttackCounter;
    
    public float AttackTimer;
    public int ActiveAttacks;
    public float FightDuration;
    
    public bool HasSplitHead;

    public bool LaserDisabled;
    
    public Guid? TargetEntityId;
    public Vector3 StartPosition;
    public Vector3 EndPosition;

    public bool LaserSweeping;
    public float LaserSweepTimer;
    public int LaserSweepState;
    public Vector3 LaserSweepStartPosition;
    public Vector3 LaserSweepEndPosition;
    public float LaserSweepMoveTime;
    public bool LaserSweepFromLeft;

    public float SpawnTimer;
    /// <summary>
    /// Stored as a float, not an int, unlike AttackCounter and ActiveAttacks.
    /// </summary>
    public float SpawnCount;
    
    public float ExplosionTimer;
    public bool ExplodedHead;

    public float ExtraAttackTimer;
    public int? ExtraAttackType;

    public int LastRandomAttack;

    public int TransitionStage;
    public int State;
    public float Timer;

    /// <summary>
    /// Required, so an initializer must supply every nested handler and part. The left and right
    /// fists each get their own separate slam and sweep instances.
    /// </summary>
    public required SlamHandlerMessage LeftFistSlam;
    public required SweepHandlerMessage LeftFistSweep;

    public required SlamHandlerMessage RightFistSlam;
    public required SweepHandlerMessage RightFistSweep;

    public required SlamHandlerMessage HeadSlam;

    public required LaserHandlerMessage Laser;

    public required RobotBossPartMessage Head;
    public required RobotBossPartMessage Body;
    public required RobotBossPartMessage LeftFist;
    public required RobotBossPartMessage RightFist;

}

public class SweepHandlerMessage
{
    public int State;
    public float Timer;
    public int Side;
    public bool TopSide;
    public Vector3 StartPosition;
    public Vector3 EndPosition;
    public float SweepTime;
    public Vector3 Velocity;
}

public class SlamHandlerMessage
{
    public int State;
    public float Timer;
    public Guid? TargetEntityId;
    public float StartHeight;
    public float EndHeight;
    public float SlamTime;
    public float PredictionScale;
    public float FloatHeight;
    public float RecoveryTime;
    public Vector3 ReturnPosition;
}

public class LaserHandlerMessage
{
    public float Timer;
    public int State;
    public float SweepTime;
    public float ChargeTime;
}

/// <summary>
/// Position, offset and death flag for one boss part. This class is used for the head, body, left
/// fist and right fist.
/// </summary>
public class RobotBossPartMessage
{
    public Vector3 Position;
    public Vector3 PositionOffset;
    public bool Dead;
}
