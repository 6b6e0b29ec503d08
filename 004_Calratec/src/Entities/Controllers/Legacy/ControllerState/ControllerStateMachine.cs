/*
 * A named-state machine for controllers. States are stored by name, and adding a state without a
 * name uses its runtime type name. The ranged states rely on this, because their transitions name
 * targets with nameof. SetState calls OnLeave on the old state and then OnEnter on the new one.
 * CurrentState stays null, and CurrentStateName stays "none", until the first SetState.
 */
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy.ControllerState;

public abstract class ControllerState
{
    protected readonly AbstractController Controller;

    protected ControllerState(AbstractController controller)
    {
        Controller = controller;
    }

    /// <summary>
    /// By-reference access, so states write straight to the controller's entity and to the one
    /// Timer that all of its states share.
    /// </summary>
    protected ref EntityWrapper Entity => ref Controller.Entity;
    protected ref float Timer => ref Controller.Timer;

    public abstract void OnEnter();
    public abstract void OnLeave();
    public abstract void Update(GameTime gameTime);

    public virtual void OnDamaged(DamageResult damageResult)
    {
    }

    public virtual void BeforeRender()
    {
    }
}

public class ControllerStateMachine
{
    private readonly Dictionary<string, ControllerState> _states = new();

    public string CurrentStateName { get; private set; } = "none";

    public ControllerState CurrentState { get; private set; }

    public void AddState(string name, ControllerState state)
    {
        // Adding a name that is already present throws from Dictionary.Add.
        _states.Add(name, state);
    }

    public void AddState(ControllerState state)
    {
        var name = state.GetType().Name;
        _states.Add(name, state);
    }

    public void SetState(string name)
    {
        // OnLeave runs before the lookup, so an unknown name throws after the old state has left
        // while CurrentState still points to it.
        CurrentState?.OnLeave();
        CurrentState = _states[name];
        CurrentStateName = name;
        CurrentState.OnEnter();
    }
}
