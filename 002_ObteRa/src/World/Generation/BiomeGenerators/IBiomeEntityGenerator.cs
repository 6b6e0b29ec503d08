using ObteRa.Database;
using ObteRa.Entities;

namespace ObteRa.World.Generation.BiomeGenerators;

public interface IBiomeEntityGenerator
{
    /// <summary>
    /// Called at each point in the noise map to determine if 
    /// </summary>
    void SpawnEntity(uint x, uint y, uint i, Vector2 position, float size);
}
