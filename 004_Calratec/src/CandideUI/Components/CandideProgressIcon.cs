/*
 * Draws an icon at half opacity, then draws the bottom Progress fraction of the same frame at full
 * opacity over it, so the solid part rises as Progress grows. Unlike the base icon, it draws at
 * unit scale and no highlight.
 */
using System;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components
{
    public class CandideProgressIcon : CandideIcon
    {
        public CandideProgressIcon(IconFlag initialFlags = IconFlag.Medium) : base(initialFlags)
        {
            
        }
        
        
        public float Progress;

        protected override void InternalDraw(UiRenderContext context)
        {
            if (!IconData.HasValue)
            {
                return;
            }
            
            var iconAndTooltip = IconData.Value.GetIcon(IconFlags);

            var spriteBounds = iconAndTooltip.SpriteSheet.GetFrame(iconAndTooltip.Frame);
            // Rows are truncated toward zero: Progress 0.5 of a 24-row frame gives 12 rows, and
            // 0.49 of 18 rows gives 8.
            var progressHeight = (int)(spriteBounds.Height * Progress);

            // The source rectangle keeps the frame's bottom progressHeight rows.
            var subBounds = new Rectangle(spriteBounds.X, spriteBounds.Y + (spriteBounds.Height - progressHeight),
                spriteBounds.Width, progressHeight);

            var border = BorderBounds;
            var position = border.Location.ToVector2();

            switch (DrawStyle)
            {
                case DrawStyle.DrawCentered:
                    context.DrawIcon(iconAndTooltip, position + (IconPixelSize - new Vector2(iconAndTooltip.SpriteSheet.SpriteWidth, iconAndTooltip.SpriteSheet.SpriteHeight)) / 2 * CandideUiSystem.Scale, Vector2.One, 0, new Color(Color.White, 0.5f));
                    // The cropped part is moved down by the rows it skips, in unscaled pixels
                    // times the UI scale, so its bottom lines up with the faded copy.
                    context.DrawSprite(iconAndTooltip.SpriteSheet, subBounds, position + new Vector2(0, (subBounds.Y - spriteBounds.Y)) * CandideUiSystem.Scale + (IconPixelSize - new Vector2(iconAndTooltip.SpriteSheet.SpriteWidth, iconAndTooltip.SpriteSheet.SpriteHeight)) / 2 * CandideUiSystem.Scale);
                    break;
                case DrawStyle.DrawTopLeft:
                    context.DrawIcon(iconAndTooltip, position, Vector2.One, 0, new Color(Color.White, 0.5f));
                    context.DrawSprite(iconAndTooltip.SpriteSheet, subBounds, position + new Vector2(0, (subBounds.Y - spriteBounds.Y)) * CandideUiSystem.Scale);
                    break;
                // Any draw style other than the two listed throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
