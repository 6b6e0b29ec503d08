/*
 * A transition that fires only from one named state. Invoke switches to the new state when the
 * machine's current name matches the old one, and throws with both names otherwise.
 * InvokeAndUpdate also runs the new state's Update in the same frame, so the entity does not spend
 * a frame idle after switching.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Entities.Controllers.Legacy.ControllerState;

public class ControllerStateTransition
{
    private readonly string _newState;
    private readonly string _oldState;

    private readonly ControllerStateMachine _stateMachine;

    public ControllerStateTransition(ControllerStateMachine stateMachine, string oldState, string newState)
    {
        _newState = newState;
        _oldState = oldState;
        _stateMachine = stateMachine;
    }

    public void InvokeAndUpdate(GameTime gameTime)
    {
        Invoke();
        _stateMachine.CurrentState?.Update(gameTime);
    }

    public void Invoke()
    {
        // A transition whose old and new names are equal calls SetState again, which runs OnLeave
        // and OnEnter on that state.
        if (_stateMachine.CurrentStateName == _oldState)
            _stateMachine.SetState(_newState);
        else
            throw new Exception("Illegal player state transition! Expected stateMachine.CurrentStateName == "
                                + _oldState + " but got " + _stateMachine.CurrentStateName);
    }
}
