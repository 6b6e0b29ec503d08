/*
 * Checks that floating texts sharing a stack id merge into one entry with a summed count. A text
 * with a different stack id is placed so that its bounds stay clear of the first text. The system
 * is static, so the test clears it before and after use.
 */
using Calratec.Graphics;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.World;

public class FloatingTextTests
{
    [Fact]
    public void TextsOfOneStackAddUpAndOthersMoveOffThem()
    {
        FloatingTextSystem.Clear();
        var at = new Vector2(100, 100);
        FloatingTextSystem.AddNewFloatText("Wood", at, Color.White, "wood");
        // The first call passes no amount and this one passes 2; the single merged entry shows 3,
        // so the first call counted as 1.
        FloatingTextSystem.AddNewFloatText("Wood", at, Color.White, "wood", 2);

        var wood = Assert.Single(FloatingTextSystem.Texts);
        Assert.Equal("Wood (3)", wood.Text);

        FloatingTextSystem.AddNewFloatText("Stone", at, Color.White, "stone");
        Assert.Equal(2, FloatingTextSystem.Texts.Count);
        var stone = FloatingTextSystem.Texts.Single(t => t.StackId == "stone");
        // Both texts were asked for at the same point (100, 100), yet their rectangles must not
        // overlap once stone is added.
        Assert.False(new RectangleF(stone.Position, stone.Bounds).Intersects(new RectangleF(wood.Position, wood.Bounds)));
        FloatingTextSystem.Clear();
    }
}
