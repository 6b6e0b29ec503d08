/*
 * Applies tile edits to GameState's tile data. Rectangle fills go through
 * WorldTilesServerController.FillRectangleShared with GameState's tiles, biome ids and heights,
 * and return its result.
 */
using Microsoft.Xna.Framework;
using Shared.Models;
using Calratec.GameModels.Models;
using ObteRa.ServerControllers;

namespace Calratec.GameModels.Controllers;

public static class WorldTileController
{
    public static bool FillRectangle(Rectangle tileBounds, WorldTile worldTile)
    {
        return WorldTilesServerController.FillRectangleShared(tileBounds, worldTile, GameState.WorldTiles,
            GameState.BiomeIds, GameState.TileHeights);
    }
    /// <summary>
    /// Null ground or structure values are passed on as they are; the shared method decides what
    /// they mean.
    /// </summary>
    public static bool FillRectangle(Rectangle tileBounds, WorldTile.GroundType? ground, WorldTile.StructureType? structure)
    {
        return WorldTilesServerController.FillRectangleShared(tileBounds, ground, structure, GameState.WorldTiles,
            GameState.BiomeIds, GameState.TileHeights);
    }
    /// <summary>
    /// Writes one tile's ground directly; a point outside the array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static void SetGroundTile(Point point, WorldTile.GroundType groundType)
    {
        GameState.WorldTiles[point.X, point.Y].Ground = groundType;
    }
}
