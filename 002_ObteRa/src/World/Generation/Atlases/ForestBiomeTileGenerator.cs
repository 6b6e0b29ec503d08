using ObteRa.World.Generation.BiomeGenerators;
using Shared.Models;

namespace ObteRa.World.Generation.Atlases;

/// <summary>
/// Forest: the ground of the plains, darker where the base ground noise is high, with the plains'
/// lakes and cliffs.
/// </summary>
public sealed class ForestBiomeTileGenerator : IBiomeTileGenerator
{
    public static readonly ForestBiomeTileGenerator Instance = new();

    private ForestBiomeTileGenerator()
    {
    }

    public void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles)
    {
        PlainsBiomeTileGenerator.Instance.SetWorldTile(x, y, i, tiles);
        if (tiles[x, y].Ground == WorldTile.GroundType.Grass && WorldGeneratorContext.WorldGenerator.GroundValues[i] > 0.2f)
        {
            tiles[x, y].Ground = WorldTile.GroundType.DarkBrownGrass;
        }
    }
}
