/*
 * Three cliff shapes a biome can use: square, round and edgy.
 */
namespace ObteRa.World.Generation.Biomes
{
    public enum BiomeCliffVariation : byte
    {
        Square,
        Round,
        Edgy,
    }
}
