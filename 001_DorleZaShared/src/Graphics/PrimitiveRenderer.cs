using System;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

/// <summary>
/// Draws lines and rectangles by stretching and tinting one shared 1x1 white texture.
/// </summary>
public static class PrimitiveRenderer {
    private static Texture2D _texture;

    /// <summary>
    /// Created on the device of the first batch that asks; when that batch is disposed the texture
    /// is freed and rebuilt on the next call.
    /// </summary>
    private static Texture2D GetTexture(SpriteBatch spriteBatch) {
        if (_texture != null) return _texture;
        _texture = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
        _texture.SetData(new[] { Color.White });
        spriteBatch.Disposing += (_, _) => {
            _texture.Dispose();
            _texture = null;
        };
        return _texture;
    }

    /// <summary>
    /// (0,0) to (3,4) gives length 5 and angle atan2(4,3) ≈ 0.93 rad; equal points give length 0
    /// and nothing visible.
    /// </summary>
    public static void DrawLine(this SpriteBatch spriteBatch, Vector2 point1, Vector2 point2, Color color, float thickness = 1f) {
        float distance = Vector2.Distance(point1, point2);
        float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);

        DrawLine(spriteBatch, point1, distance, angle, color, thickness);
    }

    /// <summary>
    /// The texture is one pixel, so scale X is the length and Y the thickness; origin (0, 0.5)
    /// centers the thickness on the line.
    /// </summary>
    public static void DrawLine(this SpriteBatch spriteBatch, Vector2 point, float length, float angle, Color color, float thickness = 1f) {
        var origin = new Vector2(0f, 0.5f);
        var scale = new Vector2(length, thickness);
        spriteBatch.Draw(GetTexture(spriteBatch), point, null, color, angle, origin, scale, SpriteEffects.None, 0);
    }

    public static void DrawLine(this CustomSpriteBatch customSpriteBatch, Vector2 point1, Vector2 point2, Color color, float thickness = 1f) {
        float distance = Vector2.Distance(point1, point2);
        float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);

        // Origin is added to the start only; the end sets just length and angle, so the whole line
        // shifts.
        DrawLine(customSpriteBatch.Batch, point1 + customSpriteBatch.Origin.ToVector2(), distance, angle, color, thickness);
    }

    public static void DrawRect(this SpriteBatch spriteBatch, Vector2 point, float width, float height, Color color, float layerDepth = 0f) {
        var origin = new Vector2(0f, 0f);
        var scale = new Vector2(width, height);
        spriteBatch.Draw(GetTexture(spriteBatch), point, null, color, 0f, origin, scale, SpriteEffects.None, layerDepth);
    }

    /// <summary>
    /// Point (50,50) with 20×10 puts the top-left corner at (40,45).
    /// </summary>
    public static void DrawRectCentered(this SpriteBatch spriteBatch, Vector2 point, float width, float height, Color color) {
        DrawRect(spriteBatch, point - new Vector2(width * 0.5f, height * 0.5f), width, height, color);
    }
}
