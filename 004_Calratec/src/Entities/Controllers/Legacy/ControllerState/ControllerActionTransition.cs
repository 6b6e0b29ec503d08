/*
 * Runs a state transition only when its paired condition returns true. Each call evaluates the
 * condition again, so the condition runs once per Invoke or InvokeAndUpdate.
 */
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy.ControllerState;

public class ControllerActionTransition
{
    private readonly Func<bool> _action;

    private readonly ControllerStateTransition _transition;

    public ControllerActionTransition(Func<bool> method, ControllerStateTransition transition)
    {
        _action = method;
        _transition = transition;
    }

    public void InvokeAndUpdate(GameTime gameTime)
    {
        if (_action.Invoke()) _transition.InvokeAndUpdate(gameTime);
    }

    public void Invoke()
    {
        if (_action.Invoke()) _transition.Invoke();
    }
}
