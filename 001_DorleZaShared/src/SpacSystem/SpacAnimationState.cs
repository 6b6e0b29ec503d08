/*
 * Two ISpacAnimationState implementations: an empty one that is always done and shows no sprites,
 * and one that steps through the frames of the current direction of a SpacDirectionsAnimation. The
 * second keeps TimeCounter for the time spent on the current frame and TotalTimeCounter for the
 * time since Restart. Its Update moves forward while TimeCounter covers a frame's tick length, and
 * sets the done flag that the state machine reads. Tick lengths are multiplied by 0.0166666666 to
 * compare them with dt, and GetAnimationProgress multiplies by 60 to convert back.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;

namespace DorleZa.Shared.SpacSystem;

public class EmptySpacAnimationState : ISpacAnimationState
{
	public string StateName { get; }
	
	public int CurrentDirection { get; set; }

	public EmptySpacAnimationState()
	{
	}

	public void Update(float dt)
	{
	}

	public bool IsDone()
	{
		return true;
	}

	public void Restart()
	{
	}
	
	public SpacFrame GetCurrentFrame()
	{
		return new SpacFrame { Sprites = Array.Empty<SpacSprite>(), TickLength = 1f}; 
	}

	public int GetCurrentFrameIndex()
	{
		return 0;
	}
	
	public float GetBaseDuration()
	{
		return 0f;
	}

	public float GetAnimationProgress()
	{
		return 0f;
	}

	public void SetIndex(int index)
	{
	}

	public float TimeScale { get; set; } = 1f;
	public bool IsBlending { get; set; } = false;
}

public class SpacAnimationState : ISpacAnimationState
{
	public readonly SpacDirectionsAnimation Animation;

	public string StateName => Animation.AnimationName;

	public SpacFrame CurrentFrame;

	public bool IsLooping => _isLooping;

	public int GetCurrentFrameIndex() => CurrentIndex;

	public SpacFrame[] Frames => Animation.SpritesAnimations[CurrentDirection].Frames;

	public int CurrentDirection
	{
		get => _currentDirection;
		set
		{
			// A direction change keeps the fraction of the cycle already played: it restarts and
			// then replays that fraction of the unscaled duration. Example: with four frames of
			// tick 6 and progress 0.5, Update(0.2) lands on index 2.
			var newValue = value.Mod(Animation.SpritesAnimations.Length);
			if(newValue == _currentDirection) return;
			var progress = GetAnimationProgress();
			_currentDirection = newValue;
			
			Restart();
			var timeScale = TimeScale;
			var baseSpeed = _baseSpeed;
			// Both speeds are set to 1 so the replayed time stays in raw tick units, and they are
			// restored right after. Restart also clears the done and exit-time flags.
			TimeScale = 1f;
			_baseSpeed = 1f;
			Update(GetBaseDuration() * progress);
			TimeScale = timeScale;
			_baseSpeed = baseSpeed;
			
			CurrentFrame = Frames[CurrentIndex];
		} 
	}

	public float TimeScale { get; set; } = 1f;
	
	private float _baseSpeed;
	
	private bool _exitTimeHasBeenEvaluated = false;
	private readonly bool _hasExitTime;
	private readonly float _exitTime;

	private bool _isDone = false;
	private readonly bool _isLooping = false;

	public bool IsBlending { get; set; } = false;

	public float TimeCounter;
	
	internal int CurrentIndex;
	private int _currentDirection;

	public float TotalTimeCounter;
	
	public SpacAnimationState(SpacDirectionsAnimation animation, int availableDirections, bool looping,
		bool hasExitTime = false, float exitTime = 1f, float baseAnimationSpeed = 1f)
	{
		Animation = animation;

		// Only direction 0 is checked here, because the direction is still 0 during construction.
		if(hasExitTime && Frames.Length == 1)
		{
			WarningHelper.Warning($"{nameof(SpacAnimationState)} - ExitTime was set for animation " +
								$"{animation.AnimationName} but it only consists of 1 frame. Exit time " +
								$"will hence never be evaluated. Disabling exit time.");

			hasExitTime = false;
		}
		
		_hasExitTime = hasExitTime;
		_exitTime = exitTime;
		
		// A looping state without an exit time counts as done at all times, which lets the machine
		// leave it on any frame; every other state starts as not done.
		_isDone = looping && !hasExitTime;
		_isLooping = looping;

		_baseSpeed = baseAnimationSpeed; 

		Restart();
	}

	public void Restart()
	{
		_isDone = _isLooping && !_hasExitTime;
		_exitTimeHasBeenEvaluated = false;
		
		TimeCounter = 0f;
		TotalTimeCounter = 0f;
		
		SetCurrentIndex(0);
	}

	public SpacFrame GetCurrentFrame()
	{
		return CurrentFrame;
	}

	public SpacFrame GetNextFrame()
	{
		var frames = Frames;
		var nextIndex = CurrentIndex + 1;
		if(nextIndex < frames.Length)
			return frames[nextIndex];
		
		// Past the last frame, a looping state wraps to frame 0 and a non-looping one repeats its
		// current frame.
		if(_isLooping)
			return frames[nextIndex % frames.Length];

		return CurrentFrame;
	}

	public void SetCurrentIndex(int i)
	{
		CurrentIndex = i;
		
		// Out-of-range input, negative values included, clamps to the last frame: 5 or -1 on four
		// frames gives index 3.
		if(CurrentIndex >= Frames.Length || CurrentIndex < 0)
		{
			CurrentIndex = Frames.Length - 1;
			WarningHelper.Warning($"Tried to set current index of spac animation " +
								  $"'{StateName}' with direction {CurrentDirection} to invalid " +
								  $"value {i}");
		}

		CurrentFrame = Frames[CurrentIndex];
	}
	
	public void Update(float dt)
	{
		var frames = Frames;
		var framesCount = frames.Length;
		if(framesCount == 0) return;

		var tickLength = frames[CurrentIndex].TickLength * 0.0166666666f;
		var step = dt * TimeScale * _baseSpeed;
		TimeCounter += step;
		TotalTimeCounter += step;
		
		if(TimeCounter < tickLength) return;
		// Moves through at least one frame

		if(!_isLooping && CurrentIndex == framesCount - 1)
		{
			// A non-looping state on its last frame only becomes done, and TimeCounter is not
			// reduced.
			_isDone = true;
		}
		else
		{
			while(TimeCounter >= tickLength)
			{
				if(!_isLooping && CurrentIndex == framesCount - 1)
				{
					_isDone = true;
					break;
				}

				// Leftover time carries over, so one large dt can move through several frames.
				TimeCounter -= tickLength;

				var nextIndex = CurrentIndex + 1;
				nextIndex %= framesCount;

				SetCurrentIndex(nextIndex);

				// Interrupting animations
				if(_hasExitTime && _isLooping)
				{
					// With an exit time the done flag lasts only until the next frame advance, so
					// the machine has to act in the Update call that follows.
					_isDone = false;

					var wholeAnimationTickLength = tickLength * framesCount;
					// An exit time below 1 is checked against the position within the current
					// cycle; otherwise it is checked against the total time since Restart. The
					// cycle length is the tick length of the frame just left times the frame
					// count. Example: four frames of 0.1 with exit time 2 finish once
					// TotalTimeCounter reaches 0.8.
					var exitTimeIsPercentage = _exitTime < 1f;
					if(!_exitTimeHasBeenEvaluated)
					{
						var complete = exitTimeIsPercentage
							? TotalTimeCounter % wholeAnimationTickLength >= wholeAnimationTickLength * _exitTime
							: TotalTimeCounter >= wholeAnimationTickLength * _exitTime;
						if(complete)
						{
							_exitTimeHasBeenEvaluated = true;
							_isDone = true;
							// Returns at once and leaves any extra time in TimeCounter for later
							// calls.
							return;
						}
					}

					if(exitTimeIsPercentage && _exitTimeHasBeenEvaluated)
					{
						// A fractional exit time can fire again after the animation wraps to frame
						// 0, while a whole-cycle exit time fires once per Restart.
						if(CurrentIndex == 0)
						{
							_exitTimeHasBeenEvaluated = false;
						}
					}
				}
				// Non-interrupting
				else if(!_isLooping)
				{
					// The state is done when the last frame is reached and the remaining time
					// already covers it. Example: with three frames of 0.1, Update(0.35) ends on
					// index 2 with 0.15 left, so the state is done.
					_isDone = CurrentIndex == framesCount - 1 && TimeCounter >= tickLength;
				}

				// Each frame may have its own tick length, so it is read again after every step.
				tickLength = frames[CurrentIndex].TickLength * 0.0166666666f;
			}
		}
	}
	
	public float GetAnimationProgress()
	{
		var currentTick = 0f;
		var wholeTick = 0f;
		var frames = Frames;
		for(var i = 0; i < frames.Length; i++)
		{
			var frame = frames[i];
			if(i < CurrentIndex)
			{
				currentTick += frame.TickLength;
			}
			else if(i == CurrentIndex)
			{
				// The current frame counts only the ticks spent on it, capped at its length.
				// Example: with ticks 6, 6, 6, 6, index 2 and TimeCounter 0.05, progress is (12 +
				// 3) / 24 = 0.625.
				currentTick += MathF.Min(TimeCounter * 60f, frame.TickLength);
			}

			wholeTick += frame.TickLength;
		}

		return currentTick / wholeTick;
	}

	public void SetIndex(int index)
	{
		SetCurrentIndex(index);
	}
	
	public float GetBaseDuration()
	{
		var length = 0f;
		foreach(var frame in Frames)
		{
			length += frame.TickLength;
		}

		// This is the sum of the tick lengths in dt units, scaled by the base speed.
		return length * _baseSpeed * 0.0166666666f;
	}

	public bool IsDone()
	{
		return _isDone;
	}
}
