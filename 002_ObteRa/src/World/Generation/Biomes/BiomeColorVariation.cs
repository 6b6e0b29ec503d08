/*
 * Four color variants a biome can take, stored in a byte.
 */
namespace ObteRa.World.Generation.Biomes
{
    public enum BiomeColorVariation : byte
    {
        Red,
        Yellow,
        Green,
        Blue,
    }
}
