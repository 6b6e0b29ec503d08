using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.CommonTasks;

/// <summary>
/// Walks slowly to a random spot within the wander radius of the wander center (home, when the
/// args ask to wander home; else around where the entity stands), then stops.
/// </summary>
public class WanderingTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : PathFindTask(controller, args, onTaskDoneSendStatus, new PathFindTaskArgs { ApproachTime = (4, 8) })
{
    public const float DefaultWanderRadius = 64f;
    public const float WalkingAcceleration = 0.3f;

    public override void SetNextGoal()
    {
        if (Timer > 0)
        {
            return;
        }

        Vector2 center = Args.ShouldWanderHome && Args.WanderCenterPoint != Vector2.Zero ? Args.WanderCenterPoint : Entity.Position2;
        float radius = Args.WanderRadius > 0 ? Args.WanderRadius : DefaultWanderRadius;
        GoalPosition = center + ServerGlobals.Random.NextFloat(0, MathHelper.TwoPi).AngleToVector() * ServerGlobals.Random.NextFloat(0, radius);
        AccelerationScaling = WalkingAcceleration;
    }
}
