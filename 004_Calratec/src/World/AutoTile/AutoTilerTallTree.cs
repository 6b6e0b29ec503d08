using Calratec.Graphics.Batcher;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models;

namespace Calratec.World.AutoTile;

public static class AutoTilerTallTree
{
    /// <summary>
    /// Centre entry 15 means the tile itself sets all four corners.
    /// </summary>
    private static readonly int[] MappingRulesDiagonalSurroundingFlags = [8, 9, 1, 12, 15, 3, 4, 6, 2];

    /// <summary>
    /// Draws the tall trees of the range after every tile's ground, so their crowns lie over the
    /// neighbouring tiles: each tree tile shows the piece of its corner set for the corners that
    /// all tiles around them share (any tall tree joins any other), raised by the tile's height.
    /// </summary>
    public static void RenderTallTree(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, sbyte[,] tileHeights,
        int startX, int startY, int endX, int endY, int xSize, int ySize, int xOffset, int yOffset)
    {
        for (var y = startY; y < endY; y++)
        {
            for (var x = startX; x < endX; x++)
            {
                var tile = tiles[x, y];
                if (!AutoTiler.IsTallTree(tile.Structure)) continue;

                var tile16Set = ruleSet.GetStructureRuleFor(tile)?.Tile16Set;
                if (tile16Set == null) continue;

                var mask = 0;
                for (var i = -1; i <= 1; i++)
                {
                    for (var j = -1; j <= 1; j++)
                    {
                        var x2 = x + j;
                        var y2 = y + i;
                        // The map's edge joins.
                        if (x2 < 0 || y2 < 0 || x2 >= xSize || y2 >= ySize || AutoTiler.IsTallTree(tiles[x2, y2].Structure))
                        {
                            continue;
                        }

                        mask |= MappingRulesDiagonalSurroundingFlags[(i + 1) * 3 + j + 1];
                    }
                }

                // The corners joined by all tiles around them.
                mask = ~mask & 15;
                var pattern = tile16Set.MaskLookup[mask];
                if (pattern.PatternMode == MultiTilePattern.Mode.None) continue;

                var lift = tileHeights[x, y] * SharedGlobals.TileSize;
                AutoTiler.DrawNoOffset(tile16Set.Sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize - lift), pattern.GetFrame(x, y));
            }
        }
    }
}
