/*
 * Supplies one shared tile generator with no rules of its own: SetWorldTile passes x, y, i and the
 * tile grid straight to ForestBiomeTileGenerator.Instance.
 */
using ObteRa.World.Generation.Atlases;
using Shared.Models;

namespace ObteRa.World.Generation.BiomeGenerators;

public sealed class AutumnForestBiomeTileGenerator : IBiomeTileGenerator
{
    private AutumnForestBiomeTileGenerator() {}

    public static readonly AutumnForestBiomeTileGenerator Instance = new();
    
    public void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles)
    {
        ForestBiomeTileGenerator.Instance.SetWorldTile(x, y, i, tiles);
    }
}
