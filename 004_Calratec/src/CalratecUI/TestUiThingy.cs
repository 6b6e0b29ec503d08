/*
 * A translucent overlay that stretches over its parent and draws a 16 by 9 red grid. Each cell is
 * labelled with its column and row index, which helps check layout positions by eye.
 */
using Calratec.CandideUI.Containers;
using Calratec.Graphics.Fonts;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;

namespace Calratec.CalratecUI;

public class TestUiThingy : CandideWindow
{
    public TestUiThingy() : base(WindowGraphics.None)
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;
        Background = new Color(Color.Black, 0.3f);
    }

    /// <summary>
    /// The base draw runs first so the background tint sits under the grid.
    /// </summary>
    protected override void InternalDraw(UiRenderContext context)
    {
        base.InternalDraw(context);

        var width = Bounds.Width;
        var height = Bounds.Height;

        var xPer = width / 16;
        var yPer = height / 9;

        // Lines are drawn at i * xPer for i from 0 to 15. That puts the first line on the left
        // edge and draws none on the right edge. The row loop below works the same way for the top
        // and bottom edges.
        for (int i = 0; i < 16; i++)
        {
            context.DrawLine(
                new Vector2(i * xPer, 0),
                new Vector2(i * xPer, height),
                1,
                Color.Red,
                Vector2.One,
                0,
                0
            );
        }

        for (int i = 0; i < 9; i++)
        {
            context.DrawLine(
                new Vector2(0, i * yPer),
                new Vector2(width, i * yPer),
                1,
                Color.Red,
                Vector2.One,
                0,
                0
            );
        }

        for (int x = 0; x < 16; x++)
        { 
            for (int y = 0; y < 9; y++)
            {
                // Each label is inset 2 units, multiplied by the UI scale, from its cell's
                // top-left corner.
                var pos = new Vector2(x * xPer, y * yPer) + new Vector2(2) * CandideUiSystem.Scale;

                FontManager.Arial.RenderFont.DrawText(
                    context.SpriteBatch,
                    $"{x} {y}",
                    pos,
                    new[] { Color.Red }
                );
            }
        }
    }
}
