/*
 * Draws and measures a nine-slice window frame around content laid out by hand. Both methods grow
 * the content by 12 units per axis times the combined scale. With a UI scale of 2 and unit scales,
 * 100x50 content becomes 124x74. Draw moves the frame origin up and left by 6 units times the UI
 * scale so the content sits inside the border.
 */
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.ImmediateUi;

public static class ImmediateCandideWindow
{
    public static void Draw(UiRenderContext context, float contentWidth, float contentHeight, Vector2 contentPosition, float scale = 1)
    {
        var fullScale = scale * CandideUiSystem.Scale * context.Transform.Scale;

        var windowWidth = contentWidth + 12 * fullScale.X;
        var windowHeight = contentHeight + 12 * fullScale.Y;
        context.DrawSprite9Box(windowWidth, windowHeight, CandideWindow.WindowSpriteSheet, contentPosition - new Vector2(6) * CandideUiSystem.Scale,
        Vector2.One);
    }
    public static Vector2 Measure(UiRenderContext context, float contentWidth, float contentHeight, float scale = 1)
    {
        var fullScale = scale * CandideUiSystem.Scale * context.Transform.Scale;

        var windowWidth = contentWidth + 12 * fullScale.X;
        var windowHeight = contentHeight + 12 * fullScale.Y;
        return new Vector2(windowWidth, windowHeight);
    }
}
