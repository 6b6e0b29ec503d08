/*
 * Bundles a biome id with its base data, which is looked up once from BiomeDataBase in the
 * constructor, plus public flags and variation choices; BaseData is the only field that is
 * read-only after construction.
 */
using ObteRa.Data.DataModels;
using ObteRa.Database;

namespace ObteRa.World.Generation.Biomes;

public class BiomeInstance
{
    public string BaseId;
    
    public readonly BiomeData BaseData;
    
    public bool Rocky;
    public bool Dry;
    
    public BiomeCliffVariation CliffVariation;
    public BiomeStoneVariation StoneVariation;
    public BiomeColorVariation BiomeColorVariation;

    public BiomeInstance(string baseId)
    {
        BaseId = baseId;
        BaseData = BiomeDataBase.GetBiomeDataOrDefault(baseId);
    }
}
