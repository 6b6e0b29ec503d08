/*
 * Controller that runs queued tasks one at a time. TaskGenerators maps task names to factories
 * that actions use to build tasks. Tasks holds the waiting tasks and CurrentTask holds the running
 * one. Update advances the current task and, when it ends, starts the next queued task in the same
 * call, so several short tasks can end within one frame. Damage and collisions are routed to the
 * running task, and damage also goes to the entity's AI.
 */
using DorleZa.Shared.Annotations;
using Shared.Combat;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Aura;
using System;
using System.Collections.Generic;

namespace Shared.Entity.Base;

public abstract class EntityControllerBase : AbstractController
{
    public Dictionary<string, Func<ControllerActionArgs, Action<TaskStatus>, AbstractControllerTask>> TaskGenerators;

    public AbstractControllerTask CurrentTask;

    public Queue<AbstractControllerTask> Tasks;

    public override void WorldInitialize()
    {
        base.WorldInitialize();

        // Empties the queue and drops the current task without calling OnTaskDone, so no task
        // callbacks fire. The AI is initialised afterwards.
        Tasks?.Clear();
        CurrentTask = null;

        Entity.Ai?.Initialize();
    }

    public override void Update(GameTime gameTime)
    {
        // Each pass either ends the current task or takes one task from the queue. The loop stops
        // once a task is left running or the queue is empty.
        while (true)
        {
            if (CurrentTask != null)
            {
                // A task that has just been started is updated in this same call, on the next pass
                // of the loop.
                CurrentTask.Update(gameTime);
                // A task ends when it is cancelled, has failed or reports IsDone. A task already
                // done after its first update therefore finishes in the call that started it.
                if (CurrentTask.Status == TaskStatus.CancelledByAction
                    || CurrentTask.Status == TaskStatus.Failed
                    || CurrentTask.IsDone())
                {
                    CurrentTask.OnTaskDone();
                    CurrentTask = null;
                }
                else
                {
                    break;
                }
            }

            // A null or empty queue leaves nothing to start, so the loop stops here.
            if (Tasks == null || Tasks.Count <= 0)
            {
                break;
            }

            var nextTask = Tasks.Peek();

            //task associated with action should always have a set timer or atleast check for failing to get the target
            if (!nextTask.CanStart()) 
            {
                // A task that cannot start becomes current with Failed status. On the next pass
                // its Update still runs once, even though it was never started, and then
                // OnTaskDone reports Failed.
                var newTask = Tasks.Dequeue();
                newTask.Status = TaskStatus.Failed;
                CurrentTask = newTask;
                continue;
            }

            // Tasks that already ended while waiting are dropped without Start or OnTaskDone.
            // CanStart is tested first, so a cancelled task that also cannot start is relabelled
            // Failed and reported instead of dropped.
            if (nextTask.Status
                is TaskStatus.Failed
                or TaskStatus.CancelledByAction
                || nextTask.Status == TaskStatus.Finished)
            {
                Tasks.Dequeue();
            }
            else
            {
                CurrentTask = Tasks.Dequeue();
                CurrentTask.Start();
            }
        }
    }

    public AbstractControllerTask QueueTask(AbstractControllerTask task)
    {
        // Tasks must already exist here; the Update loop tolerates a null queue, but this does
        // not.
        Tasks.Enqueue(task);
        return task;
    }


    public override void OnDamaged(DamageResult damageResult)
    {
        CurrentTask?.OnDamaged(damageResult);
        Entity.Ai?.OnDamaged(damageResult);
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity,
        Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity,
        out Vector3 overrideVelocity)
    {
        overrideVelocity = default;

        // With no running task, the collision proceeds (returns true) and overrideVelocity stays
        // at default.
        if (CurrentTask == null) return true;
        if (CurrentTask.Status != TaskStatus.Running) return true;

        return CurrentTask.OnEntityCollision(otherEntity,
            thisOldVelocity, thisNewVelocity,
            otherOldVelocity, otherNewVelocity,
            out overrideVelocity);
    }
}
