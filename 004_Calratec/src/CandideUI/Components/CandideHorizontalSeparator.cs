/*
 * Draws a horizontal rule: a coloured line with a black line one scaled pixel below it, doubled
 * for the Large type. DecorationType decides whether laurel accent sprites flank the rule, how far
 * the lines are pulled in to clear them, and the line colour. Measuring reports zero width and
 * Thickness height, so the parent layout decides the width.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components
{
    public class CandideHorizontalSeparator : CandideUiElement
    {
        /// <summary>
        /// Sprites are 48x32 frames. Frames 0 and 1 are the left and right accents for Large, and
        /// frames 2 and 3 are those for Small.
        /// </summary>
        private static readonly SpriteSheet LaurelAccents = Content.SpriteSheet("media/interface/new_ui_parts/laurel_accents", 48, 32);
        
        public HorizontalDecorationType DecorationType;

        public float Thickness {get;set;}

        public CandideHorizontalSeparator()
        {
            Thickness = 2;
            Opacity = 0.85f;
        }
        public override void Update(GameTime gameTime)
        {
        }
        protected override void InternalDraw(UiRenderContext context)
        {
            Vector2 
                start,
                end;
            Color color;
            
            switch (DecorationType)
            {
                case HorizontalDecorationType.Small:
                    start = ActualBounds.Location.ToVector2();
                    end = start + new Vector2(ActualBounds.Width, 0);
                    
                    // Offsets are unscaled pixels multiplied by the UI scale. After the accents
                    // are drawn, the lines are pulled in 16 units at each end so they stop at the
                    // sprites.
                    context.DrawSprite(LaurelAccents, 2, start + new Vector2(-3, -16) * CandideUiSystem.Scale);
                    context.DrawSprite(LaurelAccents, 3, end + new Vector2(-18, -16) * CandideUiSystem.Scale);
                    
                    start += new Vector2(16, 0) * CandideUiSystem.Scale;
                    end -= new Vector2(16, 0) * CandideUiSystem.Scale;
                    color = Color.White;
                    break;
                case HorizontalDecorationType.Large:
                    start = ActualBounds.Location.ToVector2();
                    end = start + new Vector2(ActualBounds.Width, 0);
                    
                    context.DrawSprite(LaurelAccents, 0, start + new Vector2(-2, -16) * CandideUiSystem.Scale);
                    context.DrawSprite(LaurelAccents, 1, end + new Vector2(-46, -16) * CandideUiSystem.Scale);
                    
                    // The Large accents are wider, so the lines are pulled in 44 units at each end
                    // instead of 16.
                    start += new Vector2(44, 0) * CandideUiSystem.Scale;
                    end -= new Vector2(44, 0) * CandideUiSystem.Scale;
                    color = Color.White;
                    break;
                case HorizontalDecorationType.None:
                    start = ActualBounds.Location.ToVector2();
                    end = start + new Vector2(ActualBounds.Width, 0);
                    color = Color.White;
                    break;
                case HorizontalDecorationType.NoneBlue:
                    start = ActualBounds.Location.ToVector2();
                    end = start + new Vector2(ActualBounds.Width, 0);
                    color = new Color(108, 129, 161);
                    break;
                default:
                    // Any value outside the four listed types throws before anything is drawn.
                    throw new ArgumentOutOfRangeException();
            }
            
            // Each line is drawn at half of Thickness.
            context.DrawLine(start, end, Thickness / 2, color);
            
            // The black line sits one unscaled pixel below the coloured one and is drawn after it,
            // so it reads as a shadow.
            var blackpos = new Vector2(0, 1) * CandideUiSystem.Scale;
            
            context.DrawLine(start + blackpos, end + blackpos, Thickness / 2, Color.Black);

            if (DecorationType == HorizontalDecorationType.Large)
            {
                // The second pair for Large starts from the already-shortened ends and sits 2
                // units lower.
                end += new Vector2(0, 2) * CandideUiSystem.Scale;
                start += new Vector2(0, 2) * CandideUiSystem.Scale;
                context.DrawLine(start, end, Thickness / 2, color);
                context.DrawLine(start + blackpos, end + blackpos, Thickness / 2, Color.Black);
            }
        }
        

        protected override Vector2 InternalMeasure(Vector2 availableSize)
        {
            // The zero width leaves the horizontal size to the parent, and the height is
            // Thickness.
            return new Vector2(0, Thickness);
        }
    }
}
