using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace Shared.Helpers;

public class WorldTileHelper
{
    /// <summary>
    /// Convert world position to tile position
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static (int x, int y) GetTilePosition(float x, float y)
    {
        // The cast to int truncates toward zero before dividing, so -8 gives tile 0, not -1; the
        // mapping is correct only for non-negative positions.
        return ((int)x / SharedGlobals.TileSize, (int)y / SharedGlobals.TileSize);
    }

    /// <summary>
    /// Convert world position to tile position
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Point WorldToTilePosition(Vector2 position)
    {
        return new Point((int)position.X / SharedGlobals.TileSize, (int)position.Y / SharedGlobals.TileSize);
    }

    /// <summary>
    /// Gets the dominant item present in the provided rectangular bounds of the 2D array.
    /// </summary>
    /// <typeparam name="T">The type of elements in the array.</typeparam>
    /// <param name="array">The 2D array to analyze.</param>
    /// <param name="bounds">The rectangular area within the array.</param>
    /// <returns>The element that occupies the majority of the provided bounds.</returns>
    public static T GetDominantInBounds<T>(T[,] array, Rectangle bounds)
    {
        // clamp to array size
        int x = Math.Max(bounds.X, 0);
        // Bounds are clipped to the array's dimensions.
        int y = Math.Max(bounds.Y, 0);
        int right = Math.Min(bounds.Right, array.GetLength(0));
        int bottom = Math.Min(bounds.Bottom, array.GetLength(1));

        Dictionary<T, float> scorePerTile = new Dictionary<T, float>();
        // Null cells count in the total but are never chosen. If the clipped area is empty,
        // default is returned.
        int total = (right - x) * (bottom - y);
        for (var i = x; i < right; i++)
        {
            for (int j = y; j < bottom; j++)
            {
                T tile = array[i, j];
                if (tile != null)
                {
                    if (!scorePerTile.TryGetValue(tile, out float value))
                    {
                        scorePerTile[tile] = 1;
                    }
                    else
                    {
                        scorePerTile[tile] = value + 1;
                    }
                }
            }
        }

        foreach (var (tile, count) in scorePerTile)
        {
            // Counts become shares of the area; for example, 6 of 9 cells gives 0.667.
            float percentage = count / total;
            scorePerTile[tile] = percentage;
        }

        float max = 0;
        T tileBestChoice = default;
        foreach ((T? tile, float percentage) in scorePerTile)
        {
            // A strict greater-than test keeps the first entry enumerated when two types tie.
            if (percentage > max)
            {
                max = percentage;
                tileBestChoice = tile;
            }
        }

        return tileBestChoice;
    }
}
