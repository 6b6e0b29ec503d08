/*
 * Plays one named animation of a Spac through a single SpacAnimationState. The constructor looks
 * the animation up by name and restarts it, and Update advances it only while the player is
 * playing. Direction, time scale, index and the done flag read and write that state directly.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.SpritesAnimationCollections;

namespace DorleZa.Shared.SpacSystem;

public abstract class AbstractSpacAnimationPlayer
{
	public readonly Spac Spac;
	
	private readonly SpacAnimationState _state;

	public bool IsLooping => _state.IsLooping;
	
	public int CurrentDirection
	{
		get => _state.CurrentDirection;
		set => _state.CurrentDirection = value;
	}
	
	public float TimeScale
	{
		get => _state.TimeScale;
		set => _state.TimeScale = value;
	}

	public int CurrentIndex
	{
		get => _state.CurrentIndex;
		set
		{
			if(value == _state.CurrentIndex) return;
				
			// Any changed value is passed on, and SetCurrentIndex clamps an out-of-range value to
			// the last frame.
			_state.SetCurrentIndex(value);
		}
	}
	
	public string CurrentStateName => _state.StateName;
	
	private bool _isPlaying;
	public bool IsPlaying => _isPlaying;
	
	public bool IsDone => _state.IsDone();
	
	public SpacFrame GetCurrentFrame() => _state.GetCurrentFrame();

	public SpriteSheet GetSpriteSheet(int spriteSheetIndex)
	{
		return Spac.SpriteSheets[spriteSheetIndex];
	}
	
	public AbstractSpacAnimationPlayer(Spac spac, string animationName, bool loopAnimation = false, bool play = true)
	{
		Spac = spac;
		_state = new SpacAnimationState(spac.GetDirectionsAnimation(animationName), spac.Directions, loopAnimation);
		_state.Restart();
		_isPlaying = play;
	}
	
	public virtual void Play()
	{
		// Play always rewinds to frame 0, so calling Pause and then Play does not resume where
		// playback stopped.
		_state.Restart();
		_isPlaying = true;
	}
	
	public virtual void Pause()
	{
		_isPlaying = false;
	}

	public virtual void Update(float dt)
	{
		if(_isPlaying)
		{
			_state.Update(dt);
		}
	}
}
