using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.VFX;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;

namespace Calratec.Graphics.VFX;

/// <summary>
/// A playing sprite effect. It steps through its frames, following its target entity if it has
/// one, flashes the target when a frame with a flash starts, and finishes after the last frame or
/// when the target is removed.
/// </summary>
public class VfxSpritesAnimation
{
    private static readonly VfxSpritesAnimationFrame EmptyFrame = new();

    public readonly SpriteSheet[] SpriteSheets;
    public readonly VfxSpritesAnimationFrame[] Frames;
    public readonly EntityWrapper? Target;
    public Vector3 Position;
    public readonly float Angle;
    public readonly float Scale;
    public readonly SpriteEffects SpriteEffects;
    public bool Finished;

    private int _frameIndex = -1;
    private float _frameTime;

    public VfxSpritesAnimation(SpriteSheet[] spriteSheets, VfxSpritesAnimationFrame[] frames, EntityWrapper target, float angle, float scale, SpriteEffects spriteEffects)
        : this(spriteSheets, frames, target.Position, angle, scale, spriteEffects)
    {
        Target = target;
    }

    public VfxSpritesAnimation(SpriteSheet[] spriteSheets, VfxSpritesAnimationFrame[] frames, Vector3 position, float angle, float scale, SpriteEffects spriteEffects)
    {
        SpriteSheets = spriteSheets;
        Frames = frames;
        Position = position;
        Angle = angle;
        Scale = scale;
        SpriteEffects = spriteEffects;
    }

    public void Update(float dt)
    {
        if (Target != null)
        {
            if (Target.Removed)
            {
                Finished = true;
                return;
            }
            Position = Target.Position;
        }

        if (Frames == null || Frames.Length == 0)
        {
            Finished = true;
            return;
        }

        if (_frameIndex < 0) StartFrame(0);
        else _frameTime += dt;

        while (_frameTime >= Frames[_frameIndex].Duration * VfxPlayer.SecondsPerVfxFrame)
        {
            _frameTime -= Frames[_frameIndex].Duration * VfxPlayer.SecondsPerVfxFrame;
            if (_frameIndex + 1 >= Frames.Length)
            {
                Finished = true;
                return;
            }
            StartFrame(_frameIndex + 1);
        }
    }

    /// <summary>
    /// Before the first update this is the first frame; an animation without frames shows nothing.
    /// </summary>
    public VfxSpritesAnimationFrame GetCurrentFrame()
    {
        if (Frames == null || Frames.Length == 0) return EmptyFrame;
        return Frames[Math.Max(_frameIndex, 0)];
    }

    private void StartFrame(int index)
    {
        _frameIndex = index;
        var flash = Frames[index].Flash;
        if (flash != null && Target != null) VfxPlayer.PlayFlash(flash, Target);
    }
}
