/*
 * Builds animation state objects from State descriptions and moves between them through named
 * transitions. The constructor first creates States, with the shared AnyState at index 0, and only
 * then builds the transitions, because each transition looks up its names in States. Update acts
 * on a state that finished during an earlier call. A finished blend state moves on to its target,
 * and any other finished state takes the first transition whose source is that state or AnyState
 * and whose condition holds. Update then advances the current state. OnServerSetState runs the
 * transitions flagged to fire only on a state change, without waiting for the state to finish.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization.Attributes;

namespace DorleZa.Shared.SpacSystem;

public abstract class AbstractSpacAnimationStateMachine
{
	[Unmanaged] public readonly Spac Spac;
	
	[Unmanaged] public ISpacAnimationState CurrentState { get; private set; }
	
	public readonly ISpacAnimationState[] States;

	private int _currentDirection = 0;

	public int CurrentDirection
	{
		get => _currentDirection;
		set
		{
			if(_currentDirection == value) return;
			_currentDirection = value;
			
			CurrentState.CurrentDirection = _currentDirection;
		} 
	}
	
	public float TimeScale = 1f;
	
	private readonly SpacAnimationStateTransition[] _transitions;
	
	protected AbstractSpacAnimationStateMachine(Spac spac,
		IEnumerable<State> states, IEnumerable<Transition> transitions)
	{
		Spac = spac;

		// The machine starts in AnyState until SetState or a transition picks a real state.
		CurrentState = AnyState;
		var s = new List<ISpacAnimationState> { AnyState };
		foreach(var state in states)
		{
			var found = false;
			// A State whose AnimationName matches no animation is dropped without an error, and a
			// transition that names it then throws in SpacAnimationStateTransition. Only the first
			// matching animation is used.
			foreach(var animations in spac.SpritesAnimations)
			{
				if(animations.AnimationName != state.AnimationName)
					continue;

				if(state.Interpolate)
				{
					s.Add(new SpacInterpolatedAnimationState(animations, spac.Directions,
						state.Looping, state.HasExitTime, state.ExitTime, state.TimeScale));
				}
				else
				{
					// State.TimeScale becomes this state's base speed, which is separate from the
					// TimeScale that SetState copies in.
					s.Add(new SpacAnimationState(animations,spac.Directions, state.Looping,
						state.HasExitTime, state.ExitTime, state.TimeScale));
				}
					
				found = true;
				break;
			}
		}

		States = s.ToArray();

		var t = new List<SpacAnimationStateTransition>();
		foreach(var transition in transitions)
		{
			t.Add(new SpacAnimationStateTransition(this, transition));
		}

		_transitions = t.ToArray();
	}

	public virtual void Update(float dt)
	{
		if(CurrentState.IsBlending && CurrentState.IsDone())
		{
			// A finished blend state leaves through the first transition that names it as
			// BlendState and is not state-change-only; no condition is checked.
			foreach(var transition in _transitions)
			{
				if(transition.BlendState != CurrentState)
					continue;
				
				if(transition.EvaluateOnStateChangeOnly)
					continue;
			
				transition.Invoke();
				break;
			}
		}
		else if(CurrentState.IsDone())
		{
			foreach(var transition in _transitions)
			{
				// The loop stops at the first hit, so the order of the transitions sets their
				// priority. A transition into the current state is never taken here.
				if(transition.ToState == CurrentState)
					continue;
				
				if(transition.EvaluateOnStateChangeOnly)
					continue;

				if(transition.FromState != CurrentState && transition.FromState != AnyState)
					continue;
				
				if(!transition.CanTransition)
					continue;
			
				transition.Invoke();
				break;
			}
		}

		// dt is scaled by the machine's TimeScale here, and SetState also copies that value into
		// the state's own TimeScale, which SpacAnimationState.Update multiplies in again.
		CurrentState?.Update(dt * TimeScale);
	}
	
	public virtual void UpdateNoTransitions(float dt)
	{
		// A looping SpacAnimationState without an exit time counts as done from its restart, so
		// this method never advances it.
		if(CurrentState.IsDone()) return;
		
		CurrentState?.Update(dt * TimeScale);
	}
	
	public void OnServerSetState()
	{
		if(CurrentState.IsBlending)
		{
			// A blend state waiting on a state-change-only transition is moved to its target
			// first, so the second loop starts from that target.
			foreach(var transition in _transitions)
			{
				if(transition.BlendState != CurrentState)
					continue;

				if(!transition.EvaluateOnStateChangeOnly)
					continue;
			
				transition.Invoke();
				break;
			}
		}
		
		// Unlike Update, this loop does not need a finished state and does not skip a transition
		// into the current state; taking such a transition restarts that state through SetState.
		foreach(var transition in _transitions)
		{
			if(!transition.EvaluateOnStateChangeOnly)
				continue;

			if(transition.FromState != CurrentState && transition.FromState != AnyState)
				continue;
				
			if(!transition.CanTransition)
				continue;
			
			transition.Invoke();
			break;
		}
	}

	/// <summary>
	/// An unknown name leaves the current state unchanged. Without resetTimer the state goes on
	/// from where its animation stood; without set_directional_facing it keeps its own direction.
	/// </summary>
	public void SetState(string stateName, bool startAtRandomPoint = false, bool resetTimer = true, bool set_directional_facing = true)
	{
		var found = false;
		foreach(var animationState in States)
		{
			if(animationState.StateName != stateName)
				continue;
			
			SetState(animationState, startAtRandomPoint, resetTimer, set_directional_facing);
			found = true;
			break;
		}
	}
	
	public virtual void SetState(ISpacAnimationState state, bool startAtRandomPoint = false, bool resetTimer = true, bool set_directional_facing = true)
	{
		// The direction is copied before Restart. For a SpacAnimationState a direction change
		// replays the old progress, which Restart then discards when resetTimer is set.
		CurrentState = state;
		if (set_directional_facing)
			CurrentState.CurrentDirection = CurrentDirection;
		CurrentState.TimeScale = TimeScale;
		if (resetTimer)
			CurrentState.Restart();

		// The random jump goes through Update, so it is scaled by the state's TimeScale and base
		// speed and can finish a non-looping state.
		if(startAtRandomPoint)
		{
			CurrentState.Update(RandomHelper.NextFloat(Random.Shared, 0f,
				CurrentState.GetBaseDuration()));
		}
	}
	
	public virtual SpacFrame GetCurrentSpacFrame()
	{
		return CurrentState.GetCurrentFrame();
	}
	
	[Unmanaged] 
	private static readonly SpacAnyState AnyState = new(new SpacFrame());
}

public class State
{
	public readonly string AnimationName;

	public readonly bool Looping;

	public readonly bool HasExitTime;
	/// <summary>
	/// Below 1 the exit time is a fraction of a cycle; from 1 up it is a count of whole cycles, as
	/// SpacAnimationState.Update reads it.
	/// </summary>
	public readonly float ExitTime;

	public readonly float TimeScale;
	
	public readonly bool Interpolate;

	/// <summary>
	/// Without an exit time ExitTime defaults to 1, a full cycle. loop and hold are the client's
	/// names of looping (a held state keeps playing until a transition leaves it), speed its name
	/// of timeScale; given, they win.
	/// </summary>
	public State(string animationName, bool looping = false,
		float? exitTime = null, float timeScale = 1f,
		bool interpolate = false, bool? loop = null, bool? hold = null, float? speed = null)
	{
		AnimationName = animationName;
		// loop beats hold, which beats looping: loop false with hold true gives false.
		Looping = loop ?? hold ?? looping;
		timeScale = speed ?? timeScale;

		if(exitTime.HasValue)
		{
			HasExitTime = true;
			ExitTime = exitTime.Value;
		}
		else
		{
			HasExitTime = false;
			ExitTime = 1f;
		}
		
		TimeScale = timeScale;
		Interpolate = interpolate;
	}
}
