/*
 * Draws a rectangle of world tiles into three render targets at once (colour, normals and metal)
 * through the shared multi-texture batcher. RenderAll binds the targets held in MultiTargetBinding
 * and clamps the range. For each tile it draws the ground, the borders that neighbours spill onto
 * it and its structure through RenderTile, plus cliffs. Whole-area passes for flowers, single
 * splashes, tall trees, pit walls and simple walls follow, then the batch ends and the targets are
 * unbound. A static constructor precomputes a 256-entry table that turns a neighbour mask into
 * keys for 16-tile sheets, and a 64×64 grid of blue noise points for plant placement. Border
 * drawing passes its state through the static scratch arrays SurroundingRules and
 * SurroundingMasks, so gathering and drawing for one tile must finish before the next tile starts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Calratec.Graphics.Batcher;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Tiled;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Models;
using NoiseHelper = ObteRa.Helpers.PerlinNoiseHelper;

namespace Calratec.World.AutoTile
{
    public partial class AutoTiler
    {
        /// <summary>
        /// Shared helper behind every Random.Next, NextFloat and NextAntiRepeat call in this class,
        /// including the Draw helpers that pick a frame from a list; callers pass tile-derived
        /// coordinates as the key.
        /// </summary>
        public static readonly TileRandomHelper Random = TileRandomHelper.Instance;

        /// <summary>
        /// Indexed by the four side bits of a neighbour mask (1 right, 2 below, 4 left, 8 above, as
        /// set through MappingRulesSurroundingFlags). Each entry names, for each 8×8 quadrant of a
        /// tile, which list in AutoTile8EdgeSet.TypeFrameLookup to draw from. Here 5 marks a
        /// quadrant with no bordering side, 0, 1, 2 and 3 a left, top, right or bottom edge, and 6
        /// to 9 a quadrant where two sides meet. Example: mask 9 (right and above) gives TopLeft 1,
        /// TopRight 9, BottomLeft 5, BottomRight 2.
        /// </summary>
        public static readonly AutoTile8TileRule[] MappingRules8 = new AutoTile8TileRule[16]
        {
            new AutoTile8TileRule
            {
                // Entry 0: no side touches the rule, so every quadrant uses list 5 and only the
                // separately drawn inner-corner pieces add to it.
                TopLeft = 5,
                TopRight = 5,
                BottomLeft = 5,
                BottomRight = 5
            },
            new AutoTile8TileRule
            {
                TopLeft = 5,
                TopRight = 2,
                BottomLeft = 5,
                BottomRight = 2
            },
            new AutoTile8TileRule
            {
                TopLeft = 5,
                TopRight = 5,
                BottomLeft = 3,
                BottomRight = 3
            },
            new AutoTile8TileRule
            {
                TopLeft = 5,
                TopRight = 2,
                BottomLeft = 3,
                BottomRight = 6
            },
            new AutoTile8TileRule
            {
                TopLeft = 0,
                TopRight = 5,
                BottomLeft = 0,
                BottomRight = 5
            },
            new AutoTile8TileRule
            {
                TopLeft = 0,
                TopRight = 2,
                BottomLeft = 0,
                BottomRight = 2
            },
            new AutoTile8TileRule
            {
                TopLeft = 0,
                TopRight = 5,
                BottomLeft = 7,
                BottomRight = 3
            },
            new AutoTile8TileRule
            {
                TopLeft = 0,
                TopRight = 2,
                BottomLeft = 7,
                BottomRight = 6
            },
            new AutoTile8TileRule
            {
                TopLeft = 1,
                TopRight = 1,
                BottomLeft = 5,
                BottomRight = 5
            },
            new AutoTile8TileRule
            {
                TopLeft = 1,
                TopRight = 9,
                BottomLeft = 5,
                BottomRight = 2
            },
            new AutoTile8TileRule
            {
                TopLeft = 1,
                TopRight = 1,
                BottomLeft = 3,
                BottomRight = 3
            },
            new AutoTile8TileRule
            {
                TopLeft = 1,
                TopRight = 9,
                BottomLeft = 3,
                BottomRight = 6
            },
            new AutoTile8TileRule
            {
                TopLeft = 8,
                TopRight = 1,
                BottomLeft = 0,
                BottomRight = 5
            },
            new AutoTile8TileRule
            {
                TopLeft = 8,
                TopRight = 9,
                BottomLeft = 0,
                BottomRight = 2
            },
            new AutoTile8TileRule
            {
                TopLeft = 8,
                TopRight = 1,
                BottomLeft = 7,
                BottomRight = 3
            },
            new AutoTile8TileRule
            {
                TopLeft = 8,
                TopRight = 9,
                BottomLeft = 7,
                BottomRight = 6
            }
        };

        /// <summary>
        /// Scratch slots for the distinct rules found around the tile being bordered, filled from
        /// slot 0 by CheckSurroundRule with the count kept in the caller's ruleCount. Eight
        /// neighbours with at most a ground rule and a structure rule each give at most 16 distinct
        /// rules, matching the length.
        /// </summary>
        private static readonly AutoTileRuleData[] SurroundingRules = new AutoTileRuleData[16];

        /// <summary>
        /// Neighbour bit mask for the rule in the same slot of SurroundingRules, built by OR-ing
        /// one bit per neighbour that carries that rule. Only the first ruleCount slots are
        /// meaningful; later slots keep values from earlier tiles.
        /// </summary>
        private static readonly int[] SurroundingMasks = new int[16];

        /// <summary>
        /// Maps a neighbour offset to its mask bit, indexed by dx + dy * 3 + 4 in row order from
        /// the top-left: top-left 128, above 8, top-right 16, left 4, centre 0, right 1,
        /// bottom-left 64, below 2, bottom-right 32. The low four bits are sides and the high four
        /// corners, the layout MappingRules8 and SurroundingMaskTo20TileSheetMask expect.
        /// </summary>
        private static readonly int[] MappingRulesSurroundingFlags = new int[9]
        {
            128, 8, 16, 4, 0, 1, 64, 2, 32
        };

        private static readonly int[] MappingRulesDiagonalSurroundingFlags = new int[9]
        {
            8, 9, 1, 12, 15, 3, 4, 6, 2
        };

        /// <summary>
        /// One key array per 8-bit neighbour mask, filled by
        /// PreCalculateMappingRulesSurroundingTo20TileSheet; each key indexes
        /// AutoTile16TileSet.MaskLookup and one sprite is drawn per key.
        /// </summary>
        private static readonly int[][] SurroundingMaskTo20TileSheetMask = new int[256][];

        private static readonly int[] CheckJoiningCorner16Mask = new int[16]
        {
            0, 0, 0, 32, 0, 0, 64, 96, 0, 16,
            0, 48, 128, 144, 192, 240
        };

        /// <summary>
        /// Indexed by a set of side bits; each value is the set of corners those sides touch, with
        /// corner bits 1 top-right, 2 bottom-right, 4 bottom-left, 8 top-left. Example: right alone
        /// (1) touches top-right and bottom-right, giving 3; right and below (3) give 7.
        /// </summary>
        private static readonly int[] SurroundingAdjacentsToCornersMap = new int[16]
        {
            0, 3, 6, 7, 12, 15, 14, 15, 9, 11,
            15, 15, 13, 15, 15, 15
        };

        /// <summary>
        /// Raw points from the blue noise generator over a 512×512 area, each with its value;
        /// cleared and refilled by GenerateBlueNoisePoints.
        /// </summary>
        private static List<(Vector2 position, float value)> BlueNoisePoints = new List<(Vector2, float)>();

        /// <summary>
        /// Points bucketed into 8-unit cells, giving a 64×64 grid in which each cell stands for one
        /// tile and holds each point's fractional position inside it (0 to 1) plus a random value.
        /// Cells without points stay null, and DrawFlowersNew wraps tile coordinates into the grid,
        /// so the pattern repeats every 64 tiles.
        /// </summary>
        private static List<(Vector2 offset, float value)>[,] BlueNoisePointsGrid;

        /// <summary>
        /// Makes RenderFlowers use DrawFlowersOld instead of DrawFlowersNew; being static, it
        /// applies to every AutoTiler at once.
        /// </summary>
        public static bool UseOldFlowers = false;

        /// <summary>
        /// Static and shared by all instances: slot 0 holds the colour target, 1 the normals and 2
        /// the metal target, as both public RenderAll overloads fill it before the private
        /// RenderAll binds it.
        /// </summary>
        private static readonly RenderTargetBinding[] MultiTargetBinding = new RenderTargetBinding[3];

        /// <summary>
        /// Created and reloaded in the constructor; the static rendering helpers receive it as a
        /// parameter.
        /// </summary>
        public readonly AutoTileRuleSet RuleSet;

        /// <summary>
        /// 16×16 frames; DrawFlowersOld picks flower frames here by density band, plus a column for
        /// dirt or wood.
        /// </summary>
        public SpriteSheet FlowerSheet = DorleZa.Shared.Content.AutoMetalAndNormal("media/sprites/flora/white_flowers", 16, 16, default(Vector2), true);

        /// <summary>
        /// 16×16 frames; DrawFlowersOld uses frames 19 to 21 from here for the strongly negative
        /// noise bands on dirt.
        /// </summary>
        public SpriteSheet PlantSheet = DorleZa.Shared.Content.AutoMetalAndNormal("media/tiles/plants_herbs_mushrooms", 16, 16, default(Vector2), true);

        /// <summary>
        /// Reusable density noise buffer for the padded flower area, row-major with the area width
        /// as stride; it only grows, so its length can exceed the area in use.
        /// </summary>
        private float[] _flowerNoiseArray = Array.Empty<float>();

        /// <summary>
        /// Variation noise with the same layout and size as _flowerNoiseArray, reallocated together
        /// with it.
        /// </summary>
        private float[] _flowerVariationNoiseArray = Array.Empty<float>();

        /// <summary>
        /// 16×16 flower frames for DrawFlowersNew; row 0 serves grass and row 1 wood, reached by
        /// adding ColumnCount.
        /// </summary>
        public SpriteSheet FlowerSheet2 = DorleZa.Shared.Content.AutoMetalAndNormal("media/sprites/flora/tiny_flowers", 16, 16, default(Vector2), true);

        /// <summary>
        /// 16×16 plant frames for DrawFlowersNew: frames 0 to 3 for the densest spots and 4 to 7
        /// otherwise, with the row chosen by ground.
        /// </summary>
        public SpriteSheet PlantSheet2 = DorleZa.Shared.Content.AutoMetalAndNormal("media/sprites/flora/tiny_ground_leaves", 16, 16, default(Vector2), true);

        /// <summary>
        /// 32×32 big plant frames for DrawFlowersNew, drawn 16 pixels up and left so they centre on
        /// their point.
        /// </summary>
        public SpriteSheet BigPlantSheet2 = DorleZa.Shared.Content.AutoMetalAndNormal("media/sprites/flora/ground_plants", 32, 32, default(Vector2), true);

        /// <summary>
        /// Builds both static tables once, before any instance or static member is used; neither
        /// builder reads the other's output.
        /// </summary>
        static AutoTiler()
        {
            PreCalculateMappingRulesSurroundingTo20TileSheet();
            GenerateBlueNoisePoints();
        }

        public AutoTiler()
        {
            // The rule set is loaded right away, so RenderAll can use it as soon as construction
            // returns.
            RuleSet = new AutoTileRuleSet();
            RuleSet.Reload();
        }

        /// <summary>
        /// Rebuilds BlueNoisePoints and BlueNoisePointsGrid from scratch; calling it again after
        /// startup replaces the grid DrawFlowersNew reads.
        /// </summary>
        public static void GenerateBlueNoisePoints()
        {
            BlueNoisePoints.Clear();
            // The generator gets this constant seed on every call, while the per-point values come
            // from the unseeded System.Random below and can differ between runs.
            int seed = 1811144480;
            BlueNoiseGenerator.Generate4(512f, 512f, new float[3] { 2f, 2f, 2f }, BlueNoisePoints, seed, true);
            // Spacing 2 gives cellSize 16 / 2 = 8 units per cell and gridSize 512 / 8 = 64 cells
            // per side.
            int spacing = 2;
            int cellSize = 16 / spacing;
            int gridSize = 512 / cellSize;
            BlueNoisePointsGrid = new List<(Vector2 offset, float value)>[gridSize, gridSize];
            System.Random random = new System.Random();
            foreach (var blueNoisePoint in BlueNoisePoints)
            {
                Vector2 position = blueNoisePoint.position;
                // Example: a point at (100, 37.6) divides to (12.5, 4.7), lands in cell (12, 4)
                // and stores the fraction (0.5, 0.7).
                Vector2 offset = position / cellSize;
                Point cell = offset.ToPoint();
                offset -= cell.ToVector2();
                List<(Vector2 offset, float value)> cellPoints = BlueNoisePointsGrid[cell.X, cell.Y];
                // Cells are created on first use, so a cell that receives no point stays null.
                if (cellPoints == null)
                {
                    cellPoints = (BlueNoisePointsGrid[cell.X, cell.Y] = new List<(Vector2 offset, float value)>());
                }
                cellPoints.Add((offset, random.NextSingle()));
            }
        }

        /// <summary>
        /// Binds the chunk's own ground, normal and metal targets, then renders into them.
        /// </summary>
        public void RenderAll(WorldChunk chunk, WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int offsetX, int offsetY)
        {
            MultiTargetBinding[0] = chunk.GroundRender;
            MultiTargetBinding[1] = chunk.GroundNormalRender;
            MultiTargetBinding[2] = chunk.GroundMetalRender;
            RenderAll(worldTiles, tileHeights, startX, startY, endX, endY, offsetX, offsetY);
        }

        /// <summary>
        /// Same as the chunk overload but with caller-supplied targets, in the same colour, normal,
        /// metal order.
        /// </summary>
        public void RenderAll(WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int offsetX, int offsetY, RenderTarget2D texture, RenderTarget2D normals, RenderTarget2D metal)
        {
            MultiTargetBinding[0] = texture;
            MultiTargetBinding[1] = normals;
            MultiTargetBinding[2] = metal;
            RenderAll(worldTiles, tileHeights, startX, startY, endX, endY, offsetX, offsetY);
        }

        /// <summary>
        /// Clamps the range, binds all three targets and draws everything in one batch. The
        /// per-tile loop runs ground, borders, structure and cliffs tile by tile in row order; each
        /// later pass covers the whole range, so its sprites land on top of everything from the
        /// loop. The render target is reset to null at the end.
        /// </summary>
        private void RenderAll(WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int offsetX, int offsetY)
        {
            int width = worldTiles.GetLength(0);
            int height = worldTiles.GetLength(1);
            // Example: in a 32-wide grid, startX -5 and endX 40 run columns 0 to 31. endX is
            // exclusive and at least 1, so startX 0 with endX 0 still renders column 0.
            startX = Math.Clamp(startX, 0, width - 1);
            startY = Math.Clamp(startY, 0, height - 1);
            endX = Math.Clamp(endX, 1, width);
            endY = Math.Clamp(endY, 1, height);
            GraphicsDevice graphicsDevice = Globals.GraphicsDevice;
            graphicsDevice.SetRenderTargets(MultiTargetBinding);
            Batcher batcherMultiTexture = Globals.BatcherMultiTexture;
            // Rounding is switched off on the shared batcher before Begin and stays off after this
            // method returns.
            batcherMultiTexture.ShouldRoundDestinations = false;
            batcherMultiTexture.Begin(Globals.NonPreMultipliedAddAlpha, SamplerState.PointClamp, null, null);
            for (int i = startY; i < endY; i++)
            {
                for (int j = startX; j < endX; j++)
                {
                    // float.MinValue as the floor lets every neighbour rule above it spill a
                    // border unless DrawTileGround changes the floor.
                    RenderTile(RuleSet, batcherMultiTexture, worldTiles, j, i, width, height, offsetX, offsetY, float.MinValue);
                    AutoTilerCliffs.RenderCliffs(RuleSet, batcherMultiTexture, worldTiles, j, i, width, height, offsetX, offsetY);
                }
            }
            RenderFlowers(worldTiles, startX, startY, endX, endY, offsetX, offsetY, batcherMultiTexture);
            RenderSingleSplashes(RuleSet, batcherMultiTexture, worldTiles, startX, startY, endX, endY, width, height, offsetX, offsetY);
            AutoTilerTallTree.RenderTallTree(RuleSet, batcherMultiTexture, worldTiles, tileHeights, startX, startY, endX, endY, width, height, offsetX, offsetY);
            AutoTilerPitWall.RenderPitWall(RuleSet, batcherMultiTexture, worldTiles, tileHeights, startX, startY, endX, endY, width, height, offsetX, offsetY);
            AutoTilerCliffs.RenderSimpleWalls(this, RuleSet, batcherMultiTexture, worldTiles, tileHeights, startX, startY, endX, endY, width, height, offsetX, offsetY);
            batcherMultiTexture.End();
            graphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Scatters lone splashes of a different ground onto plain tiles. A coordinate hash filters
        /// out most tiles. Each survivor aims at a random nearby point, and if that point holds
        /// another ground that does not already touch this tile side-on, it draws that ground's
        /// splash frame on this tile, provided the target ranks at least as high.
        /// </summary>
        private void RenderSingleSplashes(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, int startX, int startY, int endX, int endY, int xSize, int ySize, int xOffset, int yOffset)
        {
            for (int i = startY; i < endY; i++)
            {
                for (int j = startX; j < endX; j++)
                {
                    // C# binds + before ^, so the keys are (j + 152132) ^ 45719 and (i + 79139) ^
                    // 88711; tiles whose value is above the threshold get no splash.
                    if (Random.Next(j + 152132 ^ 45719, i + 79139 ^ 88711) > 858993459)
                    {
                        continue;
                    }
                    WorldTile tile = tiles[j, i];
                    // Tiles with any structure never get a splash.
                    if (tile.Structure != WorldTile.StructureType.None)
                    {
                        continue;
                    }
                    int drawX = j - xOffset;
                    int drawY = i - yOffset;
                    AutoTileRuleData groundRule = RuleSet.GetGroundRuleFor(tile, 0);
                    if (groundRule == null)
                    {
                        continue;
                    }
                    // The target lies NextFloat × 2 + 1.45 tiles from the tile centre, in a
                    // direction of NextFloat × 2π.
                    float angle = Random.NextFloat(j, i) * ((float)Math.PI * 2f);
                    float distance = Random.NextFloat(j, i) * 2f + 1.45f;
                    Vector2 target = new Vector2(j + 0.5f, i + 0.5f) + VectorExtension.AngleToVector(angle) * distance;
                    Point point = target.ToPoint();
                    // Clamping keeps targets near the edge on the grid; a clamped target can end
                    // up closer than the chosen distance.
                    if (point.X < 0)
                    {
                        point.X = 0;
                    }
                    if (point.Y < 0)
                    {
                        point.Y = 0;
                    }
                    if (point.X >= xSize)
                    {
                        point.X = xSize - 1;
                    }
                    if (point.Y >= ySize)
                    {
                        point.Y = ySize - 1;
                    }
                    WorldTile targetTile = tiles[point.X, point.Y];
                    // Same ground at the target leaves nothing to contrast, so no splash.
                    if (targetTile.Ground == tile.Ground)
                    {
                        continue;
                    }
                    // The window is clipped at grid edges: at j = 0 minDx becomes 0, and at the
                    // last column maxDx becomes xSize - j = 1, so the loops stay inside the array.
                    int minDx = -1;
                    if (j + minDx < 0)
                    {
                        minDx = -j;
                    }
                    int maxDx = 2;
                    if (j + maxDx - 1 >= xSize)
                    {
                        maxDx = xSize - j;
                    }
                    int minDy = -1;
                    if (i + minDy < 0)
                    {
                        minDy = -i;
                    }
                    int maxDy = 2;
                    if (i + maxDy - 1 >= ySize)
                    {
                        maxDy = ySize - i;
                    }
                    bool touchesTarget = false;
                    for (int k = minDy; k < maxDy; k++)
                    {
                        int neighbourY = i + k;
                        for (int l = minDx; l < maxDx; l++)
                        {
                            int neighbourX = j + l;
                            // Only the four side neighbours and the tile itself are tested,
                            // diagonals are skipped; the tile itself never matches because its
                            // ground differs from the target's.
                            if ((l != 0 && k != 0) || tiles[neighbourX, neighbourY].Ground != targetTile.Ground)
                            {
                                continue;
                            }
                            touchesTarget = true;
                            break;
                        }
                        if (touchesTarget)
                        {
                            break;
                        }
                    }
                    // A side neighbour already of the target ground gets a normal border instead,
                    // so the splash is left out.
                    if (touchesTarget)
                    {
                        continue;
                    }
                    AutoTileRuleData targetRule = RuleSet.GetGroundRuleFor(targetTile, 0);
                    // Splashes come only from target grounds whose HeightOrder is at least this
                    // tile's; a missing rule or splash set draws nothing. The frame is picked from
                    // the target's set by tile coordinates and drawn on this tile with no offset.
                    if (targetRule != null && !(targetRule.HeightOrder < groundRule.HeightOrder))
                    {
                        AutoTileSingleSplashSet singleSplashSet = targetRule?.SingleSplashSet;
                        if (singleSplashSet != null)
                        {
                            Draw(drawX, drawY, 0, 0, batch, singleSplashSet.Sprite, singleSplashSet.Frames[Random.Next(singleSplashSet.Frames.Length, j, i)], false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Widens the range by one tile per side where the grid allows, because plant sprites are
        /// drawn at pixel offsets that cross into neighbouring tiles. Example: startX 5 becomes 4,
        /// startX 0 stays 0.
        /// </summary>
        private void RenderFlowers(WorldTile[,] worldTiles, int startX, int startY, int endX, int endY, int offsetX, int offsetY, Batcher batch)
        {
            if (startX > 0)
            {
                startX--;
            }
            if (startY > 0)
            {
                startY--;
            }
            int width = worldTiles.GetLength(0);
            if (endX < width - 1)
            {
                endX++;
            }
            int height = worldTiles.GetLength(1);
            if (endY < height - 1)
            {
                endY++;
            }
            int areaWidth = endX - startX;
            int areaHeight = endY - startY;
            int areaSize = areaWidth * areaHeight;
            // Both buffers grow together and never shrink, so repeated calls of similar size
            // allocate nothing.
            if (_flowerNoiseArray.Length < areaSize)
            {
                _flowerNoiseArray = new float[areaSize];
                _flowerVariationNoiseArray = new float[areaSize];
            }
            // Both grids start at the area's own tile coordinates shifted by 16, so a tile's noise
            // follows its position rather than where the area starts. Density uses frequency 1/32
            // and variation 1/8, each with its own seed.
            NoiseHelper noiseHelper = new NoiseHelper();
            Point noiseOffset = new Point(16, 16);
            noiseHelper.GenUniformGrid2D(_flowerNoiseArray, startX + noiseOffset.X, startY + noiseOffset.Y, areaWidth, areaHeight, 0.03125f, 141);
            noiseHelper.GenUniformGrid2D(_flowerVariationNoiseArray, startX + noiseOffset.X, startY + noiseOffset.Y, areaWidth, areaHeight, 0.125f, 141199);
            if (UseOldFlowers)
            {
                DrawFlowersOld(worldTiles, startX, startY, endX, endY, offsetX, offsetY, batch, areaWidth);
            }
            else
            {
                DrawFlowersNew(worldTiles, startX, startY, endX, endY, offsetX, offsetY, batch, areaWidth);
            }
        }

        /// <summary>
        /// Grass uses row 0 with a flower threshold of 0.25. Wood uses row 1 with 0.45 and
        /// loses 0.1 of density. Every other ground is skipped. Each blue noise point then places a
        /// plant if density - value &gt;= 0.25 and the variation noise is at or below a per-point
        /// random in ±0.5. It places a flower if density - value clears the row threshold and the
        /// variation is above that random. Independently, it places a big plant with a 0.8% chance.
        /// </summary>
        private void DrawFlowersNew(WorldTile[,] worldTiles, int startX, int startY, int endX, int endY, int offsetX, int offsetY, Batcher batch, int noiseArrayWidth)
        {
            // Tile coordinates are wrapped into this grid with %; they are non-negative because
            // the caller's range lies inside the array.
            int gridWidth = BlueNoisePointsGrid.GetLength(0);
            int gridHeight = BlueNoisePointsGrid.GetLength(1);
            int tileSize = SharedGlobals.TileSize;
            for (int i = startY; i < endY; i++)
            {
                for (int j = startX; j < endX; j++)
                {
                    WorldTile worldTile = worldTiles[j, i];
                    // Tiles whose structure is solid or a wall get no plants.
                    if (StructureTileFlagsExtension.HasAnyFlags(TileDataBase.Structures[(int)worldTile.Structure].Flags, StructureTileFlags.SolidTile | StructureTileFlags.Wall))
                    {
                        continue;
                    }
                    float flowerThreshold = 0.25f;
                    int sheetRow = 0;
                    if (worldTile.Ground != WorldTile.GroundType.Grass)
                    {
                        if (worldTile.Ground != WorldTile.GroundType.Wood)
                        {
                            continue;
                        }
                        flowerThreshold = 0.45f;
                        sheetRow = 1;
                    }
                    // Buffer index is (j - startX) + (i - startY) × areaWidth, matching how
                    // RenderFlowers filled the buffers.
                    int noiseX = j - startX;
                    int noiseY = i - startY;
                    float density = _flowerNoiseArray[noiseX + noiseY * noiseArrayWidth];
                    float variation = _flowerVariationNoiseArray[noiseX + noiseY * noiseArrayWidth];
                    // Only the magnitude of the density noise counts; then a per-tile jitter of
                    // (value - 0.5) × 0.1 is added, which is ±0.05 for a value in 0 to 1.
                    density = Math.Abs(density);
                    density += (TileRandom.RandomFloat(j, i) - 0.5f) * 0.1f;
                    if (worldTile.Ground == WorldTile.GroundType.Wood)
                    {
                        density -= 0.1f;
                    }
                    // Below 0.66 the tile gets nothing, so the point tests only run in dense
                    // patches. Example: grass with noise -0.8 and jitter +0.02 gives 0.82 and
                    // continues; wood with the same inputs gives 0.72.
                    if (density < 0.66f)
                    {
                        continue;
                    }
                    // Each point in the wrapped cell is tested three times: for a plant, for a
                    // flower and for a big plant.
                    List<(Vector2 offset, float value)> list = BlueNoisePointsGrid[j % gridWidth, i % gridHeight];
                    if (list == null)
                    {
                        continue;
                    }
                    foreach (var (offset, pointValue) in list)
                    {
                        // Example: density 0.82 and point value 0.4 leave 0.42, which clears the
                        // 0.25 plant test and the grass flower threshold but not wood's 0.45.
                        if (!(density - pointValue < 0.25f))
                        {
                            // The stored fraction times the tile size gives the point's pixel
                            // inside the tile; XOR with the tile coordinates gives the key for
                            // this point's own random picks.
                            int pixelX = (int)(offset.X * tileSize);
                            int pixelY = (int)(offset.Y * tileSize);
                            int seedX = j ^ pixelX;
                            int seedY = i ^ pixelY;
                            if (!(variation > (TileRandom.RandomFloat(seedX, seedY) * 2f - 1f) * 0.5f))
                            {
                                int frame;
                                // Points above 0.9, with their own ±0.05 jitter, use plant frames
                                // 0 to 3 and all others 4 to 7; the ground row then adds a full
                                // row of columns.
                                if (density > 0.9f + (TileRandom.RandomFloat(seedX, seedY, 1f) * 2f - 1f) * 0.05f)
                                {
                                    frame = Random.NextAntiRepeat(4, seedX, seedY);
                                }
                                else
                                {
                                    frame = 4 + Random.NextAntiRepeat(4, seedX, seedY);
                                }
                                frame += sheetRow * PlantSheet2.ColumnCount;
                                // The -8 offsets centre the 16-pixel sprite on the point, letting
                                // it spill up to half a tile into neighbours; the flip comes from
                                // the parity of a keyed pick.
                                Draw(j - offsetX, i - offsetY, pixelX - 8, pixelY - 8, batch, PlantSheet2, frame, Random.Next(seedX, seedY) % 2 == 0);
                            }
                        }
                    }
                    foreach (var (offset, pointValue) in list)
                    {
                        if (!(density - pointValue < flowerThreshold))
                        {
                            int pixelX = (int)(offset.X * tileSize);
                            int pixelY = (int)(offset.Y * tileSize);
                            int seedX = j ^ pixelX;
                            int seedY = i ^ pixelY;
                            // This compares the variation against the same keyed random as the
                            // plant test, with the opposite sense.
                            if (!(variation <= (TileRandom.RandomFloat(seedX, seedY) * 2f - 1f) * 0.5f))
                            {
                                Draw(j - offsetX, i - offsetY, pixelX - 8, pixelY - 8, batch, FlowerSheet2, Random.Next(2, seedX, seedY) + sheetRow * FlowerSheet2.ColumnCount, Random.Next(seedX, seedY) % 2 == 0);
                            }
                        }
                    }
                    foreach (var (offset, _) in list)
                    {
                        int pixelX = (int)(offset.X * tileSize);
                        int pixelY = (int)(offset.Y * tileSize);
                        int seedX = j ^ pixelX;
                        int seedY = i ^ pixelY;
                        // Each point has its own 0.008 chance of a big plant, regardless of the
                        // variation noise and of density once the 0.66 gate is passed; the -16
                        // offsets centre the 32-pixel sprite.
                        if (Random.NextFloat(seedX, seedY) < 0.008f)
                        {
                            Draw(j - offsetX, i - offsetY, pixelX - 16, pixelY - 16, batch, BigPlantSheet2, Random.NextAntiRepeat(3, seedX, seedY) + sheetRow * BigPlantSheet2.ColumnCount, Random.Next(seedX, seedY) % 2 == 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places at most one flower and one plant per tile by density band, only on dirt (column
        /// 1) and wood (column 0); grass and every other ground are skipped. Density is the signed
        /// noise plus jitter, not its magnitude, and wood again loses 0.1.
        /// </summary>
        private void DrawFlowersOld(WorldTile[,] worldTiles, int startX, int startY, int endX, int endY, int offsetX, int offsetY, Batcher batch, int noiseArrayWidth)
        {
            for (int i = startY; i < endY; i++)
            {
                for (int j = startX; j < endX; j++)
                {
                    WorldTile worldTile = worldTiles[j, i];
                    if (StructureTileFlagsExtension.HasAnyFlags(TileDataBase.Structures[(int)worldTile.Structure].Flags, StructureTileFlags.SolidTile | StructureTileFlags.Wall))
                    {
                        continue;
                    }
                    int sheetColumn;
                    if (worldTile.Ground == WorldTile.GroundType.Dirt)
                    {
                        sheetColumn = 1;
                    }
                    else
                    {
                        if (worldTile.Ground != WorldTile.GroundType.Wood)
                        {
                            continue;
                        }
                        sheetColumn = 0;
                    }
                    int noiseX = j - startX;
                    int noiseY = i - startY;
                    float density = _flowerNoiseArray[noiseX + noiseY * noiseArrayWidth];
                    density += (Random.NextFloat(j, i) - 0.5f) * 0.1f;
                    if (worldTile.Ground == WorldTile.GroundType.Wood)
                    {
                        density -= 0.1f;
                    }
                    // Bands are tested from the top, and each of the upper three ends the tile.
                    // Example: 0.88 draws frame 2 + column; 0.7 draws frame 6 + column at a random
                    // pixel offset.
                    if (density > 0.92f)
                    {
                        Draw(j - offsetX, i - offsetY, 0, 0, batch, FlowerSheet, sheetColumn, Random.Next(j, i) % 2 == 0);
                        continue;
                    }
                    if (density > 0.86f)
                    {
                        Draw(j - offsetX, i - offsetY, 0, 0, batch, FlowerSheet, 2 + sheetColumn, Random.Next(j, i) % 2 == 0);
                        continue;
                    }
                    if (density > 0.8f)
                    {
                        Draw(j - offsetX, i - offsetY, 0, 0, batch, FlowerSheet, 4 + sheetColumn, Random.Next(j, i) % 2 == 0);
                        continue;
                    }
                    if (density > 0.66f)
                    {
                        Draw(j - offsetX, i - offsetY, Random.Next(6, j, i), Random.Next(6, j, i), batch, FlowerSheet, 6 + sheetColumn, Random.Next(j, i) % 2 == 0);
                    }
                    // Dirt alone also uses the negative tail: below -0.93 frame 21, below -0.9
                    // frame 20, below -0.87 frame 19. Example: -0.91 draws frame 20. This never
                    // adds to a flower, since flowers need density above 0.66.
                    if (worldTile.Ground == WorldTile.GroundType.Dirt)
                    {
                        if (density < -0.93f)
                        {
                            Draw(j - offsetX, i - offsetY, 0, 0, batch, PlantSheet, 21, Random.Next(j, i) % 2 == 0);
                        }
                        else if (density < -0.9f)
                        {
                            Draw(j - offsetX, i - offsetY, 0, 0, batch, PlantSheet, 20, Random.Next(j, i) % 2 == 0);
                        }
                        else if (density < -0.87f)
                        {
                            Draw(j - offsetX, i - offsetY, 0, 0, batch, PlantSheet, 19, Random.Next(j, i) % 2 == 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one tile's ground, then the borders neighbouring rules spill onto it, then its
        /// structure. lx..rx and ly..ry are half-open neighbour offset ranges trimmed at grid
        /// edges: at x = 0 the window spans dx 0 and 1, at the last column dx -1 and 0. minHeight
        /// goes by ref into DrawTileGround, so the ground step can change the floor that limits
        /// which neighbour rules spill over.
        /// </summary>
        public static void RenderTile(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, int x, int y, int xSize, int ySize, int xOffset, int yOffset, float minHeight = float.MinValue)
        {
            WorldTile worldTile = tiles[x, y];
            int drawX = x - xOffset;
            int drawY = y - yOffset;
            int lx = -1;
            if (x == 0)
            {
                lx = 0;
            }
            int rx = 2;
            if (x + 1 == xSize)
            {
                rx = 1;
            }
            int ly = -1;
            if (y == 0)
            {
                ly = 0;
            }
            int ry = 2;
            if (y + 1 == ySize)
            {
                ry = 1;
            }
            DrawTileGround(ruleSet, batch, tiles, x, y, ref minHeight, worldTile, drawX, drawY, ly, ry, lx, rx);
            DrawSpillingTileBorderRules(ruleSet, batch, tiles, x, y, minHeight, ly, ry, lx, rx, drawX, drawY);
            DrawTileStructure(ruleSet, batch, tiles, x, y, worldTile, drawX, drawY, ly, ry, lx, rx);
        }

        /// <summary>
        /// Draws at most one detail sprite: an empty frame list returns early, otherwise a draw
        /// happens when NextFloat at (x, y) is not above DetailsChance. The frame, the offset up to
        /// MaxOffset rounded to whole pixels and, with RandomFlipping, a flip on odd picks all come
        /// from coordinate-keyed randoms.
        /// </summary>
        private static void DrawDetail16Tile(Batcher batch, int x, int y, int drawX, int drawY, AutoTile16DetailSet detailSet)
        {
            if (detailSet.DetailFrames.Length == 0)
            {
                return;
            }
            if (!(Random.NextFloat(x, y) > detailSet.DetailsChance))
            {
                int frameIndex = Random.Next(detailSet.DetailFrames.Length, x, y);
                int frame = detailSet.DetailFrames[frameIndex];
                int detailOffsetX = (int)Math.Round(detailSet.MaxOffset.X * Random.NextFloat(x, y));
                int detailOffsetY = (int)Math.Round(detailSet.MaxOffset.Y * Random.NextFloat(x, y));
                if (!detailSet.RandomFlipping || Random.Next(x, y) % 2 == 0)
                {
                    detailSet.Sprite.DrawNoOffset(batch, new Point(drawX * SharedGlobals.TileSize + detailOffsetX, drawY * SharedGlobals.TileSize + detailOffsetY), frame);
                }
                else
                {
                    detailSet.Sprite.DrawNoOffsetHFlip(batch, new Point(drawX * SharedGlobals.TileSize + detailOffsetX, drawY * SharedGlobals.TileSize + detailOffsetY), frame);
                }
            }
        }

        /// <summary>
        /// First gathers each distinct spilling rule among up to eight neighbours, with a mask of
        /// where it sits; then draws them one per round in ascending HeightOrder, so higher-ranked
        /// borders land on top.
        /// </summary>
        private static void DrawSpillingTileBorderRules(AutoTileRuleSet ruleSet, Batcher batch, WorldTile[,] tiles, int x, int y, float minHeight, int ly, int ry, int lx, int rx, int drawX, int drawY)
        {
            int ruleCount = 0;
            // The window skips the tile itself; each neighbour can add both its ground rule and
            // its structure rule.
            for (int i = ly; i < ry; i++)
            {
                int tileY = y + i;
                for (int j = lx; j < rx; j++)
                {
                    int tileX = x + j;
                    if (j != 0 || i != 0)
                    {
                        WorldTile tile = tiles[tileX, tileY];
                        CheckSurroundRule(ruleSet.GetGroundRuleFor(tile, 0), minHeight, j, i, ref ruleCount);
                        CheckSurroundRule(ruleSet.GetStructureRuleFor(tile, 0), minHeight, j, i, ref ruleCount);
                    }
                }
            }
            // Each round takes the next slot past lastIndex at the current height if there is one,
            // else the lowest height strictly above it, the first slot winning ties. Example:
            // heights [3, 1, 3] with a floor of 0 draw slots 1, 0, 2, each once.
            float currentHeight = minHeight;
            int lastIndex = -1;
            for (int k = 0; k < ruleCount; k++)
            {
                float nextHeight = float.MaxValue;
                int nextIndex = 0;
                for (int l = 0; l < ruleCount; l++)
                {
                    float heightOrder = SurroundingRules[l].HeightOrder;
                    if (currentHeight == heightOrder && l > lastIndex)
                    {
                        nextHeight = heightOrder;
                        nextIndex = l;
                        break;
                    }
                    if (!(heightOrder <= currentHeight) && !(heightOrder >= nextHeight))
                    {
                        nextHeight = heightOrder;
                        nextIndex = l;
                    }
                }
                lastIndex = nextIndex;
                currentHeight = nextHeight;
                AutoTileRuleData autoTileRuleData = SurroundingRules[nextIndex];
                int mask = SurroundingMasks[nextIndex];
                AutoTile8EdgeSet edge8Set = autoTileRuleData.Edge8Set;
                if (edge8Set != null)
                {
                    SpriteSheet sprite = edge8Set.Sprite;
                    List<int>[] typeFrameLookup = edge8Set.TypeFrameLookup;
                    // The low four bits pick the MappingRules8 entry that sets the list for each
                    // 8×8 quadrant.
                    int sideMask = mask & 0xF;
                    AutoTile8TileRule autoTile8TileRule = MappingRules8[sideMask];
                    Draw(drawX, drawY, 0, 0, batch, sprite, typeFrameLookup[autoTile8TileRule.TopLeft]);
                    Draw(drawX, drawY, 8, 0, batch, sprite, typeFrameLookup[autoTile8TileRule.TopRight]);
                    Draw(drawX, drawY, 0, 8, batch, sprite, typeFrameLookup[autoTile8TileRule.BottomLeft]);
                    Draw(drawX, drawY, 8, 8, batch, sprite, typeFrameLookup[autoTile8TileRule.BottomRight]);
                    // Inner corners: a diagonal bit with neither of its sides present adds a
                    // corner piece in that quadrant. 0x23 tests bottom-right (32) against right
                    // (1) and below (2); 0x46 covers bottom-left, 0x19 top-right and 0x8C
                    // top-left.
                    if ((mask & 0x23) == 32)
                    {
                        Draw(drawX, drawY, 8, 8, batch, sprite, typeFrameLookup[10]);
                    }
                    if ((mask & 0x46) == 64)
                    {
                        Draw(drawX, drawY, 0, 8, batch, sprite, typeFrameLookup[11]);
                    }
                    if ((mask & 0x19) == 16)
                    {
                        Draw(drawX, drawY, 8, 0, batch, sprite, typeFrameLookup[13]);
                    }
                    if ((mask & 0x8C) == 128)
                    {
                        Draw(drawX, drawY, 0, 0, batch, sprite, typeFrameLookup[12]);
                    }
                }
                AutoTile16TileSet tile16Set = autoTileRuleData.Tile16Set;
                // Only CornersAndSides sets use the precomputed keys; each key is one MaskLookup
                // pattern drawn over the whole tile, and a mask with no keys draws nothing.
                if (tile16Set != null && tile16Set.Type == AutoTile16TileSet.AutoTile16TileType.CornersAndSides)
                {
                    int[] sheetMasks = SurroundingMaskTo20TileSheetMask[mask];
                    for (int maskIndex = 0; maskIndex < sheetMasks.Length; maskIndex++)
                    {
                        Draw(batch, tile16Set, x, y, drawX, drawY, sheetMasks[maskIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Rules at or below minHeight are ignored, as are rules with neither an Edge8Set nor a
        /// CornersAndSides Tile16Set. A rule already in a slot gets this neighbour's bit OR-ed into
        /// its mask; a new one takes the next slot. Example: one rule to the right (bit 1) and
        /// above (bit 8) ends with mask 9.
        /// </summary>
        private static void CheckSurroundRule(AutoTileRuleData rule, float minHeight, int dx, int dy, ref int maxIndex)
        {
            if (rule == null)
            {
                return;
            }
            if (!(rule.HeightOrder <= minHeight))
            {
                bool spillsOver;
                if (rule.Edge8Set == null)
                {
                    AutoTile16TileSet tile16Set = rule.Tile16Set;
                    if (tile16Set == null)
                    {
                        spillsOver = false;
                    }
                    else
                    {
                        spillsOver = tile16Set.Type == AutoTile16TileSet.AutoTile16TileType.CornersAndSides;
                    }
                }
                else
                {
                    spillsOver = true;
                }
                if (spillsOver)
                {
                    // dx and dy run from -1 to 1, so the index runs 0 to 8.
                    int surroundingFlag = MappingRulesSurroundingFlags[dx + dy * 3 + 4];
                    int index = 0;
                    while (index < maxIndex && SurroundingRules[index] != rule)
                    {
                        index++;
                    }
                    if (index == maxIndex)
                    {
                        maxIndex++;
                        SurroundingRules[index] = rule;
                        SurroundingMasks[index] = surroundingFlag;
                    }
                    else
                    {
                        SurroundingMasks[index] |= surroundingFlag;
                    }
                }
            }
        }

        /// <summary>
        /// Sides are walked in the cycle right, below, left, above; previousSide and nextSide are
        /// the sides before and after the current one in that cycle, and oppositeSide the one
        /// across. Example: mask 1 (right only) has no adjacent sides and yields [3]; mask 3 (right
        /// and below) yields [7] from the below side, while right, whose next side is present, adds
        /// nothing.
        /// </summary>
        private static void PreCalculateMappingRulesSurroundingTo20TileSheet()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < 256; i++)
            {
                // With all four sides present only key 0 is emitted and the corner bits are not
                // looked at.
                if ((i & 0xF) == 15)
                {
                    SurroundingMaskTo20TileSheetMask[i] = new int[1];
                    continue;
                }
                list.Clear();
                for (int j = 1; j <= 8; j <<= 1)
                {
                    if ((i & j) == 0)
                    {
                        continue;
                    }
                    int previousSide = ((j >> 1) | (j << 3)) & 0xF;
                    int nextSide = ((j << 1) | (j >> 3)) & 0xF;
                    int oppositeSide = ((j >> 2) | (j << 2)) & 0xF;
                    int neighbours = 0;
                    // neighbours collects 4 for the opposite side, 1 for the next side and 2 for
                    // the previous side.
                    if ((i & oppositeSide) == oppositeSide)
                    {
                        neighbours |= 4;
                    }
                    if ((i & nextSide) == nextSide)
                    {
                        neighbours |= 1;
                    }
                    if ((i & previousSide) == previousSide)
                    {
                        neighbours |= 2;
                        // Only the previous side present: this side closes an L pair, so the
                        // corners both touch are added once here. Previous and next present
                        // without the opposite: this is the middle of a U, keyed as the side bit
                        // plus 16. Example: mask 7 (right, below, left) yields [18] from the below
                        // side.
                        if (neighbours == 2)
                        {
                            list.Add(SurroundingAdjacentsToCornersMap[j | previousSide]);
                        }
                        else if (neighbours == 3)
                        {
                            list.Add(j | 0x10);
                        }
                    }
                    // Without either adjacent side the side stands alone, even with its opposite
                    // present, and adds the corners it touches; left and right together yield [3,
                    // 12].
                    if ((neighbours & 3) == 0)
                    {
                        list.Add(SurroundingAdjacentsToCornersMap[j]);
                    }
                }
                // Corner bits 16 to 128 become corners 1 to 8 (top-right, bottom-right,
                // bottom-left, top-left); a corner is added only if neither of its two sides is
                // present. Example: mask 16 alone yields [1].
                for (int k = 16; k <= 128; k <<= 1)
                {
                    if ((i & k) != 0)
                    {
                        int corner = k >> 4;
                        int previousCorner = ((corner >> 1) | (corner << 3)) & 0xF;
                        int adjacentSides = corner | previousCorner;
                        if ((i & adjacentSides) == 0)
                        {
                            list.Add(corner);
                        }
                    }
                }
                // Two lone opposite corners share one key: 1 and 4 become 5, 2 and 8 become 10;
                // the else lets at most one merge happen per mask.
                if (list.Contains(1) && list.Contains(4))
                {
                    list.Remove(1);
                    list.Remove(4);
                    list.Add(5);
                }
                else if (list.Contains(2) && list.Contains(8))
                {
                    list.Remove(2);
                    list.Remove(8);
                    list.Add(10);
                }
                SurroundingMaskTo20TileSheetMask[i] = list.ToArray();
            }
        }

        /// <summary>
        /// Looks up the 16-set pattern for the key and draws nothing when its mode is None; the
        /// frame is picked from world x, y, while the position comes from drawX, drawY.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void Draw(SpriteBatch batch, AutoTile16TileSet fullSet, int x, int y, int drawX, int drawY, int mask, TileEffectEnum tileEffect)
        {
            MultiTilePattern multiTilePattern = fullSet.MaskLookup[mask];
            if (multiTilePattern.PatternMode != MultiTilePattern.Mode.None)
            {
                int frame = multiTilePattern.GetFrame(x, y);
                fullSet.Sprite.DrawNoOffset(batch, new Point(drawX * SharedGlobals.TileSize, drawY * SharedGlobals.TileSize), frame, tileEffect);
            }
        }

        /// <summary>
        /// Batcher form of the pattern draw above, without a tile effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void Draw(Batcher batch, AutoTile16TileSet fullSet, int x, int y, int drawX, int drawY, int mask)
        {
            MultiTilePattern multiTilePattern = fullSet.MaskLookup[mask];
            if (multiTilePattern.PatternMode != MultiTilePattern.Mode.None)
            {
                int frame = multiTilePattern.GetFrame(x, y);
                fullSet.Sprite.DrawNoOffset(batch, new Point(drawX * SharedGlobals.TileSize, drawY * SharedGlobals.TileSize), frame);
            }
        }

        /// <summary>
        /// Converts a tile position to pixels by multiplying both axes by the tile size.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(SpriteBatch batch, SpriteSheet sheet, int frame, Point tilePosition, TileEffectEnum tileEffect)
        {
            sheet.DrawNoOffset(batch, tilePosition * SharedGlobals.TileSizePoint, frame, tileEffect);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(Batcher batch, SpriteSheet sheet, int frame, Point tilePosition)
        {
            sheet.DrawNoOffset(batch, tilePosition * SharedGlobals.TileSizePoint, frame);
        }

        /// <summary>
        /// Draws a frame picked from the list at x * TileSize + xOffset, y * TileSize + yOffset; an
        /// empty list draws nothing. The pick is keyed on x, y, which callers here pass as
        /// offset-subtracted draw coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, SpriteBatch batch, SpriteSheet sprite, List<int> list, TileEffectEnum tileEffect)
        {
            if (list.Count != 0)
            {
                sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)], tileEffect);
            }
        }

        /// <summary>
        /// Batcher form of the list draw; the border quadrants use it with offsets of 0 or 8
        /// pixels.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, List<int> list)
        {
            if (list.Count != 0)
            {
                sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)]);
            }
        }

        /// <summary>
        /// Draws the pattern's frame for (x, y) at the pixel position; a pattern with mode None
        /// draws nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, MultiTilePattern multiTilePattern)
        {
            if (multiTilePattern.PatternMode != MultiTilePattern.Mode.None)
            {
                sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), multiTilePattern.GetFrame(x, y));
            }
        }

        /// <summary>
        /// Like the list draw, but goes through SpriteSheet.DrawSingleLayer instead of
        /// DrawNoOffset.
        /// </summary>
        public static void DrawSingleLayer(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, List<int> list)
        {
            if (list.Count != 0)
            {
                sprite.DrawSingleLayer(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)]);
            }
        }

        /// <summary>
        /// Pattern form of DrawSingleLayer; mode None draws nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void DrawSingleLayer(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, MultiTilePattern multiTilePattern)
        {
            if (multiTilePattern.PatternMode != MultiTilePattern.Mode.None)
            {
                sprite.DrawSingleLayer(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), multiTilePattern.GetFrame(x, y));
            }
        }

        /// <summary>
        /// List draw with an optional horizontal flip; both branches pick the frame the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, SpriteBatch batch, SpriteSheet sprite, List<int> list, bool flip, TileEffectEnum tileEffect)
        {
            if (list.Count != 0)
            {
                if (flip)
                {
                    sprite.DrawNoOffsetHFlip(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)], tileEffect);
                }
                else
                {
                    sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)], tileEffect);
                }
            }
        }

        /// <summary>
        /// Batcher form of the flippable list draw, used by the splash and flower passes through
        /// the explicit-frame overloads below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, List<int> list, bool flip)
        {
            if (list.Count != 0)
            {
                if (flip)
                {
                    sprite.DrawNoOffsetHFlip(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)]);
                }
                else
                {
                    sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), list[Random.Next(list.Count, x, y)]);
                }
            }
        }

        /// <summary>
        /// Draws a given frame, flipped horizontally when flip is set, with a tile effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, SpriteBatch batch, SpriteSheet sprite, int frame, bool flip, TileEffectEnum tileEffect)
        {
            if (flip)
            {
                sprite.DrawNoOffsetHFlip(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), frame, tileEffect);
            }
            else
            {
                sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), frame, tileEffect);
            }
        }

        /// <summary>
        /// Batcher form with an explicit frame; the flower, plant and splash passes hand their
        /// chosen frame and pixel offsets here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, int frame, bool flip)
        {
            if (flip)
            {
                sprite.DrawNoOffsetHFlip(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), frame);
            }
            else
            {
                sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), frame);
            }
        }

        /// <summary>
        /// Same as the explicit-frame draw, with a colour passed through to the sprite sheet.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Draw(int x, int y, int xOffset, int yOffset, Batcher batch, SpriteSheet sprite, int frame, bool flip, Color color)
        {
            if (flip)
            {
                sprite.DrawNoOffsetHFlip(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), frame, color);
            }
            else
            {
                sprite.DrawNoOffset(batch, new Point(x * SharedGlobals.TileSize + xOffset, y * SharedGlobals.TileSize + yOffset), frame, color);
            }
        }
    }
}
