using Microsoft.Xna.Framework;
using ObteRa.Game;

namespace ObteRa.World.Generation;

/// <summary>
/// The world generator's biome map alone, at a size and seed of its own, from the given config
/// (the debug view of the biomes draws it).
/// </summary>
public class BiomeGenerator(GameConfig config) : WorldGenerator
{
    public void GenerateBiomes(int width, int height, int seed)
    {
        config.WorldSize = new Point(width, height);
        config.WorldSeed = seed;
        GenerateBaseMaps(config);
    }
}
