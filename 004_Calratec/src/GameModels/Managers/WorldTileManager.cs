/*
 * Applies ground and structure changes to the exterior tile grid through WorldTileController, then
 * asks ExteriorWorldHandler to re-render the chunks covering the changed area. Each method works
 * out a tile rectangle so that only that area is redrawn.
 */
using ObteRa.MessageModels;
using ObteRa.Toolkit;
using Calratec.GameModels.Controllers;
using Calratec.World;
using Microsoft.Xna.Framework;
using Shared.Models;
using System.Collections.Generic;

namespace Calratec.GameModels.Managers
{
    public static class WorldTileManager
    {
        /// <summary>
        /// Whatever FillRectangle reports as updated is passed on so the render refresh can react
        /// to it.
        /// </summary>
        public static void InternalFillRectangle(WorldTilesFillRectangleMessage message)
        {
            var updated = WorldTileController.FillRectangle(message.TileBounds, message.Ground, message.Structure);
            ExteriorWorldHandler.UpdateChunkRenders(message.TileBounds, updated, false);
        }
        public static void WaterFarmland(List<Point> tilePositions)
        {
            if (tilePositions.Count == 0)
                return;

            // The bounds start from the first position even when that tile is already wet, so the
            // refreshed area always includes it.
            var firstPos = tilePositions[0];

            var minX = firstPos.X;
            var maxX = firstPos.X;

            var minY = firstPos.Y;
            var maxY = firstPos.Y;

            var somethingChanged = false;

            // Only tiles that are not already wet are rewritten; if none change, no render refresh
            // is requested.
            foreach (var tilePos in tilePositions)
            {
                var tile = GameState.WorldTiles[tilePos.X, tilePos.Y];

                if (tile.Ground != WorldTile.GroundType.WetFarmland)
                {
                    somethingChanged = true;

                    if (tilePos.X < minX)
                        minX = tilePos.X;

                    if (tilePos.Y < minY)
                        minY = tilePos.Y;

                    if (tilePos.X > maxX)
                        maxX = tilePos.X;

                    if (tilePos.Y > maxY)
                        maxY = tilePos.Y;

                    WorldTileController.SetGroundTile(tilePos, WorldTile.GroundType.WetFarmland);
                }
            }

            if (!somethingChanged)
                return;

            // The max values are inclusive, so one is added to get widths. For example, changed
            // tiles (3, 5) and (6, 5) give a rectangle at (3, 5) sized 4 by 1.
            maxX++;
            maxY++;

            ExteriorWorldHandler.UpdateChunkRenders(new Rectangle(minX, minY, maxX - minX, maxY - minY), false, false);
        }

        /// <summary>
        /// Unlike watering, this sets every listed tile to Farmland whether or not it was wet, and
        /// the bounds cover all of them.
        /// </summary>
        public static void DryFarmland(List<Point> tilePositions)
        {
            if (tilePositions.Count == 0)
                return;

            var bounds = TileBoundsHelper.GetTileBoundsFromPoints(tilePositions);

            foreach (var tilePos in tilePositions)
            {
                WorldTileController.SetGroundTile(tilePos, WorldTile.GroundType.Farmland);
            }

            ExteriorWorldHandler.UpdateChunkRenders(bounds, false, false);
        }
    }
}
