using System.Collections.Generic;
using Calratec.Graphics.Fonts;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.ActionInProgress;

namespace Calratec.CandideUI.ImmediateUi;

/// <summary>
/// The progress bar of a timed action (building, repairing), drawn straight to a sprite batch as
/// the spell and opening actions draw theirs: a framed box with the progress fill and the action's
/// name over it, the current cycle's hit areas, and a marker at the timer that takes the colour of
/// the last key press while it shows. Sizes are in interface pixels.
/// </summary>
public static class ImmediateCandideProgressBar
{
    private static readonly SpriteSheet Sheet = Content.SpriteSheet("media/interface/ui_parts/progress_bar", 6, 6);
    private static readonly SpriteSheet FillSheet2 = Content.SpriteSheet("media/interface/ui_parts/progress_bar_fill_2", 2, 2);

    /// <summary>
    /// The bar keeps its size and is centred on the viewport, 44 interface pixels down.
    /// </summary>
    public static void CalculateSizes(Vector2 size, Vector2 position, out Vector2 newSize, out Vector2 newPosition)
    {
        var viewport = Globals.GraphicsDevice.Viewport;
        newSize = size;
        newPosition = new Vector2(viewport.Width / 2f - size.X / 2f * CandideUiSystem.Scale,
            viewport.Height / 2f - size.Y / 2f * CandideUiSystem.Scale);
        newPosition += new Vector2(0, 44) * CandideUiSystem.Scale;
    }

    private static Color AreaColor(ActionInProgressEventType type) => type switch
    {
        ActionInProgressEventType.CritArea => Color.Gold,
        ActionInProgressEventType.HitArea => Color.LimeGreen,
        _ => Color.IndianRed,
    };

    private static Color KeyPressedColor(KeyPressedType type) => type switch
    {
        KeyPressedType.Crit => Color.Gold,
        KeyPressedType.Hit => Color.LimeGreen,
        KeyPressedType.Fail => Color.IndianRed,
        _ => Color.Gray,
    };

    public static void Draw(SpriteBatch batch, Vector2 size, Vector2 position, Vector2 offset, float percentageProgress,
        float length, float timer, float keyPressedTimer, IEnumerable<ActionInProgressHitArea> eventAreas,
        KeyPressedType keyPressedType, FrameAnimation hammerAnimation, string text)
    {
        int scale = CandideUiSystem.Scale;
        var customBatch = Globals.CustomSpriteBatch.Reset(batch);
        var boxPosition = position + offset * scale;
        var boxSize = size * scale;
        Sheet.DrawBox(customBatch, boxPosition, boxSize, scale);

        // The fill spans the inner width, one unit of border on each side, at least 4 units wide.
        var inner = new Vector2(boxSize.X - 2 * scale, boxSize.Y - 2 * scale);
        if (percentageProgress > 0)
        {
            var fillWidth = MathHelper.Max(inner.X * MathHelper.Min(percentageProgress, 1f), 4 * scale);
            FillSheet2.DrawBox(customBatch, boxPosition + new Vector2(scale), new Vector2(fillWidth, inner.Y), scale);
        }

        // The hit areas and the timer of the current cycle, across the inner width.
        if (length > 0)
        {
            var cycleStart = System.MathF.Floor(timer / length) * length;
            foreach (var area in eventAreas)
            {
                var from = MathHelper.Clamp((area.StartTime - cycleStart) / length, 0, 1);
                var to = MathHelper.Clamp((area.StartTime + area.Length - cycleStart) / length, 0, 1);
                if (to > from)
                    batch.DrawRect(boxPosition + new Vector2(scale + from * inner.X, boxSize.Y - 3 * scale),
                        (to - from) * inner.X, 2 * scale, AreaColor(area.Type));
            }

            var markerX = MathHelper.Clamp((timer - cycleStart) / length, 0, 1) * inner.X;
            batch.DrawRect(boxPosition + new Vector2(scale + markerX, scale), scale, inner.Y,
                keyPressedTimer > 0 ? KeyPressedColor(keyPressedType) : Color.White);
        }

        var font = FontManager.OculiOutline.RenderFont;
        font.DrawText(batch, text, boxPosition + boxSize * new Vector2(0.5f, 0) + font.MeasureString(text) * new Vector2(-0.51f, 0.1f),
            Color.White, scale: new Vector2(1));
    }
}
