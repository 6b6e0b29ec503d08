/*
 * Three stone shapes a biome can use: square, round and edgy.
 */
namespace ObteRa.World.Generation.Biomes
{
    public enum BiomeStoneVariation : byte
    {
        Square,
        Round,
        Edgy,
    }
}
