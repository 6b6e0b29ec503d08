/*
 * Moves the entity by path-finding toward the action's target, either straight at it or to a point
 * orbiting it on a flank. The constructor sets stop and recalculation distances by controller
 * state, and SetNextGoal records the target and picks the goal and acceleration scaling.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Entities.CommonTasks;
using ObteRa.Server;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.AlphaWolf
{
    public class AlphaWolf_ApproachTask : PathFindTask
    {
        public AlphaWolf_ApproachTask(EntityControllerBase controller, ControllerActionArgs args,
            Action<TaskStatus> onTaskDoneSendStatus) :
            base(controller, args, onTaskDoneSendStatus, new PathFindTaskArgs
            {
                ApproachTime = (8, 12),
                GoalPositionStopDistance = 24,
                FasterPathRecalculationDistance = controller.State == 4 ? 48 : 64,
                TargetEntityStopDistance = controller.State == 4 ? 32 : 0
            })
        {
        }

        public override bool CanStart()
        {
            // SetNextGoal reads Args.Target without a null check, so it depends on this check.
            return Args.Target != null;
        }

        public override void SetNextGoal()
        {
            var target = Args.Target!;
            var goalPosition = target.Position2;

            TargetEntityStartPosition = goalPosition;
            TargetEntity = target;

            if (Args.FlankDirection >= 0)
            {
                var x = goalPosition.X;
                var y = goalPosition.Y;

                // Flank radius runs from 4*16=64 to 6*16=96 units.
                var targetX = RandomHelper.NextFloat(ServerGlobals.Random, 4, 6) * 16f;

                // Adding 0.7 radians per second of game time makes the flank point circle the
                // target.
                var targetRadians = Args.FlankDirection.DirectionToAngle() +
                                    (float)BaseServer.Instance.GameTime.TotalGameTime.TotalSeconds * 0.7f;

                x += MathF.Cos(targetRadians) * targetX;
                y += MathF.Sin(targetRadians) * targetX;

                goalPosition = new(x, y);

                // Scaling doubles when the target moves faster than 25 or the goal is over 128
                // away.
                if (target.Velocity.Length() > 25 || Vector2.Distance(goalPosition, Entity.Position2) > 128)
                {
                    AccelerationScaling = 3000 / Entity.AccelerationScale;
                }
                else
                {
                    AccelerationScaling = 1500 / Entity.AccelerationScale;
                }
            }
            else
            {
                AccelerationScaling = 3000 / Entity.AccelerationScale;
            }

            GoalPosition = goalPosition;
        }
    }
}
