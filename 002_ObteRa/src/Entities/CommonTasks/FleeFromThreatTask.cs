using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.CommonTasks;

/// <summary>
/// Runs straight away from the threat (the args' target), facing the way it runs, until it is
/// SafeDistance away from it or MaxFleeTime has passed; fails when the threat is gone.
/// </summary>
public class FleeFromThreatTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
{
    public const float SafeDistance = 160f;
    public const float MaxFleeTime = 4f;

    public override bool CanStart() => Args.Target != null;

    public override void Update(GameTime gameTime)
    {
        Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
        EntityWrapper threat = Args.Target;
        if (threat.Removed)
        {
            Entity.Acceleration = Vector3.Zero;
            Fail();
            return;
        }

        Vector2 direction = (Entity.Position2 - threat.Position2).NormalizeReturnSafe();
        if (direction != Vector2.Zero)
        {
            Entity.Direction = direction.ToFloatDirection();
        }

        Entity.System.General[Entity.Eid].Accelerate(direction, 1f);
    }

    public override bool IsDone()
    {
        if (Timer < MaxFleeTime && Vector2.Distance(Entity.Position2, Args.Target.Position2) < SafeDistance)
        {
            return false;
        }

        Entity.Acceleration = Vector3.Zero;
        Status = TaskStatus.Finished;
        return true;
    }
}
