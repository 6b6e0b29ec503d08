using ObteRa.Database;
using ObteRa.Models.Worlds;

namespace ObteRa.Helpers;

/// <summary>
/// The biome category (such as "volcanic") of a tile or an area of the outside world, from the
/// biome ids of its tiles. Only the outside world has biomes: elsewhere, and for tiles without a
/// known biome, there is no category (null).
/// </summary>
public static class SharedBiomeCategoryHelper
{
    public static string? GetCategory(int x, int y, WorldModel world, string[,] biomeIds)
    {
        if (world.Type != WorldModel.WorldType.Outside
            || x < 0 || y < 0 || x >= biomeIds.GetLength(0) || y >= biomeIds.GetLength(1))
        {
            return null;
        }

        return BiomeDataBase.TryGetBiomeData(biomeIds[x, y], out var biome) ? biome.BiomeCategory : null;
    }

    /// <summary>
    /// The category that most of the area's tiles have.
    /// </summary>
    public static string? GetCategory(Rectangle tileBounds, WorldModel world, string[,] biomeIds)
    {
        var counts = new Dictionary<string, int>();
        for (int x = tileBounds.Left; x < tileBounds.Right; x++)
        {
            for (int y = tileBounds.Top; y < tileBounds.Bottom; y++)
            {
                if (GetCategory(x, y, world, biomeIds) is { } category)
                {
                    counts[category] = counts.GetValueOrDefault(category) + 1;
                }
            }
        }

        return counts.Count == 0 ? null : counts.MaxBy(pair => pair.Value).Key;
    }
}
