/*
 * Draws lines, filled rectangles and outlines through SpriteBatch extension methods by stretching
 * and rotating one cached 1×1 white texture, tinted by the color argument. Every shape reduces to
 * DrawLine's point, length and angle form or to DrawRect, so all of them share that texture. The
 * texture is created on first use from the first batch's graphics device and released when that
 * batch is disposed, after which the next call creates it again. A CustomSpriteBatch overload adds
 * the wrapper's Origin before drawing.
 */
using System;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

public static class PrimitiveRenderer {
    /// <summary>
    /// Static and shared by every batch that draws through this class.
    /// </summary>
    private static Texture2D _texture;

    private static Texture2D GetTexture(SpriteBatch spriteBatch) {
        if (_texture != null) return _texture;
        _texture = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
        _texture.SetData(new[] { Color.White });
        // Subscribes only to the batch that created the texture, so disposing any other batch
        // leaves it alone.
        spriteBatch.Disposing += (_, _) => {
            _texture.Dispose();
            _texture = null;
        };
        return _texture;
    }

    public static void DrawLine(this SpriteBatch spriteBatch, Vector2 point1, Vector2 point2, Color color, float thickness = 1f) {
        float distance = Vector2.Distance(point1, point2);
        // From (0,0) to (0,10) the distance is 10 and the angle is π/2, so the line runs straight
        // down the screen.
        float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);

        DrawLine(spriteBatch, point1, distance, angle, color, thickness);
    }

    /// <summary>
    /// The texture is one pixel, so scale X is the length and Y the thickness (scale); origin (0, 0.5)
    /// centers the thickness on the line.
    /// </summary>
    public static void DrawLine(this SpriteBatch spriteBatch, Vector2 point, float length, float angle, Color color, float scale = 1f) {
        var origin = new Vector2(0f, 0.5f);
        // A null source uses the whole one-pixel texture.
        spriteBatch.Draw(GetTexture(spriteBatch), point, null, color, angle, origin, new Vector2(length, scale), SpriteEffects.None, 0);
    }

    public static void DrawLine(this CustomSpriteBatch customSpriteBatch, Vector2 point1, Vector2 point2, Color color, float thickness = 1f) {
        float distance = Vector2.Distance(point1, point2);
        float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);

        // Only the start point needs the Origin shift, since length and angle do not change under
        // translation.
        DrawLine(customSpriteBatch.Batch, point1 + customSpriteBatch.Origin.ToVector2(), distance, angle, color, thickness);
    }

    public static void DrawRect(this SpriteBatch spriteBatch, Vector2 point, float width, float height, Color color, float layerDepth = 0f) {
        var origin = new Vector2(0f, 0f);
        // Width 20 and height 5 stretch the single pixel to a 20×5 block whose top-left corner is
        // at point.
        var scale = new Vector2(width, height);
        spriteBatch.Draw(GetTexture(spriteBatch), point, null, color, 0f, origin, scale, SpriteEffects.None, layerDepth);
    }

    /// <summary>
    /// The outline of the rectangle, its four edges drawn as lines.
    /// </summary>
    public static void DrawRectangle(this SpriteBatch spriteBatch, Models.RectangleF rectangle, Color color, float thickness = 1f) {
        // Corners run clockwise from the top left, and each edge is centered on the rectangle's
        // boundary line.
        var topLeft = rectangle.Position;
        var topRight = topLeft + new Vector2(rectangle.Width, 0f);
        var bottomLeft = topLeft + new Vector2(0f, rectangle.Height);
        var bottomRight = topLeft + new Vector2(rectangle.Width, rectangle.Height);
        DrawLine(spriteBatch, topLeft, topRight, color, thickness);
        DrawLine(spriteBatch, topRight, bottomRight, color, thickness);
        DrawLine(spriteBatch, bottomRight, bottomLeft, color, thickness);
        DrawLine(spriteBatch, bottomLeft, topLeft, color, thickness);
    }

    public static void DrawRectCentered(this SpriteBatch spriteBatch, Vector2 point, float width, float height, Color color) {
        // Point (50,50) with a 20×10 size gives a top-left corner of (40,45).
        DrawRect(spriteBatch, point - new Vector2(width * 0.5f, height * 0.5f), width, height, color);
    }

    /// <summary>
    /// The outline of a circle as a closed chain of sides lines.
    /// </summary>
    public static void DrawCircle(this SpriteBatch spriteBatch, Vector2 center, float radius, int sides, Color color, float thickness = 1f) {
        // Starts at angle 0; the last step, i = sides, reaches Tau and lands back on this point,
        // which closes the outline. Zero sides draws nothing, and 4 sides gives a square with its
        // corners on the axes.
        var previous = center + new Vector2(radius, 0f);
        for (int i = 1; i <= sides; i++) {
            float angle = MathF.Tau * i / sides;
            var next = center + new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * radius;
            DrawLine(spriteBatch, previous, next, color, thickness);
            previous = next;
        }
    }

    /// <summary>
    /// Lines through the points, moved by offset, without joining the last point to the first.
    /// </summary>
    public static void DrawLines(this SpriteBatch spriteBatch, Vector2 offset, IReadOnlyList<Vector2> points, Color color, float thickness = 1f) {
        // With fewer than two points the loop does not run and nothing is drawn.
        for (int i = 1; i < points.Count; i++) {
            DrawLine(spriteBatch, offset + points[i - 1], offset + points[i], color, thickness);
        }
    }

    /// <summary>
    /// Like DrawLines, with the last point joined back to the first.
    /// </summary>
    public static void DrawPolygon(this SpriteBatch spriteBatch, Vector2 offset, IReadOnlyList<Vector2> points, Color color, float thickness = 1f) {
        DrawLines(spriteBatch, offset, points, color, thickness);
        // With only two points, a closing line would just retrace the single segment, so it is
        // skipped.
        if (points.Count > 2) {
            DrawLine(spriteBatch, offset + points[^1], offset + points[0], color, thickness);
        }
    }
}
