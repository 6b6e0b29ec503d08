/*
 * Holds player states keyed by their runtime class name and switches between them. Each switch
 * calls the old state's OnLeave before the new state's OnEnter and records the previous name. The
 * machine starts on the shared NullPlayerState, which is not in the dictionary.
 */
using DorleZa.Shared.Serialization.Attributes;

namespace Calratec.Entities.PlayerState;

public class PlayerStateMachine {
    [Unmanaged] private readonly Dictionary<string, PlayerState> _states   = new Dictionary<string, PlayerState>();
    [Unmanaged] public           PlayerState                     CurrentState { get; private set; } = NullPlayerState.Instance;
    public                             string                    CurrentStateName  { get; private set; } = "NullPlayerState";

    public                     string        PreviousStateName { get; private set; } = "NullPlayerState";

    public void AddState(PlayerState state) {
        // The key is the class name, so adding two states of one class throws on Add.
        _states.Add(state.GetType().Name, state);
    }

    public bool TrySetState(string name) {
        // The target's CheckCanEnter runs while the old state is still current, and an unknown
        // name throws from the dictionary indexer. Setting the current state again leaves and
        // re-enters it.
        if (_states[name].CheckCanEnter()) {
            PreviousStateName = CurrentStateName;
            CurrentState.OnLeave();
            CurrentState      = _states[name];
            CurrentStateName  = name;
            CurrentState.OnEnter();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Skips CheckCanEnter and returns the new state typed as T.
    /// </summary>
    public T GetAndSetState<T>() where T : PlayerState {
        string nextStateName = typeof(T).Name;
        PlayerState next = _states[nextStateName];
        PreviousStateName = CurrentStateName;
        CurrentState.OnLeave();
        CurrentState     = next;
        CurrentStateName = nextStateName;
        CurrentState.OnEnter();
        return (T)next;
    }

    public void SetState<T>() where T : PlayerState {
        string nextStateName = typeof(T).Name;
        PlayerState next = _states[nextStateName];
        PreviousStateName = CurrentStateName;
        CurrentState.OnLeave();
        CurrentState     = next;
        CurrentStateName = nextStateName;
        CurrentState.OnEnter();
    }
}
