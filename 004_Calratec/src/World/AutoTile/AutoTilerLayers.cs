/*
 * Builds per-chunk overlay textures for tree canopies and tall-bush tops and keeps layer records.
 * ScanChunk works out the chunk's tile range and hands each rule and structure test to
 * RenderLayer. RenderLayer swaps out the chunk's previous named layer, draws corner autotiles into
 * a target from world.GetChunkRenderTarget and stores it in chunk.Layers with a height. The static
 * Layers dictionary, keyed by chunk position, is pruned by ChunkUnloaded and by Update, which also
 * disposes the targets of layers whose chunk is NotLoaded.
 */
using Calratec.Graphics.Batcher;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Shared;
using Shared.Models;
using static Shared.Models.WorldTile;
using static Calratec.World.AutoTile.AutoTiler;

using static Calratec.World.AutoTile.SpriteSheetExtensions;
using DorleZa.Shared.Tiled;

namespace Calratec.World.AutoTile;

public static partial class AutoTilerLayers
{
    /// <summary>
    /// Keyed by chunk position. ChunkUnloaded and Update remove entries, and Update also disposes
    /// their targets.
    /// </summary>
    public static Dictionary<Point, AutoTileLayer> Layers = new();

    private static readonly int[] MappingRulesDiagonalSurroundingFlags = [8, 9, 1, 12, 15, 3, 4, 6, 2];

    // Trees, fake
    // Bushes, fake

    private static readonly AutoTileRuleData TreeTopRule = new()
    {
        Special = 1,
        StructureType = StructureType.TreeSmallTop,
        HeightOrder = 100f,
        Tile16Set = new(Content.AutoMetalAndNormal("media/autotiles/canopy_", 16, 16), [4, 3, 14, 6, 10, 7, 15, 13, 1, 9, 11, 12, 0, 2, 5, 8])
        {
            Type = AutoTile16TileSet.AutoTile16TileType.AntiCorner
        }
    };

    /// <summary>
    /// This rule uses the same StructureType as TreeTopRule, but the tall-bush layer picks tiles by
    /// TallTreeBush, so that field does not decide what is drawn.
    /// </summary>
    private static readonly AutoTileRuleData TallBushTopRule = new()
    {
        Special = 1,
        StructureType = StructureType.TreeSmallTop,
        HeightOrder = 16f,
        Tile16Set = new(Content.AutoMetalAndNormal("media/autotiles/forest_unbreakable_bushes_top_", 16, 16), [4, 3, 14, 6, 10, 7, 15, 13, 1, 9, 11, 12, 0, 2, 5, 8])
        {
            Type = AutoTile16TileSet.AutoTile16TileType.AntiCorner
        }
    };

    /// <summary>
    /// The chunk's tile range starts at its origin and spans ChunkSize. Using the origin as the
    /// offset makes drawing positions local to the chunk's target. Canopies are stored at height 16
    /// * 6 = 96 and bush tops at 16.
    /// </summary>
    public static void ScanChunk(ChunkedWorld world, WorldChunk chunk, WorldTile[,] tiles, int xSize, int ySize)
    {
        var tileEffect = TileEffectEnum.Texture;

        // Create layer textures
        var chunkOrigin = world.ChunkToTilePosition(chunk.Position);

        var xStart = chunkOrigin.X;
        var yStart = chunkOrigin.Y;

        var xEnd = chunkOrigin.X + world.ChunkSize.X;
        var yEnd = chunkOrigin.Y + world.ChunkSize.Y;

        var xOffset = xStart;
        var yOffset = yStart;

        CheckForCanopyLayer(world, chunk, tiles, xSize, ySize, yStart, yEnd, xStart, xEnd, TreeTopRule, chunkOrigin, xOffset, yOffset, 16 * 6, tileEffect);
        CheckForTallBushLayer(world, chunk, tiles, xSize, ySize, yStart, yEnd, xStart, xEnd, TallBushTopRule, chunkOrigin, xOffset, yOffset, 16, tileEffect);
    }

    /// <summary>
    /// Draws the canopies of the chunk's trees into a layer of the chunk, lifted by height.
    /// </summary>
    private static void CheckForCanopyLayer(ChunkedWorld world, WorldChunk chunk, WorldTile[,] tiles, int xSize, int ySize, int yStart, int yEnd, int xStart, int xEnd,
        AutoTileRuleData rule, Point chunkOrigin, int xOffset, int yOffset, float height, TileEffectEnum tileEffect)
    {
        RenderLayer("canopy", world, chunk, tiles, xSize, ySize, yStart, yEnd, xStart, xEnd, rule, xOffset, yOffset, height, tileEffect,
            structure => structure == rule.StructureType);
    }

    /// <summary>
    /// Draws the tops of the chunk's tall bushes into a layer of the chunk, lifted by height.
    /// </summary>
    private static void CheckForTallBushLayer(ChunkedWorld world, WorldChunk chunk, WorldTile[,] tiles, int xSize, int ySize, int yStart, int yEnd, int xStart, int xEnd,
        AutoTileRuleData rule, Point chunkOrigin, int xOffset, int yOffset, float height, TileEffectEnum tileEffect)
    {
        RenderLayer("tall_bush", world, chunk, tiles, xSize, ySize, yStart, yEnd, xStart, xEnd, rule, xOffset, yOffset, height, tileEffect,
            structure => structure == StructureType.TallTreeBush);
    }

    /// <summary>
    /// When tiles of the chunk have the structure, draws the rule's corner set over them (each
    /// tile showing the corners all tiles around them share) into a target of the chunk kept
    /// under name, replacing the one there; with none, the chunk keeps no such layer.
    /// </summary>
    private static void RenderLayer(string name, ChunkedWorld world, WorldChunk chunk, WorldTile[,] tiles, int xSize, int ySize, int yStart, int yEnd, int xStart, int xEnd,
        AutoTileRuleData rule, int xOffset, int yOffset, float height, TileEffectEnum tileEffect, Func<StructureType, bool> belongs)
    {
        chunk.Layers ??= [];
        // The replaced layer's target is pushed back to ChunkRenderPool rather than disposed.
        if (chunk.Layers.Remove(name, out var old)) world.ChunkRenderPool.Push(old.RenderTarget);

        var found = false;
        // Scan bounds are clamped to the map, and the outer condition stops at the first row
        // holding a match.
        for (var y = Math.Max(yStart, 0); y < Math.Min(yEnd, ySize) && !found; y++)
        {
            for (var x = Math.Max(xStart, 0); x < Math.Min(xEnd, xSize); x++)
            {
                if (belongs(tiles[x, y].Structure))
                {
                    found = true;
                    break;
                }
            }
        }

        // With no match or no corner set, the chunk stays without this layer and no render target
        // is requested.
        if (!found || rule.Tile16Set == null) return;

        var target = world.GetChunkRenderTarget(true, Color.Transparent);
        var graphics = Globals.GraphicsDevice;
        graphics.SetRenderTarget(target);
        var batch = Globals.SpriteBatch;
        batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);
        for (var y = Math.Max(yStart, 0); y < Math.Min(yEnd, ySize); y++)
        {
            for (var x = Math.Max(xStart, 0); x < Math.Min(xEnd, xSize); x++)
            {
                if (!belongs(tiles[x, y].Structure)) continue;

                var mask = 0;
                for (var i = -1; i <= 1; i++)
                {
                    for (var j = -1; j <= 1; j++)
                    {
                        var x2 = x + j;
                        var y2 = y + i;
                        // Off-map neighbours and neighbours that belong add no bit; every other
                        // neighbour adds the corners it touches.
                        if (x2 < 0 || y2 < 0 || x2 >= xSize || y2 >= ySize || belongs(tiles[x2, y2].Structure)) continue;
                        mask |= MappingRulesDiagonalSurroundingFlags[(i + 1) * 3 + j + 1];
                    }
                }

                // ~mask & 15 turns foreign corners into joined ones: a lone foreign tile
                // below-right gives mask 2 and lookup 13.
                var pattern = rule.Tile16Set.MaskLookup[~mask & 15];
                if (pattern.PatternMode == MultiTilePattern.Mode.None) continue;
                rule.Tile16Set.Sprite.DrawNoOffset(batch, new Point((x - xOffset) * SharedGlobals.TileSize, (y - yOffset) * SharedGlobals.TileSize), pattern.GetFrame(x, y), tileEffect);
            }
        }

        batch.End();
        graphics.SetRenderTarget(null);

        chunk.Layers[name] = new AutoTileLayer
        {
            Chunk = chunk,
            Position = world.ChunkToWorldPositionVector(chunk.Position),
            Height = height,
            RenderTarget = target,
        };
    }

    public static void ChunkUnloaded(WorldChunk worldChunk)
    {
        Layers.Remove(worldChunk.Position);
    }

    /// <summary>
    /// Disposes the render target of each layer whose chunk is NotLoaded and drops that layer by
    /// chunk position; ChunkUnloaded drops an entry without disposing it.
    /// </summary>
    public static void Update()
    {
        // Remove disposed
        foreach (var layer in Layers.Values)
        {
            if (layer.Chunk.State == WorldChunkState.NotLoaded)
            {
                layer.RenderTarget.Dispose();
                Layers.Remove(layer.Chunk.Position);
            }
        }
    }
}

/// <summary>
/// Record of a drawn layer: its chunk, its world position, the height it is lifted by and the
/// target holding its pixels. Chunk and RenderTarget must be set when the record is created.
/// </summary>
public class AutoTileLayer
{
    public required WorldChunk Chunk;
    public Vector2 Position;
    public float Height;
    public required RenderTarget2D RenderTarget;
}
