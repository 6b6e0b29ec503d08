/*
 * Draws a vertical progress bar that fills from the bottom up. The background nine-box goes first,
 * then the fill, then an overlay nine-box, and the single child on top. A disabled bar draws only
 * the inactive nine-box and the child. Progress is read on every draw: values above 1 draw a full
 * bar, and values at or below 0 draw no fill.
 */
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class CandideVerticalProgressBar : CandideUiContainerSingleItem
{
    public float Progress { get; set; }

    internal static readonly SpriteSheet FillSheetVertical 
        = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_vertical", spriteWidth: 19, spriteHeight: 6);
    
    internal static readonly SpriteSheet FillSheetVerticalFull 
        = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_vertical");
    
    internal static readonly SpriteSheet FillSheetVerticalEnd 
        = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_vertical_end");
    
    internal static readonly SpriteSheet FillSheetVerticalStart 
        = Content.SpriteSheet("media/interface/new_ui_parts/progress_bar_fill_vertical_start");

    public CandideVerticalProgressBar()
    {
        // Default width is 20 layout units.
        Width = 20;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var borderBounds = BorderBounds;

        var width = borderBounds.Width;
        var height = borderBounds.Height;

        var position = borderBounds.Location.ToVector2();

        if (Enabled)
        {
            // The fill sits one scaled pixel inside the border on each side, so at scale 2 a
            // 100-tall bar has 96 units of fill space.
            var fillInset = new Vector2(1, 1) * CandideUiSystem.Scale;

            var trueHeight = height - fillInset.Y * 2;

            // Fill height leaves out the end cap drawn above it. At scale 2, with trueHeight 96
            // and an end sprite 4 pixels tall, a full bar fills 88 and Progress 0.5 fills 44.
            var fill = Progress > 1
                ? trueHeight - FillSheetVerticalEnd.SpriteHeight * CandideUiSystem.Scale
                : (trueHeight - FillSheetVerticalEnd.SpriteHeight * CandideUiSystem.Scale) * Progress;

            
            var fillWidth = width - fillInset.X * 2;

            context.DrawSprite9Box(width, height, CandideHorizontalProgressBar.SheetBg, position, Vector2.One);

            if (fill > 0)
            {
                var fillPosition = position + fillInset;
                var abridgeSize = FillSheetVerticalStart.SpriteHeight * CandideUiSystem.Scale;

                if (fill < abridgeSize)
                {
                    // A fill shorter than the bottom cap draws only ceil(fill/scale) rows from the
                    // top of the start sprite, starting at the fill's top. A 5-unit fill at scale
                    // 2 draws 3 rows. The horizontal repeat factor stretches the sprite across
                    // fillWidth.
                    var fillHeight = (int)MathF.Ceiling(fill / CandideUiSystem.Scale);
                    var bounds = new Rectangle(0, 0, FillSheetVerticalStart.SpriteWidth, fillHeight);
                    
                    context.DrawSpriteRepeating(
                        FillSheetVerticalStart,
                        bounds,
                        fillPosition + new Vector2(0, trueHeight - fill),
                        Vector2.One,
                        fillWidth / (FillSheetVerticalStart.SpriteWidth * CandideUiSystem.Scale), 
                        yRepeat: 1);

                    // The end cap always sits directly above the top of the fill.
                    context.DrawSpriteRepeating(
                        FillSheetVerticalEnd,
                        FillSheetVerticalEnd.GetFrame(0),
                        fillPosition + new Vector2(0, trueHeight - fill - FillSheetVerticalEnd.SpriteHeight * CandideUiSystem.Scale),
                        Vector2.One,
                        fillWidth / (FillSheetVerticalEnd.SpriteWidth * CandideUiSystem.Scale), 
                        yRepeat: 1);
                }
                else
                {
                    // The body runs from the fill's top down to where the bottom cap begins, so
                    // body plus cap add up to fill.
                    context.DrawSpriteVerticalBox2(fillWidth, fill - abridgeSize,
                        FillSheetVerticalFull, fillPosition + new Vector2(0, trueHeight - fill), Vector2.One);

                    context.DrawSpriteRepeating(
                        FillSheetVerticalStart,
                        FillSheetVerticalStart.GetFrame(0),
                        fillPosition  + new Vector2(0, trueHeight - FillSheetVerticalStart.SpriteHeight * CandideUiSystem.Scale),
                        Vector2.One, 
                        fillWidth/ (FillSheetVerticalStart.SpriteWidth * CandideUiSystem.Scale), 
                        1);

                    context.DrawSpriteRepeating(
                        FillSheetVerticalEnd,
                        FillSheetVerticalEnd.GetFrame(0),
                        fillPosition + new Vector2(0, trueHeight - fill - FillSheetVerticalEnd.SpriteHeight * CandideUiSystem.Scale),
                        Vector2.One, 
                        fillWidth / (FillSheetVerticalEnd.SpriteWidth * CandideUiSystem.Scale), 
                        1);
                }
            }

            context.DrawSprite9Box(width, height, CandideHorizontalProgressBar.SheetOver, position, Vector2.One);
        }
        else
        {
            context.DrawSprite9Box(width, height, CandideHorizontalProgressBar.InactiveSheet, position, Vector2.One);
        }

        Child?.Draw(context);
    }
}
