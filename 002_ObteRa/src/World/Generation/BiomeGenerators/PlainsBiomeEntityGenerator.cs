using DorleZa.Shared.Helpers;
using Shared;
using Shared.Models;

namespace ObteRa.World.Generation.BiomeGenerators;

/// <summary>
/// Plains: flint on the spots near water; elsewhere on the big spots trees, more where it is humid;
/// on the middle ones big bushes; on the small ones now and then a stone or a bush.
/// </summary>
public sealed class PlainsBiomeEntityGenerator : IBiomeEntityGenerator
{
    public static readonly PlainsBiomeEntityGenerator Instance = new();

    private PlainsBiomeEntityGenerator()
    {
    }

    public void SpawnEntity(uint x, uint y, uint i, Vector2 position, float size)
    {
        var worldGenerator = WorldGeneratorContext.WorldGenerator;
        float roll = TileRandom.RandomFloat(x, y, 17f);
        if (NearWater(x, y))
        {
            EntityGenerationHelper.AddEntity(EntityIds.FlintEntityGuid, position);
            return;
        }

        if (size >= 2f)
        {
            if (roll < 0.5f + worldGenerator.HumidityValues[i] * 0.4f)
            {
                EntityGenerationHelper.AddEntity(EntityIds.TreeEntityGuid, position);
            }

            return;
        }

        if (size >= 1.5f)
        {
            if (roll < 0.4f)
            {
                EntityGenerationHelper.AddEntity(EntityIds.BigBushGuid, position);
            }

            return;
        }

        if (roll < 0.05f)
        {
            EntityGenerationHelper.AddEntity(EntityIds.StoneResourceEntityGuid, position);
        }
        else if (roll < 0.2f)
        {
            EntityGenerationHelper.AddEntity(EntityIds.BushGuid, position);
        }
    }

    /// <summary>
    /// Whether a tile within three of this one is water.
    /// </summary>
    private static bool NearWater(uint x, uint y)
    {
        WorldTile[,] tiles = ServerGameState.WorldTiles;
        for (int i = Math.Max(0, (int)x - 3); i <= Math.Min(tiles.GetLength(0) - 1, x + 3); i++)
        {
            for (int j = Math.Max(0, (int)y - 3); j <= Math.Min(tiles.GetLength(1) - 1, y + 3); j++)
            {
                if (tiles[i, j].Structure == WorldTile.StructureType.Water)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
