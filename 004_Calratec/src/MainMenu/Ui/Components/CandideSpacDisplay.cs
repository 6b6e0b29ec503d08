/*
 * A UI element that draws an animated sprite composite, fetched on every draw from a callback,
 * with optional skin layers over its parts. InternalDraw gets the composite and its animation
 * state, sets the facing direction (towards the mouse when it is near), and passes the current
 * frame to DrawSpac. For each frame sprite, DrawSpac draws the base image unless it is hidden and
 * then draws every matching skin layer on top, in list order. The measured size is a fixed square
 * scaled by Scale and the global UI scale, and Update does no work.
 */
namespace Calratec.MainMenu.Ui.Components;

using System;
using Calratec.CandideUI;
using Calratec.CalratecUI;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class CandideSpacDisplay : CandideUiElement
{
    /// <summary>
    /// The callback is called on each draw, so the display always shows the latest composite and
    /// state. If either part is null, nothing is drawn.
    /// </summary>
    private readonly Func<(Spac? Spac, ISpacAnimationState? State)> _getSpacStateFunc;

    public CandideSpacDisplay(Func<(Spac? Spac, ISpacAnimationState? State)> getSpacStateFunc)
    {
        this._getSpacStateFunc = getSpacStateFunc;
    }

    /// <summary>
    /// Scale multiplies offsets, position and measured size together with the global UI scale. The
    /// draw calls themselves receive only Scale.
    /// </summary>
    public Vector2 Scale = new(1f);
    public SpacSkins Skins;
    /// <summary>
    /// Written into the animation state on every draw, unless the mouse override takes over.
    /// </summary>
    public int Direction;
    public bool LookAtMouse;

    private void DrawSpac(
        UiRenderContext context,
        Spac spac,
        SpacFrame frame,
        Vector2 entityPosition,
        SpacSkins? skins)
    {
        for (int i = 0; i < frame.Sprites.Length; i++)
        {
            SpacSprite sprite = frame.Sprites[i];
            SpriteSheet spriteSheet = spac.SpriteSheets[sprite.SpriteSheetIndex];
            // The offset is raised by half the sheet's sprite height and then scaled. For example,
            // offset (2, 4), sprite height 16, Scale 1 and UI scale 2 give (2, -4) * 2 = (4, -8).
            var offset = new Vector2(sprite.Offset.X, sprite.Offset.Y - spriteSheet.SpriteHeight / 2f) * this.Scale * CandideUiSystem.Scale;
            SpriteEffects flip = sprite.Flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            // The base image shows unless the sprite is hidden or any skin listed for its tag sets
            // HideBase.
            bool showBase = !sprite.Hidden;
            if (showBase && skins != null && skins.Skins.TryGetValue(sprite.Tag, out var skinsList))
            {
                bool hideBase = false;
                foreach (var skin in skinsList)
                {
                    if (skin.HideBase)
                    {
                        hideBase = true;
                        break;
                    }
                }

                if (hideBase)
                {
                    showBase = false;
                }
            }

            if (showBase)
            {
                // Tag 0 skips the sprite entirely, including its skin layers, because continue
                // moves to the next sprite. Every other tag draws the base image in the same way.
                switch (sprite.Tag)
                {
                    case 0:
                        {
                            continue;
                        }
                    case 4:
                    case 5:
                        {
                            context.DrawSprite(spriteSheet, spriteSheet.GetFrame(sprite.Frame), entityPosition + offset, this.Scale, 0, Vector2.Zero, Color.White, flip);
                            break;
                        }
                    case 2:
                        {
                            context.DrawSprite(spriteSheet, spriteSheet.GetFrame(sprite.Frame), entityPosition + offset, this.Scale, 0, Vector2.Zero, Color.White, flip);
                            break;
                        }
                    case 1:
                        {
                            context.DrawSprite(spriteSheet, spriteSheet.GetFrame(sprite.Frame), entityPosition + offset, this.Scale, 0, Vector2.Zero, Color.White, flip);
                            break;
                        }
                    case 3:
                        {
                            context.DrawSprite(spriteSheet, spriteSheet.GetFrame(sprite.Frame), entityPosition + offset, this.Scale, 0, Vector2.Zero, Color.White, flip);
                            break;
                        }
                    default:
                        {
                            context.DrawSprite(spriteSheet, spriteSheet.GetFrame(sprite.Frame), entityPosition + offset, this.Scale, 0, Vector2.Zero, Color.White, flip);
                            break;
                        }
                }
            }

            // draw tools
            if (skins != null)
            {
                // Tag 0 also reaches this point when its base was hidden, and it gets no skin
                // layers either.
                if (sprite.Tag == 0)
                {
                    continue;
                }

                // HideTools suppresses only the skin layers for tag 8. A visible base image for
                // that tag is still drawn above.
                if (skins.HideTools && sprite.Tag == 8)
                {
                    continue;
                }

                // A skin draws only if it has a sheet for the sprite's VariationName. It reuses
                // the sprite's frame, offset and flip, and is tinted by the skin's colour.
                if (skins.Skins.TryGetValue(sprite.Tag, out var skinList))
                {
                    foreach (var skin in skinList)
                    {
                        if (skin.SpriteSheets.TryGetValue(sprite.VariationName, out var toolSpriteSheet))
                        {
                            var skinCp = skin; // do not remove, the color is passed by reference
                            context.DrawSprite(toolSpriteSheet, toolSpriteSheet.GetFrame(sprite.Frame), entityPosition + offset, this.Scale, 0, Vector2.Zero, skinCp.Color.ToColor(), flip);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// All of the work happens in InternalDraw.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var (spac, state) = _getSpacStateFunc();
        if (spac == null||state == null)
        {
            return;
        }
        // The anchor point (-6, 36) is scaled the same way as the sprite offsets.
        var position = new Vector2(-6, 36) * this.Scale * CandideUiSystem.Scale;

        // This mutates the state object returned by the callback, so the direction stays on that
        // object after drawing.
        state.CurrentDirection = this.Direction;
        if (this.LookAtMouse)
        {
            // The mouse window position is negated, passed through the context transform and
            // negated again, so it can be compared with Bounds.
            var mousePos = -context.Transform.Apply(-MouseUiInputSystem.MouseWindowPosition);
            // The element faces the mouse only within 100 scaled units of its centre. Beyond that
            // distance, Direction stands.
            if (Vector2.Distance(mousePos, this.Bounds.Center.ToVector2()) < 100 * CandideUiSystem.Scale)
            {
                var dir = mousePos - this.Bounds.Center.ToVector2();
                state.CurrentDirection = dir.ToFloatDirection().DirectionTo8IntDirection();
            }
        }

        this.DrawSpac(context, spac, state.GetCurrentFrame(), position, this.Skins);
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        // Ignores availableSize and always asks for 36 by 36 before scaling.
        return new Vector2(36, 36) * this.Scale * CandideUiSystem.Scale;
    }
}
