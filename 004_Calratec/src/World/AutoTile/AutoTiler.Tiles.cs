using Calratec.Graphics.Batcher;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Models;

namespace Calratec.World.AutoTile;

public partial class AutoTiler
{
    /// <summary>
    /// Draws a frame of the sheet with its normal and metal maps at position, no sheet offset.
    /// </summary>
    public static void DrawNoOffset(SpriteSheet sprite, Batcher batch, Point position, int frame)
    {
        SpriteSheetExtensions.DrawNoOffset(sprite, batch, position, frame);
    }

    /// <summary>
    /// The sides of the tile whose neighbour passes the test, as the 16-tile sheets count them:
    /// right 1, bottom 2, left 4, top 8. The map's edge counts as joining.
    /// </summary>
    private static int SideMask(WorldTile[,] tiles, int x, int y, int ly, int ry, int lx, int rx, Func<WorldTile, bool> joins)
    {
        var mask = 0;
        if (rx < 2 || joins(tiles[x + 1, y])) mask |= 1;
        if (ry < 2 || joins(tiles[x, y + 1])) mask |= 2;
        if (lx > -1 || joins(tiles[x - 1, y])) mask |= 4;
        if (ly > -1 || joins(tiles[x, y - 1])) mask |= 8;
        return mask;
    }

    /// <summary>
    /// The corners of the tile (1, 2, 4, 8) that every tile around them passes the test; the
    /// map's edge counts as passing.
    /// </summary>
    private static int CornerMask(WorldTile[,] tiles, int x, int y, int ly, int ry, int lx, int rx, Func<WorldTile, bool> joins)
    {
        var mask = 15;
        for (var i = -1; i <= 1; i++)
        {
            for (var j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0) continue;
                if (i < ly || i >= ry || j < lx || j >= rx) continue;
                if (!joins(tiles[x + j, y + i]))
                {
                    mask &= ~MappingRulesDiagonalSurroundingFlags[(i + 1) * 3 + j + 1];
                }
            }
        }

        return mask;
    }

    /// <summary>
    /// Draws the tile's own ground: the whole piece of a corners-and-sides set, the piece of the
    /// sides that join the same ground otherwise, the inner quarters of an edge set, then a
    /// detail now and then. minHeight becomes the ground's height order, so only higher grounds
    /// spill over it.
    /// </summary>
    private static void DrawTileGround(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, int x, int y, ref float minHeight, WorldTile worldTile, int drawX, int drawY, int ly, int ry, int lx, int rx)
    {
        var rule = ruleSet.GetGroundRuleFor(worldTile);
        if (rule == null) return;

        minHeight = Math.Max(minHeight, rule.HeightOrder);

        var tile16Set = rule.Tile16Set;
        if (tile16Set != null)
        {
            var ground = worldTile.Ground;
            var mask = tile16Set.Type switch
            {
                AutoTile16TileSet.AutoTile16TileType.CornersAndSides => 0,
                AutoTile16TileSet.AutoTile16TileType.AntiCorner => CornerMask(tiles, x, y, ly, ry, lx, rx, t => t.Ground == ground),
                _ => SideMask(tiles, x, y, ly, ry, lx, rx, t => t.Ground == ground),
            };
            Draw(batch, tile16Set, x, y, drawX, drawY, mask);
        }
        else if (rule.Edge8Set is { } edge8Set)
        {
            // Type 4 is the inner quarter of an edge set.
            var inner = edge8Set.TypeFrameLookup[4];
            Draw(drawX, drawY, 0, 0, batch, edge8Set.Sprite, inner);
            Draw(drawX, drawY, 8, 0, batch, edge8Set.Sprite, inner);
            Draw(drawX, drawY, 0, 8, batch, edge8Set.Sprite, inner);
            Draw(drawX, drawY, 8, 8, batch, edge8Set.Sprite, inner);
        }

        if (rule.Detail16Set != null)
        {
            DrawDetail16Tile(batch, x, y, drawX, drawY, rule.Detail16Set);
        }
    }

    /// <summary>
    /// Draws the tile's structure when a 16-tile set draws it (cliffs, pits and walls are drawn by
    /// their own passes, tall trees after all tiles): the piece of the sides, or of the corners,
    /// that join the same structure, then a detail now and then.
    /// </summary>
    private static void DrawTileStructure(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, int x, int y, WorldTile worldTile, int drawX, int drawY, int ly, int ry, int lx, int rx)
    {
        if (worldTile.Structure == WorldTile.StructureType.None) return;

        var rule = ruleSet.GetStructureRuleFor(worldTile);
        if (rule == null || IsTallTree(worldTile.Structure)) return;

        var tile16Set = rule.Tile16Set;
        if (tile16Set != null)
        {
            var structure = worldTile.Structure;
            var mask = tile16Set.Type == AutoTile16TileSet.AutoTile16TileType.AntiCorner
                ? CornerMask(tiles, x, y, ly, ry, lx, rx, t => t.Structure == structure)
                : SideMask(tiles, x, y, ly, ry, lx, rx, t => t.Structure == structure);
            Draw(batch, tile16Set, x, y, drawX, drawY, mask);
        }

        if (rule.Detail16Set != null)
        {
            DrawDetail16Tile(batch, x, y, drawX, drawY, rule.Detail16Set);
        }
    }

    internal static bool IsTallTree(WorldTile.StructureType structure)
    {
        return structure is WorldTile.StructureType.TallTreeLeft or WorldTile.StructureType.TallTreeRight or WorldTile.StructureType.TallTreeBush;
    }
}
