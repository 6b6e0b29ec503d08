using ObteRa.Helpers;

namespace ObteRa.World.Generation;

/// <summary>
/// How rich in ores each tile of a world is (X iron, Y copper), from 0 to 1, by the world's seed;
/// with debugColors a view of it (iron red, copper green).
/// </summary>
public class ResourceDistributionGenerator
{
    public int Width;
    public int Height;
    public Vector3[] Values = [];
    public Color[] Colors = [];

    private readonly PerlinNoiseHelper _noise = new();

    public Vector3[] Generate(int seed, int width, int height, bool debugColors)
    {
        Width = Math.Max(1, width);
        Height = Math.Max(1, height);
        Values = new Vector3[Width * Height];
        for (int y = 0; y < Height; y++)
        {
            for (int x = 0; x < Width; x++)
            {
                Values[x + y * Width] = new Vector3(Noise(x, y, seed * 31 + 41), Noise(x, y, seed * 31 + 42), Noise(x, y, seed * 31 + 43));
            }
        }

        if (debugColors)
        {
            Colors = Array.ConvertAll(Values, value => new Color(value.X, value.Y, value.Z));
        }

        return Values;
    }

    private float Noise(int x, int y, int seed)
    {
        return (_noise.GetNoise(x / WorldGenerator.BaseNoiseScale, y / WorldGenerator.BaseNoiseScale, seed) + 1f) * 0.5f;
    }
}
