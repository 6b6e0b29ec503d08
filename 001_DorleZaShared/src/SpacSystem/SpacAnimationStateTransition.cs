/*
 * Links a transition description to the state objects of one state machine and carries the
 * transition out. The constructor finds the From, To and optional Blend states by name in the
 * machine's States and throws ArgumentException for any name it cannot find, so States must be
 * complete first. Invoke either moves from a blend state to the target, or enters the blend state
 * (or the target when there is none); in any other case it throws.
 */
using System;
using DorleZa.Shared.Serialization.Attributes;

namespace DorleZa.Shared.SpacSystem;

public class SpacAnimationStateTransition
{
	[Unmanaged]
	private readonly AbstractSpacAnimationStateMachine _stateMachine;

	[Unmanaged]
	private readonly Func<bool> _canTransitionFunc;

	[Unmanaged]
	public readonly bool EvaluateOnStateChangeOnly;

	[Unmanaged]
	public readonly ISpacAnimationState FromState;

	[Unmanaged]
	public readonly ISpacAnimationState ToState;

	[Unmanaged]
	public readonly ISpacAnimationState BlendState;

	public bool CanTransition => _canTransitionFunc();

	// ReSharper disable once ConvertToPrimaryConstructor
	public SpacAnimationStateTransition(AbstractSpacAnimationStateMachine stateMachine,
		Transition transition)
	{
		var fromStateName = transition.From;
		var toStateName = transition.To;
		var canTransitionFunc = transition.CanTransitionFunc;
		var blendState = transition.Blend;

		EvaluateOnStateChangeOnly = transition.EvaluateOnStateChangeOnly;
		
		_stateMachine = stateMachine;
		_canTransitionFunc = canTransitionFunc;

		// There is no break, so when names are duplicated the last matching state wins.
		foreach(var animationState in stateMachine.States)
		{
			if(animationState.StateName == fromStateName)
				FromState = animationState;

			if(animationState.StateName == toStateName)
				ToState = animationState;

			if(animationState.StateName == blendState)
				BlendState = animationState;
		}
		
		if(FromState == null)
			throw new ArgumentException($"The state {fromStateName} could not be found in the state machine's states list");
		
		if(ToState == null)
			throw new ArgumentException($"The state {toStateName} could not be found in the state machine's states list");
		
		if(!String.IsNullOrEmpty(blendState) && BlendState == null)
			throw new ArgumentException($"The state {blendState} could not be found in the state machine's states list");
	}

	public void Invoke()
	{
		// From a blend state, Invoke clears the blending flag and goes straight to the target.
		if(_stateMachine.CurrentState == BlendState)
		{
			_stateMachine.CurrentState.IsBlending = false;
			_stateMachine.SetState(ToState);
		}
		else if(_stateMachine.CurrentState == FromState || FromState.StateName == "*")
		{
			var state = BlendState ?? ToState;
			_stateMachine.SetState(state);
			// The flag is set after SetState, on the new current state, and marks that state as
			// waiting to move on to ToState.
			_stateMachine.CurrentState.IsBlending = BlendState != null;
		}
		else
		{
			throw new Exception($"Illegal state transition! Expected {FromState} but got {_stateMachine.CurrentState}");
		}
	}
}
