/*
 * Inspects a desert tile's clamped 3x3 neighbourhood through two helper checks, then sets
 * deep-water ground under a Rock3 tile if neither check ends processing.
 */
using Shared.Models;
using System.Collections.Generic;

namespace ObteRa.World.Generation.BiomeGenerators
{
    public sealed class DesertTileSecondPass : IBiomeTileSecondPass
    {
        /// <summary>
        /// Single shared instance; the private constructor prevents others.
        /// </summary>
        public static readonly DesertTileSecondPass Instance = new DesertTileSecondPass(); private DesertTileSecondPass() { }
        public void SetWorldTile(uint x, uint y, uint i, WorldTile[,] tiles, List<(uint x, uint y)> needsAnotherPass)
        {
            int m = WorldGeneratorContext.WorldGenerator.Width;
            int n = WorldGeneratorContext.WorldGenerator.Height;

            // Offsets give a window [left, right) by [low, high) clamped to the map, e.g. x=0
            // gives left=0, x=m-1 gives right=1.
            int left = -1;
            if (x + left < 0) left = -(int)x;

            int right = 2;
            if (x + right - 1 >= m) right = m - (int)(x);

            int low = -1;
            if (y + low < 0) low = -(int)y;

            int high = 2;
            if (y + high - 1 >= n) high = n - (int)(y);

            WorldTile tile = tiles[x, y];
            // A true result returns immediately, so the Boulder check and water step are skipped.
            if (BiomeTileSecondPassHelper.FilterOutSingleTiles(x, y, tiles, tile, WorldTile.StructureType.Rock3, WorldTile.GroundType.Sand, WorldTile.StructureType.Empty, low, high, left, right)) return;
            if (BiomeTileSecondPassHelper.FilterOutSingleTiles(x, y, tiles, tile, WorldTile.StructureType.Boulder, WorldTile.GroundType.Sand, WorldTile.StructureType.Empty, low, high, left, right)) return;
            // Reached only when both helper calls return false.
            if (tile.Structure == WorldTile.StructureType.Rock3) tiles[x, y].Ground = WorldTile.GroundType.DeepWater;
        }
    }
}
