/*
 * Base for AI actions. Each action drives a chain of controller tasks and reports one ending
 * status through an optional callback. The constructor checks that every task name listed by
 * GetRequiredTasks is registered in the controller's TaskGenerators, so a missing task fails when
 * the action is built rather than when it is queued. QueueTask builds a task from its generator
 * with the action's Args and records it in OwnedTasks. CancelTasks and DefaultOnTaskDoneHandler
 * then work over that list.
 */
using System;
using System.Collections.Generic;
using Shared.Combat;
using DorleZa.Shared.Helpers;

namespace Shared.Entity.Base;

public abstract class AbstractAction
{
    public readonly EntityControllerBase Controller;
    public readonly ControllerActionArgs Args;
    public ActionStatus Status = ActionStatus.ToBeStarted;
    private readonly Action<ActionStatus> _onActionEnd;
    public readonly string Name;
    public EntityWrapper Entity;
    
    /// <summary>
    /// Holds the tasks that this action uses, any tasks started must be added here
    /// </summary>
    protected readonly List<AbstractControllerTask> OwnedTasks = [];

    protected AbstractAction(
        EntityControllerBase controller,
        ControllerActionArgs args,
        Action<ActionStatus> onActionEnd = null)
    {
        Controller = controller;
        Args = args;
        _onActionEnd = onActionEnd;
        // Name is the runtime subclass name, so an action class Wander gets "Wander".
        Name = GetType().Name;

        // GetRequiredTasks is a virtual call made from the base constructor, before the subclass
        // constructor body runs. Its result must not depend on fields that the subclass
        // constructor sets.
        foreach (var taskName in GetRequiredTasks())
        {
            if (!controller.TaskGenerators.ContainsKey(taskName))
            {
                throw new ArgumentException("The task " + taskName +
                                            " was not found registered on the controller. Make sure it is implemented and registered as available in the controller.");
            }
        }
    }

    protected abstract string[] GetRequiredTasks();

    public abstract void Update(float dt);

    public abstract void Start();
    
    public abstract void OnDamaged(DamageResult damageResult);

    /// <summary>
    /// Owned tasks are cancelled first; then the action is marked and the callback is told
    /// CancelledByAction.
    /// </summary>
    public void CancelAction()
    {
        CancelTasks();
        Status = ActionStatus.CancelledByAction;
        _onActionEnd?.Invoke(Status);
    }

    /// <summary>
    /// Cancels all the tasks that this action spawned
    /// </summary>
    public void CancelTasks()
    {
        // This only flags the tasks. EntityControllerBase.Update then finishes a current task that
        // carries this status, or discards a queued one.
        foreach (var task in OwnedTasks)
        {
            task.Status = TaskStatus.CancelledByAction;
        }
    }

    protected void QueueTask(string taskName, Action<TaskStatus> onTaskDone)
    {
        // The generator gets the action's Args and the done callback. The new task goes to the end
        // of OwnedTasks, which is the entry DefaultOnTaskDoneHandler treats as the last task.
        OwnedTasks.Add
        (
            Controller.TaskGenerators[taskName](Args, onTaskDone)
        );
    }

    /// <summary>
    /// Auto assumes OwnedTasks[^1] holds the FinishOnDone state, if not, the action should override DefaultOnTaskDoneHandler
    /// </summary>
    public void DefaultOnTaskDoneHandler(TaskStatus status)
    {
        switch (status)
        {
            case TaskStatus.ToBeStarted:
                WarningHelper.Warning("Task finished without setting status");
                break;
            case TaskStatus.Running:
                break;

            case TaskStatus.Finished:
            case TaskStatus.Failed:
            case TaskStatus.CancelledByAction:

                // The action finishes only when the reporting task finished and the last owned
                // task has also finished. For example, with two owned tasks, the first finishing
                // leaves the last one unfinished, so nothing changes yet.
                if (status == TaskStatus.Finished && OwnedTasks[^1].Status == TaskStatus.Finished)
                {
                    Status = ActionStatus.Finished;
                    _onActionEnd?.Invoke(Status);
                    return;
                }
                
                // A failure cancels the remaining owned tasks before reporting, so the rest of the
                // chain does not run.
                if (status == TaskStatus.Failed)
                {
                    Status = ActionStatus.Failed;
                    CancelTasks();
                    _onActionEnd?.Invoke(Status);
                    return;
                }
                // A CancelledByAction report, or a Finished report while the last task is still
                // pending, leaves Status unchanged.
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(status), status, null);
        }
    }
}
