/*
 * Guarded state change between two named states. It throws when the machine is not in the expected
 * old state, then asks the machine to enter the new one, which that state's CheckCanEnter may
 * refuse without error.
 */
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.PlayerState;

public readonly struct PlayerTransition(PlayerStateMachine stateMachine, string oldState, string newState) {
    private readonly string              _newState     = newState;
    private readonly string              _oldState     = oldState;
    [Unmanaged]
    private readonly PlayerStateMachine _stateMachine = stateMachine;

    public void InvokeAndUpdate(GameTime gameTime) {
        bool valid = _stateMachine.CurrentStateName == _oldState;
        if (!valid) {
            throw new Exception($"Illegal player state transition! Expected stateMachine.CurrentStateName == {_oldState} but got {_stateMachine.CurrentStateName}");
        }

        // Runs the new state's Update in the same frame, but only when the switch succeeded.
        if (_stateMachine.TrySetState(_newState)) {
            _stateMachine.CurrentState.Update(gameTime);
        }
    }
    
    public void Invoke() {
        bool valid = _stateMachine.CurrentStateName == _oldState;
        if (!valid) {
            throw new Exception($"Illegal player state transition! Expected stateMachine.CurrentStateName == {_oldState} but got {_stateMachine.CurrentStateName}");
        }
        _stateMachine.TrySetState(_newState);
    }
}
