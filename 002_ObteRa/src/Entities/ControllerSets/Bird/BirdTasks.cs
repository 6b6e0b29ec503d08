using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.CommonTasks;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.Bird;

/// <summary>
/// The bird hops to a random spot near it, as any entity wanders, and stands idle again after.
/// </summary>
public class Bird_WanderingTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : WanderingTask(controller, args, onTaskDoneSendStatus)
{
    public override void Start()
    {
        base.Start();
        Controller.State = (int)BirdState.Hop;
    }

    public override void OnTaskDone()
    {
        Controller.State = (int)BirdState.Idle;
        base.OnTaskDone();
    }
}

/// <summary>
/// The bird stands still for one to three seconds, half the time pecking at the ground.
/// </summary>
public class Bird_IdleTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
{
    private readonly float _duration = ServerGlobals.Random.NextFloat(1, 3);

    public override bool CanStart() => true;

    public override void Start()
    {
        base.Start();
        Entity.Acceleration = Vector3.Zero;
        Controller.State = (int)(ServerGlobals.Random.NextBool() ? BirdState.Peck : BirdState.Idle);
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

        Controller.State = (int)BirdState.Idle;
        Status = TaskStatus.Finished;
        return true;
    }
}
