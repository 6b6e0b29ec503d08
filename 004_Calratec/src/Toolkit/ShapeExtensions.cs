using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

/// <summary>
/// Plain shapes drawn into an open SpriteBatch with a one-pixel white texture: filled rectangles,
/// points and circle outlines (a polygon of the given number of sides).
/// </summary>
public static class ShapeExtensions
{
    private static readonly ConditionalWeakTable<GraphicsDevice, Texture2D> Pixels = new();

    private static Texture2D GetPixel(SpriteBatch batch) =>
        Pixels.GetValue(batch.GraphicsDevice, device =>
        {
            var pixel = new Texture2D(device, 1, 1, false, SurfaceFormat.Color);
            pixel.SetData([Color.White]);
            return pixel;
        });

    public static void FillRectangle(this SpriteBatch batch, Vector2 location, Vector2 size, Color color, float layerDepth = 0f)
    {
        batch.Draw(GetPixel(batch), location, null, color, 0f, Vector2.Zero, size, SpriteEffects.None, layerDepth);
    }

    /// <summary>
    /// A square point of the given size, centred on the position.
    /// </summary>
    public static void DrawPoint(this SpriteBatch batch, Vector2 position, Color color, float size = 1f, float layerDepth = 0f)
    {
        batch.Draw(GetPixel(batch), position - new Vector2(size / 2f), null, color, 0f, Vector2.Zero, new Vector2(size), SpriteEffects.None, layerDepth);
    }

    public static void DrawCircle(this SpriteBatch batch, Vector2 center, float radius, int sides, Color color, float thickness = 1f, float layerDepth = 0f)
    {
        Texture2D pixel = GetPixel(batch);
        float step = MathHelper.TwoPi / sides;
        Vector2 previous = center + new Vector2(radius, 0f);
        for (int i = 1; i <= sides; i++)
        {
            Vector2 next = center + new Vector2(MathF.Cos(step * i), MathF.Sin(step * i)) * radius;
            Vector2 edge = next - previous;
            batch.Draw(pixel, previous, null, color, MathF.Atan2(edge.Y, edge.X), new Vector2(0f, 0.5f),
                new Vector2(edge.Length(), thickness), SpriteEffects.None, layerDepth);
            previous = next;
        }
    }
}
