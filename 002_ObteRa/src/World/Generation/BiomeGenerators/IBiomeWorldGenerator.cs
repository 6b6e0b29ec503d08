using Shared.Models;
using System.Collections.Generic;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public interface IBiomeTileGenerator
    {
        /// <summary>
        /// Called at each point in the noise map to determine if 
        /// </summary>
        void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles);
    }

    public interface IBiomeTileSecondPass
    {
        /// <summary>
        /// Points added to needsAnotherPass are visited again after this pass.
        /// </summary>
        void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles, List<(uint x, uint y)> needsAnotherPass);
    }
}
