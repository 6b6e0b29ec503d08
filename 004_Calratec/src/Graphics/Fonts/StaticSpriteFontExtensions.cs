/*
 * Extension methods that draw StaticSpriteFont text centred horizontally on a point, with an
 * optional one-pixel drop shadow. Centring measures the text at the requested scale from the
 * origin and shifts the draw position left by half the measured right edge, keeping Y unchanged.
 * The shadow variants draw the shadow first, offset by (1, 1), so the main text paints over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FontStashSharp;

namespace Calratec.Graphics.Fonts;

public static class StaticSpriteFontExtensions
{
    public static void DrawHorizontallyCentered(this StaticSpriteFont font, SpriteBatch batch, string text, Vector2 position, Vector2 scale, Color color)
    {
        // Measuring from Vector2.Zero makes X2 equal the scaled width. For example, text 100 wide
        // centred at X 200 is drawn from X 150.
        var bounds = font.TextBounds(text, Vector2.Zero, scale);
        font.DrawText(
            batch,
            text,
            new Vector2(position.X - bounds.X2 / 2, position.Y),
            color,
            0,
            default,
            scale);
    }

    /// <summary>
    /// Centring is computed once and reused for both passes, so the shadow stays exactly one pixel
    /// down and right of the text.
    /// </summary>
    public static void DrawHorizontallyCenteredWithShadow(this StaticSpriteFont font, SpriteBatch batch, string text, Vector2 position, Vector2 scale, Color color, Color shadowColor)
    {
        var bounds = font.TextBounds(text, Vector2.Zero, scale);
        position = new Vector2(position.X - bounds.X2 / 2f, position.Y);
        font.DrawText(
            batch,
            text,
            position + new Vector2(1, 1),
            shadowColor,
            0,
            default,
            scale);

        font.DrawText(
            batch,
            text,
            position,
            color,
            0,
            default,
            scale);
    }

    public static void DrawHorizontallyCentered(this StaticSpriteFont font, SpriteBatch batch, string text, Vector2 position, float scale, Color color)
    {
        // Expands a uniform scale into an equal X and Y scale and delegates to the Vector2
        // overload.
        font.DrawHorizontallyCentered(batch, text, position, new Vector2(scale, scale), color);
    }

    /// <summary>
    /// This variant does not centre: position is the top-left of the main text, and the shadow sits
    /// one pixel down and right.
    /// </summary>
    public static void DrawWithShadow(this StaticSpriteFont font, SpriteBatch batch, string text, Vector2 position, Vector2 scale, Color color, Color shadowColor)
    {
        font.DrawText(
            batch,
            text,
            position + new Vector2(1, 1),
            shadowColor,
            0,
            default,
            scale);

        font.DrawText(
            batch,
            text,
            position,
            color,
            0,
            default,
            scale);
    }
}
