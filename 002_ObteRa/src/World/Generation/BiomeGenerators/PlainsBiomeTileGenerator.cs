using Shared.Models;

namespace ObteRa.World.Generation.BiomeGenerators;

/// <summary>
/// Plains: grass, taller where the coarse ground noise is high and bare dirt where the coarsest is
/// low; lakes where the coarsest structure noise is lowest, and a small pool eight tiles beside the
/// world's middle, where a new game spawns, so that flint lies near water at the start; and cliffs
/// along the lines where the middle structure noise crosses zero on high ground.
/// </summary>
public sealed class PlainsBiomeTileGenerator : IBiomeTileGenerator
{
    public static readonly PlainsBiomeTileGenerator Instance = new();

    private PlainsBiomeTileGenerator()
    {
    }

    public void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles)
    {
        var worldGenerator = WorldGeneratorContext.WorldGenerator;
        var ground = WorldTile.GroundType.Grass;
        if (worldGenerator.GroundValues4[i] < -0.55f && worldGenerator.GroundValuesHalf[i] > 0f)
        {
            ground = WorldTile.GroundType.Dirt;
        }
        else if (worldGenerator.GroundValues2[i] > 0.35f)
        {
            ground = WorldTile.GroundType.TallGrass;
        }

        var structure = WorldTile.StructureType.None;
        if (worldGenerator.StructureValues4[i] < -0.6f
            || Vector2.Distance(new Vector2(x, y), new Vector2(worldGenerator.Width / 2 + 8, worldGenerator.Height / 2)) < 3f)
        {
            structure = WorldTile.StructureType.Water;
        }
        else if (worldGenerator.StructureValues4[i] > 0.25f && MathF.Abs(worldGenerator.StructureValues2[i]) < 0.04f)
        {
            structure = WorldTile.StructureType.PlainsCliff;
        }

        tiles[x, y] = new WorldTile { Ground = ground, Structure = structure };
    }
}
