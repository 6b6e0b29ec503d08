/*
 * Places a biome instance at a 2D center point.
 */
using ObteRa.World.Generation.Biomes;

namespace ObteRa.World.Generation;

public struct BiomePlacement
{
    public BiomeInstance Biome;
    public Vector2 Center;
}
