/*
 * Draws the placement preview for one construction at one top-left tile, as a translucent
 * highlight over each footprint tile. For each footprint area it picks one of three displays. If
 * the whole-construction condition check fails, water-connected areas show a road-aware map with
 * water-droplet icons, and other areas show highlight frame 3. If the conditions pass but the
 * area's position check is not fully valid, per-tile highlight ids from ConstructionHelper are
 * drawn, with pulsing icons over blocking entities. Otherwise the area gets highlight frame 1. The
 * line, rectangle and single handlers all route their previews through this method.
 */
using System;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Models;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction.Constructing;

public static class SharedDrawingHandler
{
    public static void DrawInWorldUi(SpriteBatch batch, PlacingConstruction placingConstruction,
        Point placingTopLeftTile, string biomeCategory)
    {
        // Negative tiles, such as the (-1, -1) no-start marker, draw nothing.
        if (placingTopLeftTile.X < 0)
        {
            return;
        }

        if (placingTopLeftTile.Y < 0)
        {
            return;
        }

        var tileSize = SharedGlobals.TileSize;
        // World pixel position of the top-left tile. Each footprint tile is drawn at an offset
        // from it.
        var endPos = new Vector2(placingTopLeftTile.X, placingTopLeftTile.Y) * tileSize;
        var valid = new Color(Color.White, 0.55f);
        foreach (var space in placingConstruction.SpaceInfo.Areas)
        {
            var area = space;
            var conditionBounds = area.TileBounds;
            // HasConditionsMet covers the whole construction and not this area alone, so it gives
            // the same answer for every area in the loop.
            if (!placingConstruction.PlacingConstructionData.HasConditionsMet(placingTopLeftTile, biomeCategory))
            {
                if (area.Requirements.HasFlags(ConstructionSpaceInfo.PlacementRequirements.WaterConnected))
                {
                    var icon = IconDataBase.GetIconOrMissing("water_droplets")
                        .GetIconOrDefault(IconFlag.None);
                    // Map size, used to skip footprint tiles outside the world grid before
                    // indexing WorldTiles.
                    var mapWidth = GameState.WorldTiles.GetLength(0);
                    var mapHeight = GameState.WorldTiles.GetLength(1);

                    for (var i = 0; i < conditionBounds.Width; i++)
                    {
                        for (var j = 0; j < conditionBounds.Height; j++)
                        {
                            // The area's own offset inside the footprint is added, so multi-area
                            // constructions draw each area in place.
                            var tilePosX = placingTopLeftTile.X + i + area.TileBounds.X;
                            var tilePosY = placingTopLeftTile.Y + j + area.TileBounds.Y;
                            if (tilePosX < 0 || tilePosY < 0 || tilePosX >= mapWidth || tilePosY >= mapHeight)
                            {
                                continue;
                            }

                            // A tile with the Road flag counts as occupied and gets frame 1 with
                            // no icon. Any other tile gets frame 3 and a water-droplet icon.
                            var occupied = GameState.WorldTiles[tilePosX, tilePosY].Structure
                                .HasFlag(WorldTile.StructureType.Road);
                            var blueWhenFindBuildableEveryFault =
                                endPos + (new Vector2(i + area.TileBounds.X, j + area.TileBounds.Y) * tileSize);
                            var valueFindableTile = occupied ? 1 : 3;

                            ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(
                                batch,
                                blueWhenFindBuildableEveryFault,
                                valueFindableTile,
                                valid
                            );

                            // Icon
                            if (!occupied)
                            {
                                // The icon is drawn one pixel up and left of the tile, at a fixed
                                // alpha of 150.
                                icon.SpriteSheet.Draw(
                                    batch,
                                    blueWhenFindBuildableEveryFault + new Vector2(-1, -1),
                                    icon.Frame,
                                    new Color(255, 255, 255, 150)
                                );
                            }
                        }
                    }
                }
                else
                {
                    // Areas without a water requirement just get frame 3 on every tile when the
                    // conditions fail.
                    for (var i = 0; i < conditionBounds.Width; i++)
                    {
                        for (var j = 0; j < conditionBounds.Height; j++)
                        {
                            var pos = endPos +
                                      (new Vector2(i + area.TileBounds.X, j + area.TileBounds.Y) * tileSize);
                            ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(
                                batch,
                                pos,
                                3,
                                valid
                            );
                        }
                    }
                }
            }
            else if (ConstructionHelper.IsValidConstructionPosition(area, placingTopLeftTile) !=
                     ConstructionHelper.ConstructionValidEnum.Valid)
            {
                // This is called for this area before ValidTiles is read below, so the per-tile
                // ids match the area being drawn.
                ConstructionHelper.CalculateValidTiles(area, placingTopLeftTile);

                for (var i = 0; i < conditionBounds.Width; i++)
                {
                    for (var j = 0; j < conditionBounds.Height; j++)
                    {
                        var pos = endPos + (new Vector2(i + area.TileBounds.X, j + area.TileBounds.Y) * tileSize);
                        // ValidTiles is indexed row by row as i + j * width. For example, in a
                        // 3-wide area, tile (1,2) reads index 7.
                        var tileHighlightId =
                            ConstructionHelper.ValidTiles[i + j * conditionBounds.Width];
                        ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(
                            batch,
                            pos,
                            tileHighlightId,
                            valid
                        );
                    }
                }

                if (ConstructionHelper.BlockingEntityPositions.Count > 0)
                {
                    var iconData = IconDataBase.GetIconOrMissing("ui:no");
                    var icon = iconData.GetIconOrDefault(IconFlag.None);
                    // Alpha is 0.75 plus 0.15 times a sine of game time at 3 radians per second,
                    // so it pulses between 0.6 and 0.9.
                    var lowOverlayAlpha = 0.6f + MathF.Sin((float)Globals.GameTime.TotalGameTime.TotalSeconds * 3f) * 0.15f + 0.15f;
                    var alpha = new Color(1f, 1f, 1f, lowOverlayAlpha);
                    foreach (var pos in ConstructionHelper.BlockingEntityPositions)
                    {
                        // Entity positions are converted to screen space, and the icon is scaled
                        // by interface scale divided by camera scale.
                        icon.DrawCentered(
                            batch,
                            pos.ToScreenSpace(),
                            alpha,
                            Globals.InterfaceScale / Globals.CameraScale
                        );
                    }
                }
            }
            else
            {
                // The conditions are met and the area's position is fully valid, so every tile
                // gets frame 1.
                for (var i = 0; i < conditionBounds.Width; i++)
                {
                    for (var j = 0; j < conditionBounds.Height; j++)
                    {
                        var pos = endPos + (new Vector2(i + area.TileBounds.X, j + area.TileBounds.Y) * tileSize);
                        ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(
                            batch,
                            pos,
                            1,
                            valid
                        );
                    }
                }
            }
        }
    }
}
