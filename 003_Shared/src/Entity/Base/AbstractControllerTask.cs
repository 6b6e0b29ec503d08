/*
 * Base for one controller task. Start checks CanStart and sets Status to Running, and the subclass
 * later sets Finished or calls Fail. The controller's loop calls Update, checks Status and IsDone,
 * and then calls OnTaskDone, which passes the final Status to the callback given at construction.
 */
using System;
using Shared.Combat;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Shared.Entity.Base;

public abstract class AbstractControllerTask(
    EntityControllerBase controller,
    ControllerActionArgs args,
    Action<TaskStatus> onTaskDoneSendStatus)
{
    public TaskStatus Status;
    public readonly EntityControllerBase Controller = controller;
    public ControllerActionArgs Args = args;
    protected readonly Action<TaskStatus> OnTaskDoneSendStatus = onTaskDoneSendStatus;
    public float Timer;

    public EntityWrapper Entity => Controller.Entity;

    public virtual void Start()
    {
        if (!CanStart())
        {
            // EntityControllerBase.Update tests CanStart before dequeuing and starting a task.
            // This throw is therefore reached only by callers that skip that test, or when
            // CanStart answers differently on the second call.
            throw new Exception("Can't start");
        }

        Status = TaskStatus.Running;
    }

    protected void Fail()
    {
        // This only sets the status; the controller sees it after Update returns and then calls
        // OnTaskDone.
        Status = TaskStatus.Failed;
    }

    public abstract bool CanStart();
    public abstract void Update(GameTime gameTime);

    public virtual void OnTaskDone()
    {
        // Passes Status as it stands at completion, such as Finished, Failed or CancelledByAction,
        // to the owning action's handler.
        OnTaskDoneSendStatus(Status);
    }

    /// <summary>
    /// This method NEEDS to be implemented in a task that has a timer
    /// </summary>
    public abstract bool IsDone();

    public virtual bool OnEntityCollision(EntityWrapper otherEntity,
        Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity,
        out Vector3 overrideVelocity)
    {
        // By default a task overrides no velocity and returns false.
        overrideVelocity = default;
        return false;
    }


    public virtual void OnDamaged(DamageResult damage)
    {}
}
