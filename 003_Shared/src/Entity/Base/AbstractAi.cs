/*
 * Base for an AI that runs one action at a time on an entity controller. Update works as a small
 * state machine. With no current action it asks GetNextAction; otherwise it starts, updates or
 * drops the action according to its Status. A finished action is cleared on one call and its
 * successor is fetched on the next. Damage is forwarded to the current action.
 */
using Shared.Combat;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using System;

namespace Shared.Entity.Base;

public abstract class AbstractAi
{
    public Parameters Parameters = new Parameters();

    [Unmanaged] public EntityControllerBase Controller;

    public EntityWrapper Entity => Controller.Entity;
    public AbstractAction CurrentAction;

    public void AttachEntityController(EntityControllerBase entityController)
    {
        Controller = entityController;
    }
    
    public void AttachEntityController(EntityControllerBase entityController, Parameters parameters)
    {
        Controller = entityController;
        // A null parameters argument keeps the existing Parameters instance.
        if (parameters != null)
        {
            Parameters = parameters;
        }
    }
    
    /// <summary>
    /// Cancels the actions AND all the tasks the actions spawned
    /// </summary>
    public bool CancelCurrentTask()
    {
        // Only the action's tasks are cancelled. Unlike AbstractAction.CancelAction, this leaves
        // the action's Status alone and does not invoke its end callback; dropping the reference
        // lets the next Update fetch a new action.
        if (CurrentAction == null) return false;
        CurrentAction.CancelTasks();
        CurrentAction = null;
        return true;
    }

    public abstract AbstractAction GetNextAction();

    public virtual void Update(GameTime gameTime)
    {
        if (CurrentAction == null)
        {
            // if not currently doing any action, get the next action
            CurrentAction = GetNextAction();
            // The entity is attached before the first Start so the action can use it; a null
            // result means there is no action this tick.
            if (CurrentAction != null)
            {
                CurrentAction.Entity = Entity;
            }

            if (CurrentAction == null)
            {
                return;
            }
        }

        switch (CurrentAction.Status)
        {
            case ActionStatus.ToBeStarted:
                // Start has to move Status away from ToBeStarted, or Start is called again on the
                // next Update.
                CurrentAction.Start();
                break;
            case ActionStatus.Running:
                // The action's step uses the entity's float delta time, Fdt, rather than gameTime.
                CurrentAction.Update(Controller.Entity.Fdt);
                break;
            case ActionStatus.Finished:
            case ActionStatus.Failed:
            case ActionStatus.CancelledByAction:
                // Clearing here means the next action is fetched on the following Update, not this
                // one.
                CurrentAction = null;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }        
    }

    public virtual void CreateImGui()
    {
    }
    public virtual void OnDamaged(DamageResult damageResult)
    {
        CurrentAction?.OnDamaged(damageResult);
    }

    public virtual void Initialize()
    {
    }
}
