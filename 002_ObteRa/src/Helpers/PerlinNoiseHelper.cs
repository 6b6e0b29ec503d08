using DorleZa.Shared.Helpers;

namespace ObteRa.Helpers;

/// <summary>
/// Perlin noise from -1 to 1: a random gradient on each point of the integer grid (the same for
/// the same seed), blended smoothly between.
/// </summary>
public class PerlinNoiseHelper
{
    /// <summary>
    /// Fills output, row by row (x + y * xSize), with the noise at ((xStart + x) * frequency,
    /// (yStart + y) * frequency).
    /// </summary>
    public void GenUniformGrid2D(float[] output, int xStart, int yStart, int xSize, int ySize, float frequency, int seed)
    {
        for (int y = 0; y < ySize; y++)
        {
            for (int x = 0; x < xSize; x++)
            {
                output[x + y * xSize] = GetNoise((xStart + x) * frequency, (yStart + y) * frequency, seed);
            }
        }
    }

    public float GetNoise(float x, float y, int seed)
    {
        int x0 = (int)MathF.Floor(x);
        int y0 = (int)MathF.Floor(y);
        float fx = x - x0;
        float fy = y - y0;
        float u = Fade(fx);
        float v = Fade(fy);
        float a = Gradient(x0, y0, seed, fx, fy);
        float b = Gradient(x0 + 1, y0, seed, fx - 1, fy);
        float c = Gradient(x0, y0 + 1, seed, fx, fy - 1);
        float d = Gradient(x0 + 1, y0 + 1, seed, fx - 1, fy - 1);
        // Gradients of length 1 keep the blend within about ±0.71; scaled to reach ±1.
        return Math.Clamp((a + (b - a) * u + (c - a) * v + (a - b - c + d) * u * v) * 1.4142135f, -1f, 1f);
    }

    private static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

    private static float Gradient(int x, int y, int seed, float dx, float dy)
    {
        float angle = TileRandom.RandomInt(x, y, (uint)seed) / (float)uint.MaxValue * MathF.Tau;
        return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
    }
}
