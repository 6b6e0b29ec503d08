/*
 * Draws pit walls in two styles. RenderPitWall visits tiles whose structure has the PitWall flag
 * and builds a four-bit mask of sides that match its height, with the map edge counting as
 * matching. It then draws a wall frame from UpRules with extra rows below, adds inner corners
 * through DrawPitWallCorners, rings the tile with edge frames from the void ground rule, and
 * renders the tile's own autotile last. RenderDesertPit draws WallWater tiles from a second sheet,
 * choosing the frame by how many WallWater tiles stand directly above.
 */
using Calratec.Graphics.Batcher;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Models;
using System;

using static Shared.Models.WorldTile;
using static Calratec.World.AutoTile.AutoTiler;

using static Calratec.World.AutoTile.SpriteSheetExtensions;

namespace Calratec.World.AutoTile;

public static class AutoTilerPitWall
{
    public static readonly SpriteSheet PitWallSprite = Content.AutoMetalAndNormal("media/autotiles/watercliff", 16, 16);
    public static readonly SpriteSheet DesertPitWallSprite = Content.AutoMetalAndNormal("media/autotiles/pit_tiles", 16, 16);

    private const int Missing = -1;

    /// <summary>
    /// Wall frame for each four-bit side mask, where 1 is right, 2 below, 4 left and 8 above, each
    /// set when that side matches. Mask 15 is Missing and draws corners only.
    /// </summary>
    private static readonly int[] UpRules = [
        0b0111, 0b0101, 0b10000, 0b0000,
        0b0110, 0b110000, 0b0010, 0b0001,
        0b10001, 0b101100, 0b101111, 0b100100,
        0b101110, 0b101101, 0b100101, Missing
    ];

    /// <summary>
    /// Adds inner-corner pieces where two sides match but the diagonal between them differs; a
    /// diagonal off the map draws nothing. Upper corners also get up to two rows below, while lower
    /// corners get one piece.
    /// </summary>
    private static void DrawPitWallCorners(int x, int y, int xSize, int ySize, int mask, Batcher batch, int height, SpriteSheet sprite, sbyte[,] tileHeights, int xOffset, int yOffset)
    {
        if ((mask & 0b1100) == 0b1100)
        {
            if (x != 0 && y != 0 && tileHeights[x - 1, y - 1] != height)
            {
                // upper left
                DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), 3);
                // draw
                for (int i = 1; i < 3; ++i)
                {
                    // Each of the two rows is tested on its own against the map's bottom and the
                    // tile's height.
                    if ((y + i) < ySize)
                    {
                        if (tileHeights[x, y + i] == height)
                            DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset + i) * SharedGlobals.TileSize), 3 + (i * sprite.ColumnCount));
                    }
                }
            }
        }

        if ((mask & 0b1001) == 0b1001)
        {
            if (x != xSize - 1 && y != 0 && tileHeights[x + 1, y - 1] != height)
            {
                // upper right
                DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), 4);
                // draw
                for (int i = 1; i < 3; ++i)
                {
                    if ((y + i) < ySize)
                    {
                        if (tileHeights[x, y + i] == height)
                            DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset + i) * SharedGlobals.TileSize), 4 + (i * sprite.ColumnCount));
                    }
                }
            }
        }

        if ((mask & 0b0110) == 0b0110)
        {
            if (x != 0 && y != ySize - 1 && tileHeights[x - 1, y + 1] != height)
            {
                // lower left
                DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), 8);
            }
        }
        if ((mask & 0b0011) == 0b0011)
        {
            if (x != xSize - 1 && y != ySize - 1 && tileHeights[x + 1, y + 1] != height)
            {
                // lower right
                DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), 9);
            }
        }
    }

    public static void RenderPitWall(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize, int xOffset, int yOffset)
    {
        var sprite = PitWallSprite;

        // A void tile with no structure serves only to fetch the ground rule whose edge set and
        // HeightOrder are used for every wall.
        var tilePit = new WorldTile()
        {
            Ground = GroundType.Void,
            Structure = StructureType.None
        };

        var ruleData = ruleSet.GetGroundRuleFor(tilePit);
        var edgeSet = ruleData?.Edge8Set;
        var ht = ruleData == null ? 0 : ruleData.HeightOrder;

        for (int y = startY; y < endY; ++y)
        {
            for (int x = startX; x < endX; ++x)
            {
                if (TileDataBase.Structures[(int)tiles[x, y].Structure].Flags.HasFlags(StructureTileFlags.PitWall))
                {
                    var height = tileHeights[x, y];

                    var mask = 0;

                    // The map's edge counts as a matching side, so a wall in column 0 always has
                    // bit 4.
                    if (x == xSize - 1 || tileHeights[x + 1, y] == height)
                        mask |= 0b0001;

                    if (y == ySize - 1 || tileHeights[x, y + 1] == height)
                        mask |= 0b0010;

                    if (x == 0 || tileHeights[x - 1, y] == height)
                        mask |= 0b0100;

                    if (y == 0 || tileHeights[x, y - 1] == height)
                        mask |= 0b1000;

                    var frame = UpRules[mask];

                    if (frame == Missing)
                    {
                        DrawPitWallCorners(x, y, xSize, ySize, mask, batch, height, sprite, tileHeights, xOffset, yOffset);
                    }
                    else if (mask < 0b1000)
                    {
                        // When the tile above differs, this draws up to three rows below, stopping
                        // at the first tile of another height, then the frame on its own row, then
                        // the corners over it.
                        for (int yy = 1; yy < 4 && (y + yy) < ySize; ++yy)
                        {
                            if (tileHeights[x, y + yy] != height)
                                break;

                            DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset + yy) * SharedGlobals.TileSize), frame + (yy * sprite.ColumnCount));
                        }

                        DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), frame);
                        DrawPitWallCorners(x, y, xSize, ySize, mask, batch, height, sprite, tileHeights, xOffset, yOffset);
                    }
                    else
                    {
                        // When the tile above matches, the corners are drawn first and the frame
                        // over them.
                        DrawPitWallCorners(x, y, xSize, ySize, mask, batch, height, sprite, tileHeights, xOffset, yOffset);
                        DrawNoOffset(sprite, batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), frame);
                    }

                    // Draw the ring around it
                    if (mask > 0)
                    {
                        // MappingRules8 gives the four quarters for the mask; each quarter equal
                        // to 5 gets an edge frame at offset 0 or 8 within the tile.
                        var tileRule = MappingRules8[mask];
                        if (edgeSet != null)
                        {
                            var iceSheet = edgeSet.Sprite;
                            var iceFrames = edgeSet.TypeFrameLookup;
                            if (tileRule.TopLeft == 5)
                                Draw(x - xOffset, y - yOffset, 0, 0, batch, iceSheet, iceFrames[14]);
                            if (tileRule.TopRight == 5)
                                Draw(x - xOffset, y - yOffset, 8, 0, batch, iceSheet, iceFrames[14]);
                            if (tileRule.BottomLeft == 5)
                                Draw(x - xOffset, y - yOffset, 0, 8, batch, iceSheet, iceFrames[14]);
                            if (tileRule.BottomRight == 5)
                                Draw(x - xOffset, y - yOffset, 8, 8, batch, iceSheet, iceFrames[14]);
                        }
                    }

                    if (TileDataBase.Structures[(int)tiles[x, y].Structure].Flags.HasFlags(StructureTileFlags.PitWall))
                    {
                        // Finishes with the tile's own autotile, using the void ground rule's
                        // HeightOrder, or 0 when there is no rule.
                        AutoTiler.RenderTile(ruleSet, batch, tiles, x, y, xSize, ySize, xOffset, yOffset, ht);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws each WallWater tile in the range with frame 28 plus the count of WallWater tiles
    /// directly above it, at most 2.
    /// </summary>
    public static void RenderDesertPit(AutoTileRuleSet ruleSet, SpriteBatch batch, WorldTile[,] tiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize, int xOffset, int yOffset)
    {
        var sprite = DesertPitWallSprite;

        for (int y = startY; y < endY; ++y)
        {
            for (int x = startX; x < endX; ++x)
            {
                if (tiles[x, y].Structure == StructureType.WallWater)
                {
                    // Check verticaly up to 2 tiles, and set the frame based on how high this wall is
                    int type = 2;

                    // The top of the map counts as wall: at y 0, or at y 1 with wall above, type
                    // stays 2. A tile above with another structure gives 0, and one wall followed
                    // by another structure gives 1.
                    for (int i = 1; i <= 2; ++i)
                    {
                        var yy = y - i;
                        if (yy < 0)
                            break;
                        if (tiles[x, yy].Structure != StructureType.WallWater)
                        {
                            type = i - 1;
                            break;
                        }
                    }

                    sprite.DrawNoOffset(batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), 28 + type);
                }
            }
        }
    }
}
