using ObteRa.Database;
using ObteRa.Entities;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public interface IBiomePoiGenerator
    {
        /// <summary>
        /// Scatters an individual poi based on the points of the biome
        /// </summary>
        void GeneratePoi(Point tilePosition);
    }
}
