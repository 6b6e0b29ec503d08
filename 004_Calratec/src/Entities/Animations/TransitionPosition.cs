using DorleZa.Shared.SpacSystem;

namespace Calratec.Entities.Animations;

/// <summary>
/// Where a transition may start: Any is the spac state machine's any-state, so the transition is
/// checked whatever state is playing.
/// </summary>
public static class TransitionPosition
{
    public const string Any = SpacAnyState.SpacAnyStateName;
}
