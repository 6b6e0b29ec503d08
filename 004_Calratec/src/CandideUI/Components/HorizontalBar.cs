/*
 * Frames its single child between the progress bar's background and overlay nine-boxes. When
 * disabled, only the inactive nine-box is drawn and the child is not drawn at all.
 */
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class HorizontalBar : CandideUiContainerSingleItem
{
    protected override void InternalDraw(UiRenderContext context)
    {
        var borderBounds = BorderBounds;

        var width = borderBounds.Width;
        var height = borderBounds.Height;

        var position = borderBounds.Location.ToVector2();

        if (Enabled)
        {
            context.DrawSprite9Box(width, height, CandideHorizontalProgressBar.SheetBg, position, Vector2.One);
            
            Child?.Draw(context);

            context.DrawSprite9Box(width, height, CandideHorizontalProgressBar.SheetOver, position, Vector2.One);
        }
        else
        {
            context.DrawSprite9Box(width, height, CandideHorizontalProgressBar.InactiveSheet, position, Vector2.One);
        }
    }
}
