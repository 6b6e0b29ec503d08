/*
 * A placeholder animation state named "*" that is always done and always shows the frame passed to
 * its constructor. Its duration, progress and frame index are always zero. Update, Restart and
 * SetIndex do nothing, and TimeScale, IsBlending and CurrentDirection are stored but never used by
 * its own methods.
 */
using DorleZa.Shared.Models.SpritesAnimationCollections;

namespace DorleZa.Shared.SpacSystem;

public class SpacAnyState: ISpacAnimationState
{
    public const string SpacAnyStateName = "*";
    public float TimeScale { get; set; } = 1;
    public bool IsBlending { get; set; } = false;
    private readonly SpacFrame _defaultFrame;
    public SpacAnyState(SpacFrame defaultFrame)
    {
        _defaultFrame = defaultFrame;
    }

    public string StateName => SpacAnyStateName;

    public int CurrentDirection { get; set; }
    public void Update(float dt)
    {
    }

    /// <summary>
    /// Always true, so a check for exit is satisfied at once.
    /// </summary>
    public bool IsDone()
    {
        return true;
    }

    public void Restart()
    {
    }

    public SpacFrame GetCurrentFrame()
    {
        return _defaultFrame;
    }

    public int GetCurrentFrameIndex()
    {
        return 0;
    }

    public float GetBaseDuration()
    {
        return 0.0f;
    }

    public float GetAnimationProgress()
    {
        return 0.0f;
    }

    public void SetIndex(int index)
    {
    }
}
