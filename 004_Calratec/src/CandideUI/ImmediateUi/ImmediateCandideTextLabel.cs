using FontStashSharp;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.ImmediateUi;

/// <summary>
/// A line of text drawn straight through a render context, without an element. The interface
/// fonts are built at the interface scale, so sizes are in desktop pixels and text is not scaled
/// again.
/// </summary>
public static class ImmediateCandideTextLabel
{
    public static void Draw(UiRenderContext context, SpriteFontBase font, string text, Vector2 position, Color color)
    {
        context.DrawString(font, text, position, color, Vector2.One, 0f, false);
    }

    public static Vector2 Measure(SpriteFontBase font, string text)
    {
        return font.MeasureString(text);
    }
}
