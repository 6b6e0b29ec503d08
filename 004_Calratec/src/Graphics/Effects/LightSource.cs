/*
 * Plain data for one light: a world position, a radius and an RGB colour, which DarkEffect packs
 * into its shader arrays.
 */
namespace Calratec.Graphics.Effects;

public class LightSource
{
    public Vector2 Position;
    public readonly float Radius;
    public Vector3 Color;
    
    public LightSource(Vector2 position, float radius)
    {
        Position = position;
        Radius = radius;
        // Default warm tint.
        Color = new Vector3(1.1f, 1.1f, 0.85f);
    }

    public LightSource(Vector2 position, float radius, Vector3 color)
    {
        Position = position;
        Radius = radius;
        Color = color;
    }
}
