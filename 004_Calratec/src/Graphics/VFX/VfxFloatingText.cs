/*
 * Screen-space text that rises from an entity over its lifetime and then ends. Each update places
 * it at the target's screen position plus a fixed offset and lifts it linearly by up to 32 units
 * as elapsed time approaches the duration. Removal of the target ends it at once. VfxPlayer keeps
 * these in a list, skips duplicates by UniqueId, and draws each one with a shadow.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Graphics.VFX;

public class VfxFloatingText
{
    public Vector2 Position;
    public Vector4 Color;
    public readonly EntityWrapper Target;
    public readonly float DurationSeconds;
    public readonly StaticSpriteFont Font;
    public readonly string Text;
    public bool Finished;
    public string UniqueId;

    private float _totalElapsedTime = 0;
    private const float RelativeHeightTarget = 32;
    private readonly Vector2 _targetSizeOffset;

    /// <summary>
    /// When offsetBasedOnSpriteHeight is set, the offset is the target's sprite height upwards, or
    /// zero if the target has no sprite sheet. Otherwise the zero offset from the chained
    /// constructor stays.
    /// </summary>
    public VfxFloatingText(string text, Vector4 startColor, int duration, EntityWrapper target, StaticSpriteFont font, bool offsetBasedOnSpriteHeight = true) : this(text, startColor, duration, target, font, Vector2.Zero)
    {
        if (offsetBasedOnSpriteHeight)
        {
            _targetSizeOffset = new Vector2(0, -(Target.SpriteSheet?.SpriteHeight ?? 0));
        }
    }

    public VfxFloatingText(string text, Vector4 startColor, int duration, EntityWrapper target, StaticSpriteFont font, Vector2 offset)
    {
        Text = text;
        Color = startColor;
        Target = target;
        DurationSeconds = duration;
        Font = font;
        // This position only holds until the first Update, which replaces it with the offset-based
        // formula.
        Position = Target.Position.ToScreenSpace() + new Vector2(0, target.Shape.BoundingBox.Height);
        _targetSizeOffset = offset;
    }

    public void Update(float dt)
    {
        if (Finished)
        {
            return;
        }

        _totalElapsedTime += dt;

        if (Target.Removed)
        {
            Finished = true;
            return;
        }

        // Example: with a 2 s duration and 1 s elapsed, Lerp(0, 32, 0.5) = 16, so the text sits 16
        // units above the target plus offset.
        Position = Target.Position.ToScreenSpace() + _targetSizeOffset + new Vector2(0, -MathHelper.Lerp(0, RelativeHeightTarget, _totalElapsedTime / DurationSeconds));

        if (_totalElapsedTime >= DurationSeconds)
        {
            Finished = true;
        }
    }
}
