using Shared.Models;

namespace ObteRa.World.Generation.BiomeGenerators;

/// <summary>
/// What the biomes' second passes share.
/// </summary>
public static class BiomeTileSecondPassHelper
{
    /// <summary>
    /// A tile of the structure with none of it around it (in the window of offsets low..high,
    /// left..right) becomes the replacement ground and structure; true when it did.
    /// </summary>
    public static bool FilterOutSingleTiles(uint x, uint y, WorldTile[,] tiles, WorldTile tile, WorldTile.StructureType structure,
        WorldTile.GroundType replacementGround, WorldTile.StructureType replacementStructure, int low, int high, int left, int right)
    {
        if (tile.Structure != structure)
        {
            return false;
        }

        for (int dy = low; dy < high; dy++)
        {
            for (int dx = left; dx < right; dx++)
            {
                if ((dx != 0 || dy != 0) && tiles[x + dx, y + dy].Structure == structure)
                {
                    return false;
                }
            }
        }

        tiles[x, y].Ground = replacementGround;
        tiles[x, y].Structure = replacementStructure;
        return true;
    }
}
