using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.CommonTasks;
using ObteRa.Entities.ControllerSets.Wolf;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.TestEntity;

/// <summary>
/// The test creature's tasks: it wanders and chases as any entity does, and bites as a wolf does.
/// </summary>
public class TestEntity_WanderTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : WanderingTask(controller, args, onTaskDoneSendStatus);

public class TestEntity_ChaseTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : PathFindTask(controller, args, onTaskDoneSendStatus, new PathFindTaskArgs { TargetEntityStopDistance = 24 })
{
    public override bool CanStart() => Args.Target != null;
}

public class TestEntity_AttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : Wolf_AttackTask(controller, args, onTaskDoneSendStatus);

/// <summary>
/// The test creature stands still for one to three seconds.
/// </summary>
public class TestEntity_IdleTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
{
    private readonly float _duration = ServerGlobals.Random.NextFloat(1, 3);

    public override bool CanStart() => true;

    public override void Start()
    {
        base.Start();
        Entity.Acceleration = Vector3.Zero;
    }

    public override void Update(GameTime gameTime)
    {
        Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
    }

    public override bool IsDone()
    {
        if (Timer < _duration)
        {
            return false;
        }

        Status = TaskStatus.Finished;
        return true;
    }
}

/// <summary>
/// The test creature's states that its animations follow, numbered as the wolf's.
/// </summary>
public enum State1
{
    Normal = ServerOldWolfController.States.Normal,
    Howling = ServerOldWolfController.States.Howling,
}
