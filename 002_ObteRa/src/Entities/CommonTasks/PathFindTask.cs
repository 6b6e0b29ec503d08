using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.CommonTasks;

/// <summary>
/// Walks the entity straight toward its goal (SetNextGoal: by default its target, else the args'
/// position), facing the way it goes, until it is within the stop distance of the goal or of the
/// target entity, or its approach time is up. The goal is set again every second, and as soon as
/// the target moved the recalculation distance.
/// </summary>
public class PathFindTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus, PathFindTaskArgs pathArgs)
    : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
{
    public const float RecalculationInterval = 1f;

    public readonly PathFindTaskArgs PathArgs = pathArgs;
    public Vector2 GoalPosition;
    public EntityWrapper? TargetEntity;
    public Vector2 TargetEntityStartPosition;
    /// <summary>
    /// The entity's acceleration is its AccelerationScale times this.
    /// </summary>
    public float AccelerationScaling = 1f;

    private float _approachTime;
    private float _recalculationTimer;

    public override bool CanStart() => true;

    public override void Start()
    {
        base.Start();
        _approachTime = ServerGlobals.Random.NextFloat(PathArgs.ApproachTime.Min, PathArgs.ApproachTime.Max);
        SetNextGoal();
    }

    public virtual void SetNextGoal()
    {
        TargetEntity = Args.Target;
        GoalPosition = TargetEntity?.Position2 ?? Args.Position2;
        TargetEntityStartPosition = GoalPosition;
        AccelerationScaling = 1f;
    }

    public override void Update(GameTime gameTime)
    {
        float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
        Timer += dt;
        _recalculationTimer += dt;
        if (_recalculationTimer >= RecalculationInterval
            || TargetEntity != null && Vector2.Distance(TargetEntity.Position2, TargetEntityStartPosition) > PathArgs.FasterPathRecalculationDistance)
        {
            _recalculationTimer = 0;
            SetNextGoal();
        }

        Vector2 direction = (GoalPosition - Entity.Position2).NormalizeReturnSafe();
        if (direction != Vector2.Zero)
        {
            Entity.Direction = direction.ToFloatDirection();
        }

        Entity.System.General[Entity.Eid].Accelerate(direction, AccelerationScaling);
    }

    public override bool IsDone()
    {
        bool done = Timer >= _approachTime
                    || Vector2.Distance(Entity.Position2, GoalPosition) <= PathArgs.GoalPositionStopDistance
                    || TargetEntity != null && PathArgs.TargetEntityStopDistance > 0 && Vector2.Distance(Entity.Position2, TargetEntity.Position2) <= PathArgs.TargetEntityStopDistance;
        if (done)
        {
            Entity.Acceleration = Vector3.Zero;
            Status = TaskStatus.Finished;
        }

        return done;
    }
}
