using Calratec.Graphics.Batcher;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Shared.Models;
using static Shared.Models.WorldTile;
using static Calratec.World.AutoTile.AutoTiler;

using static Calratec.World.AutoTile.SpriteSheetExtensions;
using DorleZa.Shared.Tiled;

namespace Calratec.World.AutoTile;

public static partial class AutoTilerLayers
{
    /// <summary>
    /// Overlay layers per chunk position; entries are added by the layer checks and dropped when
    /// their chunk unloads.
    /// </summary>
    public static Dictionary<Point, AutoTileLayer> Layers = new();

    /// <summary>
    /// Unlike the cliff table, the centre entry here is 15, so the tile itself sets all four
    /// corners.
    /// </summary>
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
    /// Builds the canopy and tall-bush overlays for one chunk, with tile coordinates measured from
    /// the chunk origin.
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

        // The canopy is passed a height of 16 * 6 and the tall bush 16.
        CheckForCanopyLayer(world, chunk, tiles, xSize, ySize, yStart, yEnd, xStart, xEnd, TreeTopRule, chunkOrigin, xOffset, yOffset, 16 * 6, tileEffect);
        CheckForTallBushLayer(world, chunk, tiles, xSize, ySize, yStart, yEnd, xStart, xEnd, TallBushTopRule, chunkOrigin, xOffset, yOffset, 16, tileEffect);
    }

    public static void ChunkUnloaded(WorldChunk worldChunk)
    {
        // Drops the entry without disposing its render target; Update disposes targets for chunks
        // marked Unloaded.
        Layers.Remove(worldChunk.Position);
    }

    public static void Update()
    {
        // Remove disposed
        foreach (var layer in Layers.Values)
        {
            // Targets are disposed here, and the entry is removed, while the dictionary is still
            // being enumerated.
            if (layer.Chunk.State == WorldChunkState.NotLoaded)
            {
                layer.RenderTarget.Dispose();
                Layers.Remove(layer.Chunk.Position);
            }
        }
    }
}

public class AutoTileLayer
{
    public required WorldChunk Chunk;
    public Vector2 Position;
    public float Height;
    public required RenderTarget2D RenderTarget;
}
