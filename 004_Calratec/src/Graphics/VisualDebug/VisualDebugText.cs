/*
 * Registers debug text that is drawn with a black copy offset behind it. The static Draw overloads
 * build an instance and pass it to VisualDebug.Custom. The shorter overloads use Calibri at the
 * inverse of the camera scale, so the text keeps one on-screen size as the camera zoom changes.
 */
using DorleZa.Shared.Graphics;
using Calratec.Graphics.Fonts;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.VisualDebug;

public class VisualDebugText : VisualDebugDrawable
{
    private readonly Vector2 _position;
    private readonly string _text;
    private readonly Color _color;
    private readonly StaticSpriteFont _font;
    private readonly Vector2 _scale;


    public VisualDebugText(
        Vector2 position, 
        string text, 
        Color color,
        StaticSpriteFont font,
        Vector2 scale,
        float lifetime = 0f
    )
    {
        _position = position;
        _text = text;
        _color = color;
        _font = font;
        _scale = scale;
        LifeTime = lifetime;
    }

    /// <summary>
    /// This constructor does not set LifeTime and defaults the colour to black, while the static
    /// overloads pass red or a given colour.
    /// </summary>
    public VisualDebugText(Vector2 position, string text, Color? color = null, Vector2? scale = null)
    {
        _text = text;
        _position = position;
        _font = PixelSpriteFont.Calibri;
        // Dividing by the camera scale cancels zoom: at camera scale 4 the text is drawn at 0.25.
        _scale = scale ?? new Vector2(1f / Globals.CameraScale);
        _color = color ?? Color.Black;
    }

    public override void Draw(SpriteBatch batch)
    {
        // The shadow offset is also divided by the camera scale, so it stays one unit at screen
        // scale.
        _font.DrawText(batch, _text, _position + new Vector2(1f / Globals.CameraScale), Color.Black, 0f, Vector2.Zero, _scale);
        _font.DrawText(batch, _text, _position, _color, 0f, Vector2.Zero, _scale);
    }

    public static void Draw(Vector2 position, string text, Color color, StaticSpriteFont font, Vector2 scale, float lifetime = 0f)
    {
        DorleZa.Shared.Graphics.VisualDebug.Custom(
            new VisualDebugText(position, text, color, font, scale, lifetime)
        );
    }

    public static void Draw(Vector2 position, string text, float lifetime = 0f)
    {
        DorleZa.Shared.Graphics.VisualDebug.Custom(
            new VisualDebugText(position, text, Color.Red, PixelSpriteFont.Calibri, Vector2.One / Globals.CameraScale, lifetime)
        );
    }
    public static void Draw(Vector2 position, string text, Color color, float lifetime = 0f)
    {
        DorleZa.Shared.Graphics.VisualDebug.Custom(
            new VisualDebugText(position, text, color, PixelSpriteFont.Calibri, Vector2.One / Globals.CameraScale, lifetime)
        );
    }
}
