/*
 * Draws raised walls, cliffs and sunken pits for a rectangle of world tiles into a Batcher, using
 * sprite sets from each tile's structure rule. RenderSimpleWalls masks neighbours of equal height
 * and stacks a top frame and side faces. Both RenderCliffs overloads, for a range or for one tile,
 * hand each tile with a cliff set to DrawCliff, first for the set's extra rule and then for the
 * tile's own. DrawCliff masks the four corners touched by tiles that do not join, looks up a frame
 * by that mask and adds lower rows or pit bottoms. Screen rows are world rows minus the offsets,
 * times the tile size.
 */
using Calratec.Graphics.Batcher;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System.Linq;

using Shared;
using Shared.Models;
using static Shared.Models.WorldTile;

using static Calratec.World.AutoTile.SpriteSheetExtensions;
using Shared.Data;
using static Calratec.World.AutoTile.AutoTiler;
using DorleZa.Shared.Tiled;

namespace Calratec.World.AutoTile;

public static class AutoTilerCliffs
{
    /// <summary>
    /// Builds an eight-bit mask of same-height neighbours for each tile with a simple wall set. A
    /// positive CliffHeight lifts a top frame that many rows and, when the tile below differs,
    /// hangs side faces under it. A negative one draws faces downward when the tile above differs,
    /// and zero draws nothing.
    /// </summary>
    public static void RenderSimpleWalls(AutoTiler autoTiler, AutoTileRuleSet ruleSet, Batcher batch,
        WorldTile[,] tiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize, int xOffset, int yOffset)
    {
        var random = TileRandomHelper.Instance;
        for (int y = startY; y < endY; ++y)
        {
            for (int x = startX; x < endX; ++x)
            {
                var height = tileHeights[x, y];
                var tile = tiles[x, y];
                var structureType = tile.Structure;

                var ruleData = ruleSet.GetStructureRuleFor(tile);
                if (ruleData == null) continue;
                var wallSet = ruleData.SimpleWallSet;
                if (wallSet == null) continue;
                int cliffHeight = wallSet.CliffHeight;

                // Offsets run from -1 to 1 but stop at the map's edge, so off-map neighbours set
                // no bit.
                int xStart = -1;
                if (x == 0) xStart = 0;

                int xEnd = 2;
                if (x + 1 == xSize) xEnd = 1;

                int yStart = -1;
                if (y == 0) yStart = 0;

                int yEnd = 2;
                if (y + 1 == ySize) yEnd = 1;

                int mask = 0;

                for (int yy = yStart; yy < yEnd; ++yy)
                {
                    int y2 = y + yy;
                    for (int xx = xStart; xx < xEnd; ++xx)
                    {
                        int x2 = x + xx;
                        // xx + yy * 3 + 4 is the row-major index 0–8 into the 3×3 block; the
                        // centre entry is 0.
                        var maskValue = MappingRulesNeighbourSurroundingFlags[(xx + yy * 3) + 4];
                        if (maskValue != 0 && tileHeights[x2, y2] == height)
                            mask |= maskValue;
                    }
                }

                // Top:
                var sheet = wallSet.Sprite;
                // yOff counts rows above the tile: with y 10, yOffset 0 and CliffHeight 2 the top
                // is drawn on row 8.
                int yOff = yOffset + cliffHeight;
                int[] frames = wallSet.TopFrames;
                if (cliffHeight > 0)
                {
                    DrawNoOffset(sheet, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOff) * SharedGlobals.TileSize), frames[random.Next(frames.Length, x, y)]);
                    if ((mask & 2) != 2)
                    {
                        // A same-height tile below-left (32) or below-right (16) clears the left
                        // (4) or right (1) bit before the face set is chosen.
                        if ((mask & 32) == 32)
                            mask &= ~4;

                        if ((mask & 16) == 16)
                            mask &= ~1;

                        // Both sides at the same height gives SideMidFrames, only the right gives
                        // SideLeftFrames, only the left gives SideRightFrames, and neither gives
                        // SidePillarMidFrames.
                        if ((mask & 0b101) == 0b101) frames = wallSet.SideMidFrames;
                        else if ((mask & 0b001) == 0b001) frames = wallSet.SideLeftFrames;
                        else if ((mask & 0b100) == 0b100) frames = wallSet.SideRightFrames;
                        else frames = wallSet.SidePillarMidFrames;

                        int fr = frames[random.Next(frames.Length, x, y)];

                        // Each face steps one row down and one sheet row down; in the example
                        // above the faces fill rows 9 and 10.
                        for (int cl = 0; cl < cliffHeight; ++cl)
                        {
                            yOff--;

                            DrawNoOffset(sheet, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOff) * SharedGlobals.TileSize), fr);
                            fr += sheet.ColumnCount;
                        }
                    }
                }
                else
                {
                    if ((mask & 8) != 8)
                    {
                        if ((mask & 0b101) == 0b101) frames = wallSet.SideMidFrames;
                        else if ((mask & 0b001) == 0b001) frames = wallSet.SideLeftFrames;
                        else if ((mask & 0b100) == 0b100) frames = wallSet.SideRightFrames;
                        else frames = wallSet.SidePillarMidFrames;

                        int fr = frames[random.Next(frames.Length, x, y)];
                        var downHeight = -cliffHeight;
                        // Starts on the sheet row of the lowest face, because the loop walks
                        // upward.
                        fr += sheet.ColumnCount * (downHeight - 1);

                        for (int cl = 0; cl < downHeight; ++cl)
                        {
                            yOff++;
                            // faceRow is the world row being drawn. With CliffHeight -2, y 5 and
                            // yOffset 0, row 6 gets fr and then row 5 gets fr - ColumnCount, each
                            // only if that row is on the map and holds the same structure.
                            int faceRow = y + (downHeight - cl - 1);
                            if (faceRow < ySize && tiles[x, faceRow].Structure == structureType)
                                DrawNoOffset(sheet, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOff) * SharedGlobals.TileSize), fr);

                            fr -= sheet.ColumnCount;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draw some cliffs
    /// </summary>
    public static void RenderCliffs(AutoTileRuleSet ruleSet, Batcher batch,
        WorldTile[,] tiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize, int xOffset, int yOffset)
    {
        var random = TileRandomHelper.Instance;
        for (int y = startY; y < endY; ++y)
        {
            for (int x = startX; x < endX; ++x)
            {
                var tile = tiles[x, y];
                var ruleData = ruleSet.GetStructureRuleFor(tile);
                if (ruleData == null) continue;
                var cliffSet = ruleData.CliffSet;
                if (cliffSet == null) continue;

                var structureType = tile.Structure;

                // The extra rule is drawn first, with AlsoApplyRuleStructureType treated as
                // joined, so the tile's own cliff is submitted after it.
                var applyRule = cliffSet.AlsoApplyRule;
                if (applyRule != null)
                    DrawCliff(ruleSet, batch, tiles, xSize, ySize, xOffset, yOffset, applyRule, x, y, cliffSet.AlsoApplyRuleStructureType, random,ruleData);

                DrawCliff(ruleSet, batch, tiles, xSize, ySize, xOffset, yOffset, cliffSet, x, y, structureType, random,ruleData);
            }
        }
    }

    public static void RenderCliffs(AutoTileRuleSet ruleSet, Batcher batch,
        WorldTile[,] tiles, int x, int y, int xSize, int ySize, int xOffset, int yOffset)
    {
        var random = TileRandomHelper.Instance;
        var tile = tiles[x, y];

        var ruleData = ruleSet.GetStructureRuleFor(tile);
        if (ruleData == null) return;
        var cliffSet = ruleData.CliffSet;
        if (cliffSet == null) return;

        var structureType = tile.Structure;

        var applyRule = cliffSet.AlsoApplyRule;
        if (applyRule != null)
            DrawCliff(ruleSet, batch, tiles, xSize, ySize, xOffset, yOffset, applyRule, x, y, cliffSet.AlsoApplyRuleStructureType, random,ruleData);

        DrawCliff(ruleSet, batch, tiles, xSize, ySize, xOffset, yOffset, cliffSet, x, y, structureType, random,ruleData);
    }

    /// <summary>
    /// Marks the corner bits of each non-joining neighbour; the tile's structure, ConnectWith,
    /// ConnectWithExtra and off-map tiles all join. A raised cliff is lifted CliffHeight rows and
    /// may run back down to its own row. A pit draws its frame on its own row and a bottom
    /// CliffHeight rows lower.
    /// </summary>
    private static void DrawCliff(AutoTileRuleSet ruleSet, Batcher batch,
        WorldTile[,] tiles, int xSize, int ySize, int xOffset, int yOffset, AutoTileCliffSet cliffRule, int x, int y, StructureType tileStructure, 
        TileRandomHelper tileRandom, AutoTileRuleData rule)
    {
        var connectWith = cliffRule.ConnectWith;
        var extraConnectWith = cliffRule.ConnectWithExtra;
        var cliffHeight = cliffRule.CliffHeight;
        var pitLike = cliffRule.PitLike;
        var partialTileCliffs = cliffRule.PartialTileCliffs;

        int xStart = -1;
        if (x == 0) xStart = 0;

        int xEnd = 2;
        if (x + 1 == xSize) xEnd = 1;

        int yStart = -1;
        if (y == 0) yStart = 0;

        int yEnd = 2;
        if (y + 1 == ySize) yEnd = 1;

        int mask = 0;

        for (int yy = yStart; yy < yEnd; ++yy)
        {
            int y2 = y + yy;
            for (int xx = xStart; xx < xEnd; ++xx)
            {
                int x2 = x + xx;
                // Corner bits are 8 top-left, 1 top-right, 4 bottom-left and 2 bottom-right. A
                // side neighbour sets both corners it touches, so the tile above sets 9.
                var maskValue = MappingRulesDiagonalSurroundingFlags[(xx + yy * 3) + 4];
                if (maskValue != 0)
                {
                    var checkTile = tiles[x2, y2];
                    if (checkTile.Structure != tileStructure && checkTile.Structure != connectWith)
                    {
                        if (extraConnectWith == null || !extraConnectWith.Contains(checkTile.Structure))
                            mask |= maskValue;
                    }
                }
            }
        }

        var cliffFrameYOffset = yOffset;
        bool drawFullTop;
        if (!pitLike)
        {
            // If we are a cliff, then we are missing our corners sometimes.
            mask = (~mask).Mod(16); // invert
            // After inversion, set bits are joined corners, and drawFullTop tests bit number mask
            // of the constant. Mask 6 gives 1 << 6, which is absent there, so only the lifted
            // frame is drawn.
            drawFullTop = (((1 << mask) & 0b11111100111110) != 0);
            if (mask == 0)
                return;
        }
        else
        {
            // Dig the pit
            cliffFrameYOffset -= cliffHeight;
            // Pit masks stay uninverted. Without PartialTileCliffs, drawFullTop needs both bottom
            // corners joined, so mask 8 passes and mask 4 does not.
            drawFullTop = partialTileCliffs ? (((1 << mask) & 0b10111100100010) != 0) : (mask & (4 | 2)) == 0;

            // A pit tile with all corners joined draws only its bottom, and only when the tile
            // CliffHeight rows below is on the map with the same structure.
            if (mask == 0)
            {
                // Draw the pit bottom
                if ((y + cliffHeight) < ySize && tiles[x, y + cliffHeight].Structure == tileStructure)
                {
                    var frame = cliffRule.PitBottomFrames[tileRandom.Next(cliffRule.PitBottomFrames.Length, x, y)];
                    var index = cliffFrameYOffset - 0;

                    var sheet = cliffRule.PitBottomSheet;

                    DrawNoOffset(sheet, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - index) * SharedGlobals.TileSize), frame);
                }
                return;
            }
        }

        // Raised cliffs end at yOffset + CliffHeight. Pits are back at yOffset, so their frame
        // sits on their own row.
        cliffFrameYOffset += cliffHeight;

        var sheet2 = cliffRule.Sprite;
        var frame2 = cliffRule.DiagonalRuleLookup[mask].GetFrame(x, y);
        DrawNoOffset(sheet2, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - cliffFrameYOffset) * SharedGlobals.TileSize), frame2);
        if (pitLike)
        {
            //  Draw the top bit of ground
            if (cliffRule.DrawBordersOnTopOfPit)
            {
                AutoTiler.RenderTile(ruleSet, batch, tiles, x, y, xSize, ySize, xOffset, yOffset, rule.HeightOrder);
            }

            bool drawBottomTile = false;
            if (partialTileCliffs || drawFullTop)
                drawBottomTile = true;

            if (drawBottomTile)
            {
                // Draw the bottom of the pit
                if ((y + cliffHeight) < ySize && tiles[x, y + cliffHeight].Structure == tileStructure)
                {
                    var frame = cliffRule.PitBottomFrames[tileRandom.Next(cliffRule.PitBottomFrames.Length, x, y)];
                    // This is the same row as the enclosed-pit bottom above: CliffHeight rows
                    // below the tile.
                    var index = cliffFrameYOffset - cliffHeight;

                    var sheet = cliffRule.PitBottomSheet;

                    DrawNoOffset(sheet, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - index) * SharedGlobals.TileSize), frame);
                }
            }
        }

        if (drawFullTop)
        {
            cliffFrameYOffset--;
            DrawNoOffset(sheet2, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - cliffFrameYOffset) * SharedGlobals.TileSize), frame2 + sheet2.ColumnCount);

            if (!pitLike)
            {
                // Draw underneath top cliff
                for (int i = 2; i <= cliffHeight; ++i)
                {
                    // With CliffHeight 2, y 10 and yOffset 0 the frames fill rows 8, 9 and 10,
                    // ending on the tile's own row.
                    cliffFrameYOffset--;
                    DrawNoOffset(sheet2, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - cliffFrameYOffset) * SharedGlobals.TileSize), frame2 + sheet2.ColumnCount * i);
                }
            }
            else
            {
                // Draw underneath top cliff
                for (int i = 2; i <= cliffHeight; ++i)
                {
                    cliffFrameYOffset--;
                    // yy is this draw's world row; the loop stops at the first row that is off the
                    // map or holds another structure.
                    var yy = y + i;
                    if (yy >= ySize || tiles[x, yy].Structure != tileStructure)
                        break; // End early, offsets might don't line up

                    DrawNoOffset(sheet2, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - cliffFrameYOffset) * SharedGlobals.TileSize), frame2 + sheet2.ColumnCount * i);
                }
            }
        }
    }

    /// <summary>
    /// Corner bits for each 3×3 neighbour in row-major order, as read by DrawCliff.
    /// </summary>
    public static readonly int[] MappingRulesDiagonalSurroundingFlags = [8, 9, 1, 12, 0, 3, 4, 6, 2];
    /// <summary>
    /// One bit per 3×3 neighbour in row-major order: 64, 8 and 128 above, 4 and 1 to the left and
    /// right, and 32, 2 and 16 below.
    /// </summary>
    public static readonly int[] MappingRulesNeighbourSurroundingFlags = [64, 8, 128, 4, 0, 1, 32, 2, 16];
}
