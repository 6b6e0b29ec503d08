/*
 * Wraps a SpacAnimationState and passes every member through to it except GetCurrentFrame, which
 * blends the current and next frames by how far the inner state's TimeCounter has advanced.
 * Offsets, angles, scales and depth offsets are interpolated linearly. The sprite image switches
 * to the next frame's image once more than half the frame has passed.
 */
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.SpacSystem;

public class SpacInterpolatedAnimationState : ISpacAnimationState
{
    private readonly SpacAnimationState _spacState;

    public SpacInterpolatedAnimationState(
        SpacDirectionsAnimation animation,
        int availableDirections,
        bool looping,
        bool hasExitTime = false,
        float exitTime = 1f,
        float baseAnimationSpeed = 1f)
    {
        _spacState = new SpacAnimationState(animation, availableDirections, looping, hasExitTime, exitTime, baseAnimationSpeed);
    }

    public float TimeScale { get => _spacState.TimeScale; set => _spacState.TimeScale = value; }

    public string StateName => _spacState.StateName;
    
    public void Update(float dt)
    {
        _spacState.Update(dt);
    }

    public int CurrentDirection { get => _spacState.CurrentDirection; set => _spacState.CurrentDirection = value; }

    public bool IsBlending { get => _spacState.IsBlending; set => _spacState.IsBlending = value; }
    public bool IsDone()
    {
        return _spacState.IsDone();
    }

    public void Restart()
    {
        _spacState.Restart();
    }

    /// <summary>
    /// Reused as the Sprites of every blended frame while the sprite count stays the same, so a
    /// frame returned earlier has its sprites overwritten by the next call.
    /// </summary>
    public SpacSprite[]? LastInterpolatedSprites;

    public SpacFrame GetCurrentFrame()
    {
        var current = _spacState.GetCurrentFrame();
        var next = _spacState.GetNextFrame();
        // Converts TickLength to TimeCounter's units at 60 ticks per unit. For example, TickLength
        // 6 gives a duration of 0.1, and TimeCounter 0.025 gives t = 0.25, so each value moves a
        // quarter of the way toward the next frame.
        var duration = current.TickLength * (1/60f);
        var t = _spacState.TimeCounter / duration;

        // At either end, the frame itself is returned without blending and the cached array is
        // left untouched.
        if (t <= 0)
            return current;
        if (t >= 1)
            return next;

        SpacSprite[] spriteList;
            
        // Sprites are paired by index, and those past the shorter frame's count are dropped from
        // the blend.
        var minSprites = MathHelper.Min(current.Sprites.Length, next.Sprites.Length);
        if (LastInterpolatedSprites != null && LastInterpolatedSprites.Length == minSprites)
        {
            spriteList = LastInterpolatedSprites;
        }
        else
        {
            spriteList = new SpacSprite[minSprites];
            LastInterpolatedSprites = spriteList;
        }
            
        for (int i = 0; i < minSprites; i++)
        {
            var currentSprite = current.Sprites[i];
            var nextSprite = next.Sprites[i];

            var lerpSprite = currentSprite;

            lerpSprite.Offset = Vector2.Lerp(currentSprite.Offset, nextSprite.Offset, t);
            lerpSprite.Angle = MathHelper.Lerp(currentSprite.Angle, nextSprite.Angle, t);
            lerpSprite.Scale = MathHelper.Lerp(currentSprite.Scale, nextSprite.Scale, t);
            lerpSprite.DepthOffset = MathHelper.Lerp(currentSprite.DepthOffset, nextSprite.DepthOffset, t);
            // Images are not blended; at t = 0.25 the current image is kept, and at t = 0.75 the
            // next frame's image is used.
            if (t > 0.5f)
            {
                lerpSprite.Frame = nextSprite.Frame;
            }

            spriteList[i] = lerpSprite;
        }

        // The blended frame keeps the current frame's TickLength.
        return new SpacFrame
        {
            TickLength = current.TickLength,
            Sprites = spriteList
        };
    }

    public int GetCurrentFrameIndex()
    {
        return _spacState.GetCurrentFrameIndex();
    }

    public float GetBaseDuration()
    {
        return _spacState.GetBaseDuration();
    }

    public float GetAnimationProgress()
    {
        return _spacState.GetAnimationProgress();
    }

    public void SetIndex(int index)
    {
        _spacState.SetCurrentIndex(index);
    }
}
