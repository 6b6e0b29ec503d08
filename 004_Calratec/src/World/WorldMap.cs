/*
 * Keeps a per-tile colour map of the outside world and draws it as a minimap or full-screen
 * overlay, with markers, player labels and hover text. The world is cut into 1024×1024-tile parts,
 * each backed by a render target that holds one pixel per tile. UpdateTilesAroundPosition sets a
 * reveal centre and radius, then UpdateRectangle and UpdatePart mark newly seen tiles in
 * GameState.MappedTiles and write their colours. Draw picks the interior or exterior renderer and
 * sets Context. The renderer fills the reused marker and text lists, and DrawMapText draws the
 * queued text afterwards in a second, linearly sampled batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calratec.Database;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI;
using DorleZa.Shared.Models;
using DorleZa.Shared.Graphics;
using ObteRa.Database;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Shared;
using Shared.Data;
using Shared.Text;
using ObteRa.Data.DataModels;
using Shared.Models.Boss;
using ObteRa.Models.Boss;
using Calratec.GameModels;
using FontStashSharp;
using DorleZa.Shared.Graphics;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using ObteRa.Models.Dungeons;
using Calratec.GameModels.Models;
using ObteRa.Data;
using Shared.Models.Quests;
using Calratec.Multiplayer.Models;
using Calratec.GameModels.Managers;

namespace Calratec.World;

/// <summary>
/// Holds the map parts, the zoom level and the per-frame scratch lists shared between the draw
/// helpers. It also holds the reveal state that UpdatePart reads.
/// </summary>
public class WorldMap
{
    public readonly ChunkedWorld World;
    public readonly Guid GameId;
    /// <summary>
    /// Tiles per part on each axis. UpdatePart writes one colour per tile, so this is also the
    /// pixel size of each part's render target.
    /// </summary>
    public readonly Point PartSize = new Point(1024, 1024);
    /// <summary>
    /// Computed with integer division of the world size by PartSize.
    /// </summary>
    public readonly Point PartCount;
    /// <summary>
    /// Row-major: part (x, y) is stored at index x + y * PartCount.X, the same formula
    /// UpdateRectangle uses to look parts up.
    /// </summary>
    public readonly WorldMapPart[] Parts;

    /// <summary>
    /// Hidden makes Draw return at once. Minimap and Overlay pick the layout Draw uses.
    /// </summary>
    public WorldMapMode Mode;
    /// <summary>
    /// Reassigned by Draw every frame before anything is drawn. It changes the text and marker
    /// margins, the label size and whether the local player's name is shown.
    /// </summary>
    public WorldMapContext Context;
    /// <summary>
    /// Screen pixels per tile in overlay mode. Mouse scrolling changes it, and Draw multiplies it
    /// by 4 for interiors.
    /// </summary>
    public float TileScale = 6;
    public bool ShowPois;

    /// <summary>
    /// Cleared and refilled on each exterior draw, so markers cost no allocation per frame.
    /// DrawPlayers also reads it to check the hovered marker.
    /// </summary>
    private readonly List<ImmediateMapMarker> _reuseMarkersList = new();
    /// <summary>
    /// Text queued by DrawPlayers and DrawMapMarkers. It is only drawn when DrawMapText runs, and
    /// it is cleared at the start of the next interior or exterior draw.
    /// </summary>
    private readonly List<ImmediateMapText> _reuseTextList = new();
    
    /// <summary>
    /// Tile position that UpdatePart measures reveal distance from. It must be set before
    /// UpdateRectangle runs.
    /// </summary>
    private Point _updateCenter;
    /// <summary>
    /// Squared reveal radius compared against the weighted squared distance in UpdatePart.
    /// int.MaxValue reveals every tile that is visited.
    /// </summary>
    private int _updateRadiusSquare;
    /// <summary>
    /// Set by QueueUpdateWholeMap and consumed by the next UpdateTilesAroundPosition call.
    /// </summary>
    private bool _shouldUpdateWholeArea;

    /// <summary>
    /// Reset on every exterior draw. It ends up as the Id of the nearest hovered marker that
    /// carries one.
    /// </summary>
    public Guid? HoveredMapMarkerId;
    /// <summary>
    /// Only overwritten from the mouse while no controller is enabled; otherwise it keeps its last
    /// value.
    /// </summary>
    public Vector2? CurrentCursorPosition;

    public WorldMap(ChunkedWorld world, Guid gameId)
    {
        World = world;
        GameId = gameId;

        PartCount = new Point(world.WorldSize.X / PartSize.X, world.WorldSize.Y / PartSize.Y);
        Parts = new WorldMapPart[PartCount.X * PartCount.Y];
        for (var y = 0; y < PartCount.Y; ++y)
        {
            for (var x = 0; x < PartCount.X; ++x)
            {
                // Each part starts at its grid index times PartSize, so part (2, 1) covers tiles
                // 2048–3071 horizontally and 1024–2047 vertically.
                Parts[x + (y * PartCount.X)] = new WorldMapPart(new Point(x, y) * PartSize, PartSize);
            }
        }
    }

    public void UpdateInput(float dt)
    {
        if (Input.InputManager.MouseScrollVerticalDelta != 0)
        {
            // Zoom is exponential in the scroll delta: a delta of 120 multiplies TileScale by
            // 1.001^120, about 1.127, and −120 divides by the same amount.
            TileScale *= (float)Math.Pow(1.001, Input.InputManager.MouseScrollVerticalDelta);
            TileScale = MathHelper.Clamp(TileScale, 0.25f, 8);
        }

        if (!CandideUiSystem.ControllerEnabled)
        {
            CurrentCursorPosition = Input.InputManager.MouseWindowPosition;
        }
    }

    /// <summary>
    /// Scales tile coordinates by tileToScreenScale, then translates so centerTilePos lands in the
    /// middle of the map rectangle. For example, offset (0,0), size (800,600), centre (100,50) and
    /// scale 6 give a translation of (−200,0), so tile (100,50) maps to (400,300).
    /// </summary>
    public Matrix GetTilePosToScreenPosTransform(Vector2 screenPosOffset, Vector2 mapSize, Vector2 centerTilePos, float tileToScreenScale)
    {
        Matrix.CreateScale(tileToScreenScale, tileToScreenScale, 1f, out var transform);
        var translation = screenPosOffset + (mapSize / 2f) - (centerTilePos * tileToScreenScale);
        transform.Translation = translation.ToVector3Xy();

        return transform;
    }

    /// <summary>
    /// Halves the tile scale, clamps it to 1–2 and multiplies by half the UI scale. With tileScale
    /// 6 and UI scale 2 this gives 2×2×0.5 = 2; with tileScale 1 it gives 1×2×0.5 = 1.
    /// </summary>
    public float GetElementScale(float tileScale)
    {
        return Math.Clamp(tileScale / 2, 1, 2) * CandideUiSystem.Scale * .5f;
    }

    /// <summary>
    /// Sets the reveal centre and radius, then repaints either the whole world or a rectangle
    /// around the position. In the whole-world pass the radius still limits which unmapped tiles
    /// get revealed, but every already-mapped tile is redrawn.
    /// </summary>
    public void UpdateTilesAroundPosition(Vector2 centerPosition, int tileRadius)
    {
        var tilePosition = World.WorldToTilePosition(centerPosition);
        _updateCenter = tilePosition;
        _updateRadiusSquare = tileRadius * tileRadius;

        if (_shouldUpdateWholeArea)
        {
            _shouldUpdateWholeArea = false;
            UpdateRectangle(0, 0, World.WorldSize.X, World.WorldSize.Y);
            return;
        }

        // The rectangle spans ±tileRadius horizontally and ±(tileRadius − 2) vertically.
        // UpdateRectangle treats the end values as exclusive, and UpdatePart narrows this further
        // to its ellipse test.
        var startTileX = tilePosition.X - tileRadius;
        var startTileY = tilePosition.Y - tileRadius + 2;
        var endTileX = tilePosition.X + tileRadius;
        var endTileY = tilePosition.Y + tileRadius - 2;

        UpdateRectangle(startTileX, startTileY, endTileX, endTileY);
    }

    /// <summary>
    /// The centre is half the rectangle's width and height. Because the radius is effectively
    /// unlimited, every tile in the rectangle gets revealed regardless of the centre.
    /// </summary>
    public void UpdateWholeRectangle(int startX, int startY, int endX, int endY)
    {
        _updateCenter = new Point((endX - startX) / 2, (endY - startY) / 2);
        _updateRadiusSquare = int.MaxValue;
        UpdateRectangle(startX, startY, endX, endY);
    }

    /// <summary>
    /// Clips the rectangle to the world (end exclusive), then calls UpdatePart for each part the
    /// rectangle overlaps.
    /// </summary>
    public void UpdateRectangle(int startX, int startY, int endX, int endY)
    {
        if (startX < 0)
        {
            startX = 0;
        }
        if (startY < 0)
        {
            startY = 0;
        }
        if (endX >= World.WorldSize.X)
        {
            endX = World.WorldSize.X;
        }
        if (endY >= World.WorldSize.Y)
        {
            endY = World.WorldSize.Y;
        }

        // Part index range by integer division. For example, x from 1000 to 1100 gives fromX = 0
        // and toX = 1099 / 1024 = 1, so both part columns get updated. Math.Min keeps the last
        // index inside the parts array.
        var fromX = startX / PartSize.X;
        var toX = Math.Min((endX - 1) / PartSize.X, PartCount.X - 1);
        var fromY = startY / PartSize.Y;
        var toY = Math.Min((endY - 1) / PartSize.Y, PartCount.Y - 1);

        for (var y = fromY; y <= toY; y++)
        {
            for (var x = fromX; x <= toX; x++)
            {
                var part = Parts[x + (y * PartCount.X)];
                UpdatePart(part, startX, startY, endX, endY);
            }
        }
    }

    /// <summary>
    /// Clips the rectangle to this part and reveals unmapped tiles inside the reveal ellipse. It
    /// then builds a colour array for the clipped rectangle and uploads it to the part's render
    /// target in one SetData call.
    /// </summary>
    public void UpdatePart(WorldMapPart part, int startX, int startY, int endX, int endY)
    {
        var levelTiles = GameState.WorldTiles;

        if (startX < part.TileBounds.X)
        {
            startX = part.TileBounds.X;
        }
        if (startY < part.TileBounds.Y)
        {
            startY = part.TileBounds.Y;
        }
        if (endX >= part.TileBounds.Right)
        {
            endX = part.TileBounds.Right;
        }
        if (endY >= part.TileBounds.Bottom)
        {
            endY = part.TileBounds.Bottom;
        }

        var width = endX - startX;
        var height = endY - startY;
        // Tiles that are skipped keep default(Color), which is transparent black, and that value
        // is uploaded as well.
        var colors = new Color[width * height];
        var addedTiles = 0;

        for (int y = startY; y < endY; y++)
        {
            for (int x = startX; x < endX; x++)
            {
                if (!GameState.MappedTiles[x, y]) // Mark as discovered
                {
                    var diffX = _updateCenter.X - x;
                    // Vertical distance is weighted by 1.41, so the reveal area is an ellipse
                    // about 1.41 times shorter vertically. With radius 10 (square 100), a tile 7
                    // rows away gives (9.87)² ≈ 97.4 and is revealed; 8 rows gives about 127 and
                    // is not. Horizontally, 9 columns gives 81 and is revealed, while 10 gives 100
                    // and is not.
                    var diffY = (_updateCenter.Y - y) * 1.41f;

                    // Tiles that are already mapped skip this test, so they are always repainted
                    // whatever their distance.
                    if (diffX * diffX + diffY * diffY >= _updateRadiusSquare)
                    {
                        continue;
                    }
                    else
                    {
                        GameState.MappedTiles[x, y] = true;
                        addedTiles++;
                    }
                }

                var data = levelTiles[x, y];
                // The Ground and Structure enum values are used directly as indices into the
                // colour tables.
                var groundColor = TileDataBase.Grounds[(int)data.Ground].Color;
                var tileColor = TileDataBase.Structures[(int)data.Structure].Color;
                // A structure colour with zero alpha means the tile shows its ground colour.
                if (tileColor.A == 0)
                {
                    tileColor = groundColor;
                }

                // Row-major index into the clipped rectangle, relative to its own top-left tile.
                colors[(x - startX) + ((y - startY) * width)] = tileColor;
            }
        }

        if (addedTiles > 0)
        {
            // Size bucket from the world's tile width in units of 1024. A 2048-wide world gives 2,
            // which is "small". Widths under 1024 give "mini", and 5 or more gives "giant".
            var chunkSide = levelTiles.GetLength(0) / 1024;

            var trackingEventShort = chunkSide switch
            {
                0 => "exploration:map:discovered:mini",
                1 => "exploration:map:discovered:tiny",
                2 => "exploration:map:discovered:small",
                3 => "exploration:map:discovered:medium",
                4 => "exploration:map:discovered:large",
                _ => "exploration:map:discovered:giant",
            };
            
            // Newly revealed tiles as a fraction of the whole world, counted per part call. For
            // example, 300 tiles in a 2048×2048 world gives 300 / 4194304 ≈ 0.0000715, so one
            // reveal can log several events if it spans several parts.
            var percentageRevealed = (double)addedTiles / (levelTiles.GetLength(0) * levelTiles.GetLength(1));
            
            PlayerGameState.Analytics.Log(trackingEventShort, percentageRevealed);
        }
        
        // The upload rectangle is relative to the part's origin, because each render target pixel
        // is one tile of that part.
        part.RenderTarget.SetData(0, new Rectangle(startX - part.TileBounds.X, startY - part.TileBounds.Y, width, height), colors, 0, colors.Length);
    }

    /// <summary>
    /// Draws a half-transparent black backdrop, then centres the map on the player's current tile.
    /// </summary>
    public void DrawExteriorMap(SpriteBatch batch, Vector2 position, Vector2 size, float scale, float opacity)
    {
        PrimitiveRenderer.DrawRect(batch, position, size.X, size.Y, new Color(0f, 0f, 0f, 0.5f));
        
        // Divides the player's world position by the tile size to get a position in tile units.
        var tileCenterPos = Globals.Game.Player.Position2 / SharedGlobals.TileSize;

        DrawExteriorMap(batch, position, size, scale, tileCenterPos, opacity);
    }

    /// <summary>
    /// Draws the current interior's full map texture under the players and under the world map
    /// markers that belong to the current world. It has no hover handling. DrawPlayers reads
    /// _reuseMarkersSortList, which only DrawMapMarkers fills, so here that list reflects the last
    /// exterior draw.
    /// </summary>
    public void DrawInteriorMap(SpriteBatch batch, Vector2 position, Vector2 size, float scale, float opacity)
    {
        var mapMarkers = _reuseTextList;
        mapMarkers.Clear();
        var font = FontManager.OculiOutline.RenderFont;

        // Opaque backdrop, unlike the half-transparent one used for the exterior map.
        PrimitiveRenderer.DrawRect(batch, position, size.X, size.Y, new Color(0f, 0f, 0f, 1f));

        var finalElementScale = GetElementScale(scale);
        var centerScale = new Vector2(finalElementScale) / 2f;

        var tileCenterPos = Globals.Game.Player.Position2 / SharedGlobals.TileSize;
        var transform = GetTilePosToScreenPosTransform(position, size, tileCenterPos, scale);
        
        // Screen position of tile (0,0), which is where the texture's top-left corner goes.
        var originPosition = Vector2.Transform(Vector2.Zero, transform);

        // Drawn at scale/16, so every 16 texture pixels span the scale screen pixels that the
        // transform gives one tile.
        batch.Draw(InteriorWorldHandler.World.Map.FullTexture, originPosition, null, new Color(1, 1, 1, opacity), 0, Vector2.Zero, scale / 16, SpriteEffects.None, 0);

        DrawPlayers(batch, position, size, finalElementScale, transform, font, mapMarkers, inWorldOnly: true);
        
        foreach (var worldMapMarker in GameState.WorldMapMarkers.Values)
        {
            // Only markers placed in the current world are drawn inside an interior.
            if (worldMapMarker.WorldId != GameState.CurrentWorld.Id)
            {
                continue;
            }
            
            var markerTileCenterPos = worldMapMarker.Position / SharedGlobals.TileSize;
            // The transform already includes the position offset.
            var position2 = Vector2.Transform(markerTileCenterPos, transform);

            var iconData = IconDataBase.GetIconOrNull(worldMapMarker.IconId);
            if (iconData == null)
            {
                continue;
            }

            var icon = iconData.Value.GetIcon(worldMapMarker.IconFlag ?? IconFlag.Small);
            // Icons use half the element scale.
            icon.DrawCentered(batch, position2, Color.White, centerScale.X);
        }
    }

    /// <summary>
    /// Draws every part's render target, then gathers markers from construction sites, buildings,
    /// dungeons, boss locations, active boss fights and world map markers. DrawMapMarkers then
    /// draws them and queues hover text, and DrawPlayers queues the player labels. Everything uses
    /// the same snapped transform.
    /// </summary>
    public void DrawExteriorMap(SpriteBatch batch, Vector2 position, Vector2 size, float scale, Vector2 centerTile, float opacity)
    {
        var finalElementScale = GetElementScale(scale);

        // Round the center position to a multiple of 'scale' to prevent tiles from appearing to have different sizes when moving over the map
        centerTile = Vector2.Round(centerTile * scale) / scale;

        // The transform is built from the snapped centre, so parts and markers shift in whole
        // screen pixels. For example, scale 6 and centre 100.1 give 600.6, which rounds to 601, so
        // the centre becomes about 100.1667.
        var transform = GetTilePosToScreenPosTransform(position, size, centerTile, scale);

        Matrix.Invert(transform);

        // Screen rectangle of the map. DrawMapMarkers culls and hit-tests markers against it.
        var worldRect = new RectangleF(position, size);

        foreach (var part in Parts)
        {
            var partBounds = part.TileBounds;
            var tl = new Point(partBounds.Left, partBounds.Top);
            // Each part's top-left tile is mapped to the screen, and its render target is drawn at
            // scale so that one pixel covers one tile.
            var o = Vector2.Transform(tl.ToVector2(), transform);

            batch.Draw(part.RenderTarget, o, null, new Color(1, 1, 1, opacity), 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        // Cleared before markers are processed; DrawMapMarkers sets it again if a marker with an
        // Id is under the cursor.
        HoveredMapMarkerId = default;

        var mapMarkers = _reuseMarkersList;
        mapMarkers.Clear();
        var mapText = _reuseTextList;
        mapText.Clear();
        var font = FontManager.OculiOutline.RenderFont;

        foreach (var constructionSite in GameState.ConstructionSites.Values)
        {
            // Only sites at least 2×2 tiles get a marker.
            if (constructionSite.TileBounds is { Width: >1, Height: >1 })
            {
                mapMarkers.Add(new ImmediateMapMarker
                {
                    TilePosition = constructionSite.TileBounds.Center.ToVector2(),
                    IconId = "map_marker:construction_site",
                    IconFlag = IconFlag.Small,
                    HoverText = constructionSite.ConstructionModel.Name.GetTranslation(),
                });

                if (constructionSite.ConstructionModel.Type == ConstructionType.CreateBuilding)
                {
                    var building = BuildingDataBase.GetBuildingOrNull(constructionSite.ConstructionModel.SpawnedId);
                    if (building is { IconId: not null })
                    {
                        // Building preview drawn 6 px above the site icon at half size. It is
                        // decorative, so it is never hover-tested and shows no text.
                        mapMarkers.Add(new ImmediateMapMarker
                        {
                            TilePosition = constructionSite.TileBounds.Center.ToVector2(),
                            IconId = building.IconId,
                            ScreenOffset = new Vector2(0, -6),
                            IconFlag = IconFlag.Small,
                            Scale = finalElementScale * .5f,
                            IsDecorative = true,
                        });
                    }
                }
            }
        }

        foreach (var building in GameState.Buildings.Values)
        {
            var bData = BuildingDataBase.GetBuildingOrNull(building.Model.BuildingDataId);
            if (bData is { IconId: not null })
            {
                string? name = null;
                // If a Town Hall: is a townCore building and also has a town id, do the following.
                // Else, show the building type name.
                if (bData.BuildingTypeId == "town_core" && building.Model.TownId != null && GameState.Towns.TryGetValue(building.Model.TownId.Value, out var town))
                {
                    name = town.Model.GetLocalizedName();
                }
                else if (BuildingTypeDataBase.GetBuildingTypeOrNull(bData.BuildingTypeId) is {} buildingType)
                {
                    name = buildingType.Name.GetTranslation();
                }

                mapMarkers.Add(new ImmediateMapMarker
                {
                    TilePosition = building.Model.TileBounds.Center.ToVector2(),
                    IconId = bData.IconId,
                    IconFlag = IconFlag.Small,
                    HoverText = name,
                });
            }
        }

        foreach (var dungeonLocation in GameState.DungeonLocations.Values)
        {
            // Hidden dungeons and boss dungeons are left out. BossDungeon is therefore false
            // below, so Sticky starts false and only a quest sets it.
            if (dungeonLocation.IsHidden)
            {
                continue;
            }

            if (dungeonLocation.BossDungeon)
            {
                continue;
            }
            
            var position2 = dungeonLocation.EntrancePosition.ToVector2() / SharedGlobals.TileSize;

            var color = Color.White;
            
            // Cleared dungeons without a quest are dimmed to alpha 100 of 255.
            if (dungeonLocation.State == DungeonState.Cleared && dungeonLocation.QuestId == null)
            {
                color.A = 100;
            }

            var m = new ImmediateMapMarker
            {
                TilePosition = position2,
                IconId = dungeonLocation.IconId,
                Color = color,
                IconFlag = IconFlag.Small,
                HoverText = dungeonLocation.Name == null ? null : StringDefinitions.GetFormatString(dungeonLocation.NamePrefixKey, dungeonLocation.Name.Value.GetTranslation()),
                Sticky = dungeonLocation.BossDungeon,
            };

            if (dungeonLocation.State == DungeonState.Cleared)
            {
                m.HoverSubtext = StringDefinitions.GetString("Map_DungeonCleared");
            }

            // A quest name replaces the "cleared" subtext and makes the marker sticky. The marker
            // is also given an exclamation badge.
            if (dungeonLocation.QuestId != null && QuestsDataBase.GetQuestOrNull(dungeonLocation.QuestId) is { } quest)
            {
                m.HoverSubtext = quest.Name.GetTranslation();
                m.Sticky = true;
                
                mapMarkers.Add(m);
                
                // The badge is sticky as well, and ScreenOffset is added after edge clamping, so
                // it stays 9 px right and 7 px up (times element scale) from its dungeon icon even
                // when both are pinned to the map edge.
                mapMarkers.Add(new ImmediateMapMarker
                {
                    TilePosition = position2,
                    IconId = "map_marker:exclamation",
                    IconFlag = IconFlag.Small,
                    ScreenOffset = new Vector2(9, -7) * finalElementScale,
                    Color = color,
                    IsDecorative = true,
                    Sticky = true,
                });
                
                // Skips the add below, which would otherwise put the same dungeon marker in the
                // list twice.
                continue;
            }
            
            mapMarkers.Add(m);
        }

        foreach (var bossLocation in GameState.BossLocations.Values)
        {
            if (bossLocation.LocationState == BossLocationState.Hidden)
            {
                continue;
            }
            
            var boss = BossDataBase.GetBossOrNull(bossLocation.BossId);
            if (boss == null)
            {
                continue;
            }
            

            var color = Color.White;

            // Any state other than Available lowers alpha to 160. AlreadyBeaten then overrides
            // this with a reddish tint (G and B at 180) and alpha 100.
            if (bossLocation.LocationState != BossLocationState.Available)
            {
                color.A = 160;
            }
            
            if (bossLocation.LocationState == BossLocationState.AlreadyBeaten)
            {
                color.G = 180;
                color.B = 180;
                color.A = 100;
            }
            
            var m = new ImmediateMapMarker
            {
                TilePosition = bossLocation.IconLocation / SharedGlobals.TileSize,
                IconId = boss.IconId,
                Color = color,
                IconFlag = IconFlag.Small,
                HoverText = boss.LocationName.GetTranslation(),
            };

            // Boss locations stay pinned in view until they have been beaten once.
            if (!bossLocation.HasBeenBeatenOnce)
            {
                m.Sticky = true;
            }
            
            mapMarkers.Add(m);
        }

        foreach (var bossFight in GameState.ActiveBossFights.Values)
        {
            // Only fights in the current world are shown, at the boss's live position in tile
            // units.
            if (bossFight.WorldId != GameState.CurrentWorld.Id)
            {
                continue;
            }

            var boss = BossDataBase.GetBossOrNull(bossFight.BossId);
            if (boss == null)
            {
                continue;
            }

            mapMarkers.Add(new ImmediateMapMarker
            {
                TilePosition = bossFight.CurrentBossLocation / SharedGlobals.TileSize,
                IconId = boss.IconId,
                IconFlag = IconFlag.Small,
                HoverText = boss.Name.GetTranslation(),
                Sticky = true,
            });
        }

        foreach (var worldMapMarker in GameState.WorldMapMarkers.Values)
        {
            // Each marker is moved to the nearest outside position of its world. Markers with no
            // such position are left out. These are the only markers that carry an Id, so they are
            // the only ones that can set HoveredMapMarkerId.
            if (WorldManager.TryGetNearestOutsidePosition(worldMapMarker.WorldId, worldMapMarker.Position.ToVector3Xy(), out var position2))
            {
                mapMarkers.Add(new ImmediateMapMarker
                {
                    Id = worldMapMarker.Id,
                    TilePosition = position2.ToScreenSpace() / SharedGlobals.TileSize,
                    IconId = worldMapMarker.IconId,
                    IconFlag = worldMapMarker.IconFlag ?? IconFlag.Small,
                    HoverText = worldMapMarker.Name,
                    Scale = Context == WorldMapContext.Minimap ? 1 : null,
                });
            }
        }

        // Markers run before players so that DrawPlayers sees this frame's hover results in
        // _reuseMarkersSortList.
        DrawMapMarkers(batch, transform, worldRect, scale, finalElementScale, _reuseMarkersList);
        DrawPlayers(batch, position, size, finalElementScale, transform, font, mapText, inWorldOnly: false);
    }

    /// <summary>
    /// Draws a dot for each living player and queues a name label in texts. Labels are kept inside
    /// the map rectangle and shrink and fade as clamping pushes them away from their dot. The
    /// inWorldOnly flag picks between raw positions in the current world and positions projected to
    /// the outside world.
    /// </summary>
    private void DrawPlayers(SpriteBatch batch, Vector2 position, Vector2 size, float elementScale, Matrix transform, SpriteFontBase font, List<ImmediateMapText> texts, bool inWorldOnly)
    {
        var currentWorldId = GameState.CurrentWorld.Id;

        var noHoveredP = false;

        // noHoveredP stays false, which dims the labels, when the nearest hovered marker has hover
        // text. It also stays false when hover hits exist but the marker list is empty and a
        // cursor is known.
        if (_reuseMarkersSortList.Count == 0)
        {
            noHoveredP = true;
        }
        else if (_reuseMarkersList.Count > 0)
        {
            // DrawMapMarkers sorts this list by cursor distance, so entry 0 is the nearest hovered
            // marker.
            var idx = _reuseMarkersSortList[0].Item1;
            
            if (idx >= 0 && idx < _reuseMarkersList.Count)
            {
                var hoveredMarker = _reuseMarkersList[idx];
            
                if (string.IsNullOrWhiteSpace(hoveredMarker.HoverText))
                {
                    noHoveredP = true;
                }
            }
        }
        else if (!CurrentCursorPosition.HasValue)
        {
            noHoveredP = true;
        }

        var centerScale = new Vector2(elementScale) / 2f;

        foreach (var (pId, player) in GameState.PlayerCharacters)
        {
            if (player.Dead)
            {
                continue;
            }

            var isLocalPlayer = pId == GameState.LocalPlayerId;

            var worldId = player.LastKnownWorldId;
            // The local player always counts as being in the current world. Remote players whose
            // last-known world is the current one but whose character is now elsewhere are
            // skipped.
            if (isLocalPlayer)
            {
                worldId = currentWorldId;
            }
            else if (worldId == currentWorldId && player.Character.WorldId != currentWorldId)
            {
                continue;
            }

            Vector2 drawPos;
            
            // Interior path: the player must be in the current world, and the raw character
            // position is used, or the live player position for the local player.
            if (inWorldOnly)
            {
                if (worldId != currentWorldId)
                {
                    continue;
                }

                var playerPos = player.Character.Position;

                if (isLocalPlayer)
                {
                    playerPos = Globals.Game.Player.Position;
                }
                
                drawPos = Vector2.Transform(playerPos.ToScreenSpace() / SharedGlobals.TileSize, transform);
            }
            else
            {
                if (!worldId.HasValue)
                {
                    continue;
                }
                
                var realPos = player.Character.Position;
                
                // Exterior path: the position is projected to the nearest outside position of the
                // player's world, and players that cannot be projected are skipped.
                if (!WorldManager.TryGetNearestOutsidePosition(worldId.Value, player.Character.Position, out realPos))
                {
                    continue;
                }
                
                drawPos = Vector2.Transform(realPos.ToScreenSpace() / SharedGlobals.TileSize, transform);
            }

            var name = player.Character.Name;

            var showPosition = true;

            var playerTextScale = 1f;

            // Labels on the minimap are drawn at 75% size.
            if (Context == WorldMapContext.Minimap)
            {
                playerTextScale = 0.75f;
            }
            
            if (isLocalPlayer)
            {
                // The local player's label is hidden in the Minimap and Overlay contexts and only
                // shown in FullScreen. Its dot is still drawn.
                if (Context == WorldMapContext.Minimap || Context == WorldMapContext.Overlay)
                {
                    showPosition = false;
                }

                name = StringDefinitions.GetString("Map_You");

                if (currentWorldId == GameState.OutsideWorldId)
                {
                    // In the outside world the local dot uses the live Position2, the same value
                    // that centres the exterior map.
                    drawPos = Vector2.Transform(Globals.Game.Player.Position2 / SharedGlobals.TileSize, transform);
                }
                
                batch.DrawCircle(drawPos, 3, 8, ColorPaletteHelper.WhiteOrange, 3, 0);
            }
            else
            {
                batch.DrawCircle(drawPos, 3, 8, ColorPaletteHelper.BlueLightTurquoise, 3, 0);
            }

            var textScale = centerScale * playerTextScale;

            var textSize = font.MeasureString(name, textScale);

            // Maximum label width is 180 times the half element scale. For example, a centerScale
            // of 0.5 allows 90 px.
            var maxSize = 180 * centerScale.X;
            
            // A label that is too wide is squeezed horizontally, but by no more than 0.75. Any
            // further reduction is applied to both axes. For example, width 300 with a 90 px limit
            // gives newScale 0.3 and scaleDiff 0.4, so X is scaled by 0.75×0.4 = 0.3 and Y by 0.4.
            if (textSize.X > maxSize)
            {
                var newScale = maxSize / textSize.X;
                textSize.X = maxSize;

                if (newScale < 0.75f)
                {
                    var scaleDiff = newScale / 0.75f;
                    
                    newScale = 0.75f;
                    textScale.X *= newScale * scaleDiff;
                    textScale.Y *= scaleDiff;
                    textSize.Y *= scaleDiff;
                }
                else
                {
                    textScale.X *= newScale;
                }
            }

            // Centres the label horizontally on the dot and lifts it one line height plus 6 px,
            // scaled, above the dot.
            var orig = new Vector2(-textSize.X / 2, -(font.LineHeight + 6) * textScale.Y);

            var textArea = drawPos + orig;

            var minAreaSize = Vector2.Zero;
            // Clamp range keeps the whole label inside the map, with a 16 px margin everywhere
            // except on the minimap.
            var maxAreaSize = new Vector2(size.X - textSize.X, size.Y - textSize.Y);

            if (Context != WorldMapContext.Minimap)
            {
                minAreaSize += new Vector2(16, 16);
                maxAreaSize -= new Vector2(16, 16);
            }

            // Clamping is done in map-local coordinates and then converted back to screen space.
            var constrainedArea = position + Vector2.Clamp((textArea) - position, minAreaSize, maxAreaSize);

            var color = StyleHelper.TextNormalColor;
            var dist = Vector2.Distance(constrainedArea, textArea);
            // If clamping moved the label, it is shrunk by a factor taken from the move distance
            // over 0–180 px, and faded using 120–240 px. The clamp range is widened by the old
            // size and narrowed by the new one. The label's offset from the dot is scaled by the
            // same factor before it is clamped again.
            if (dist > 0.0001f)
            {
                var inverseLength = CandideMathHelper.InterpolateBetween(CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(dist, 0, 180)), 1f, 0.5f);
                var opacity = CandideMathHelper.From1To0Between(dist, 120, 240).QuadOut();

                color = StyleHelper.TextNormalColor;
                color.A = (byte)(255 * opacity);

                textScale *= inverseLength;
                maxAreaSize += textSize;
                textSize *= inverseLength;
                maxAreaSize -= textSize;
                textArea += (-orig) + (orig * inverseLength);

                constrainedArea = position + Vector2.Clamp((textArea) - position, minAreaSize, maxAreaSize);
            }

            if (showPosition)
            {
                if (!noHoveredP)
                {
                    // Applied after any fade, so while a marker's hover text shows, every visible
                    // label drops to alpha 64.
                    color.A = 64;
                }
                
                texts.Add(new ImmediateMapText
                {
                    ScreenPosition = constrainedArea,
                    Text = name,
                    TextScale = textScale,
                    Color = color,
                });
            }
        }
    }
    
    /// <summary>
    /// One marker built per frame. Sticky markers are projected onto an inset rectangle so they
    /// stay in view. Decorative markers are never hover-tested. A null Scale falls back to the
    /// element scale and a null Color to white.
    /// </summary>
    private struct ImmediateMapMarker
    {
        public Guid? Id;
        public required Vector2 TilePosition;
        public required string IconId;
        public required IconFlag IconFlag;
        public Vector2 ScreenOffset;
        public Color? Color;
        public float? Scale;
        public bool IsDecorative;
        public string HoverText;
        public string HoverSubtext;
        public bool Sticky;
    }

    /// <summary>
    /// Text queued during marker and player drawing and rendered later by DrawMapText.
    /// </summary>
    private struct ImmediateMapText
    {
        public required Vector2 ScreenPosition;
        public required string Text;
        public required Vector2 TextScale;
        public required Color Color;
    }

    /// <summary>
    /// Holds (marker index, cursor distance) for each marker under the cursor. DrawMapMarkers
    /// refills it every exterior draw, and DrawPlayers reads it.
    /// </summary>
    private readonly List<(int, float)> _reuseMarkersSortList = new();

    /// <summary>
    /// Snaps, projects, culls and draws each marker while collecting those near the cursor. It then
    /// queues hover text for those markers, nearest first, stacked beside the cursor.
    /// </summary>
    private void DrawMapMarkers(SpriteBatch batch, Matrix transform, RectangleF visibleArea, float scale, float elementScale, List<ImmediateMapMarker> mapMarkers)
    {
        // Markers are drawn if they fall within a margin of 32 element units outside the map.
        // Sticky markers are pulled inside an inset of 32 element units, or 16 on the minimap, so
        // their icons are not cut off at the edge.
        var expandedArea = visibleArea.InflateReturnCopy(32 * elementScale, 32 * elementScale);
        var smallMarkerArea = visibleArea;
        if (Context != WorldMapContext.Minimap)
        {
            smallMarkerArea.Inflate(-32 * elementScale, -32 * elementScale);
        }
        else
        {
            smallMarkerArea.Inflate(-16 * elementScale, -16 * elementScale);
        }
        
        _reuseMarkersSortList.Clear();

        for (var i = 0; i < mapMarkers.Count; i++)
        {
            var mapMarker = mapMarkers[i];
            var mapPoint = mapMarker.TilePosition;
            
            // Snaps to the same screen-pixel grid as the map centre. For example, scale 6 and tile
            // 10.3 give 61.8, which rounds to 62, so the tile becomes about 10.333.
            mapPoint *= scale;
            mapPoint.Round();
            mapPoint /= scale;
            
            var pos = Vector2.Transform(mapPoint, transform);

            if (mapMarker.Sticky)
            {
                pos = smallMarkerArea.GetClosestPointOnRect(pos);
            }

            // The offset is added after sticky clamping, so decorations keep their place relative
            // to their base icon.
            pos = Vector2.Round(pos + mapMarker.ScreenOffset);
            
            if (!expandedArea.Contains(pos))
            {
                continue;
            }
            
            var iconData = IconDataBase.GetIconOrNull(mapMarker.IconId);
            if (iconData == null)
            {
                continue;
            }

            var icon = iconData.Value.GetIcon(mapMarker.IconFlag);
            var elementIconScale = mapMarker.Scale ?? elementScale;

            // A marker is a hover candidate if it is not decorative, lies inside the unexpanded
            // map, a cursor is known, and it is within 12 × UI scale px of the cursor. With UI
            // scale 2 that means under 24 px.
            if (!mapMarker.IsDecorative && visibleArea.Contains(pos) && CurrentCursorPosition != null)
            {
                var diff = Vector2.Distance(CurrentCursorPosition.Value, pos);

                if (diff < (24 * CandideUiSystem.Scale) * .5f)
                {
                    _reuseMarkersSortList.Add(new ValueTuple<int, float>(i, diff));
                }
            }
            
            icon.DrawCentered(batch, pos, mapMarker.Color ?? Color.White, elementIconScale);
        }
        
        if (_reuseMarkersSortList.Count == 0 || !CurrentCursorPosition.HasValue)
        {
            return;
        }

        // Ascending by distance, so the nearest marker's text comes first. List.Sort is not
        // stable, so markers at equal distances have no fixed order.
        _reuseMarkersSortList.Sort((a, b) => Comparer<float>.Default.Compare(a.Item2, b.Item2));

        var textCounter = 0f;
        
        foreach (var (markerIdx, _) in _reuseMarkersSortList)
        {
            var mapMarker = mapMarkers[markerIdx];

            if (mapMarker.HoverText != null)
            {
                var textToShow = mapMarker.HoverText;
                var hoverFont = FontManager.OculiOutline.RenderFont;
                var hoverScale = new Vector2(CandideUiSystem.Scale * .5f);
                // Alpha falls from 255 towards 96 as textCounter goes from 0 to 6, so lower lines
                // fade.
                var alpha = (byte)CandideMathHelper.InterpolateBetween(CandideMathHelper.From0To1Between(textCounter, 0, 6).QuadOut(), 255, 96);
                var color = new Color(StyleHelper.TextNormalColor, alpha);
                // Text starts 24 × hoverScale px right of the cursor. The vertical offset is
                // −(LineHeight + 6) × hoverScale × (0.5 − counter), so the first line sits half a
                // step above the cursor and each later line is one step lower. The post-increment
                // advances the counter.
                var textPos = CurrentCursorPosition.Value + new Vector2(24 * hoverScale.X, -(hoverFont.LineHeight + 6) * hoverScale.X * (.5f - textCounter++));
                var textSize = hoverFont.MeasureString(textToShow, hoverScale);
                
                var minAreaSize = Vector2.Zero;
                var maxAreaSize = new Vector2(visibleArea.Width - textSize.X, visibleArea.Height - textSize.Y);

                if (Context != WorldMapContext.Minimap)
                {
                    minAreaSize += new Vector2(16, 16);
                    maxAreaSize -= new Vector2(16, 16);
                }

                var constrainedArea = visibleArea.TopLeft + Vector2.Clamp((textPos) - visibleArea.TopLeft, minAreaSize, maxAreaSize);
                
                var m = new ImmediateMapText
                {
                    ScreenPosition = constrainedArea,
                    Text = textToShow,
                    TextScale = hoverScale,
                    Color = color,
                };
                _reuseTextList.Add(m);
                
                if (mapMarker.HoverSubtext != null)
                {
                    // The subtext is placed one line below its heading and takes up a counter
                    // slot, so the next marker's text is pushed past it.
                    textCounter += 1;
                    _reuseTextList.Add(new ImmediateMapText
                    {
                        ScreenPosition = m.ScreenPosition + new Vector2(0 * hoverScale.X, hoverFont.LineHeight * hoverScale.X),
                        Text = mapMarker.HoverSubtext,
                        TextScale = hoverScale,
                        Color = new Color(StyleHelper.TextYellowColor, alpha),
                    });
                }
            }

            // Only the first marker in sorted order that has an Id is recorded. That marker may
            // have no hover text.
            if (!HoveredMapMarkerId.HasValue && mapMarker.Id.HasValue)
            {
                HoveredMapMarkerId = mapMarker.Id.Value;
            }
        }
    }
    
    /// <summary>
    /// Draws the queued text. Draw calls it in its own batch with linear sampling, after the
    /// point-sampled map batch has ended.
    /// </summary>
    public void DrawMapText(SpriteBatch batch)
    {
        var font = FontManager.OculiOutline.RenderFont;
        
        foreach (var t in _reuseTextList)
        {
            font.DrawText(batch, t.Text, t.ScreenPosition, t.Color, 0, default, t.TextScale);
        }
    }

    /// <summary>
    /// Draws the parts at 80% opacity, with construction and building icons placed directly and no
    /// hover, stickiness or text. Icon scale is scale/2 clamped between 1 and max(2,
    /// (int)(CameraScale / 1.5)). For example, CameraScale 4.5 gives an upper bound of 3.
    /// </summary>
    public void DrawTownMap(SpriteBatch batch, Vector2 position, Vector2 size, float scale, Vector2 tileCenterPos)
    {
        var centerScale = new Vector2(Math.Clamp(scale / 2, 1, Math.Max(2, (int)(Globals.CameraScale / 1.5f))));

        var transform = GetTilePosToScreenPosTransform(position, size, tileCenterPos, scale);

        foreach (var part in Parts)
        {
            Vector2 o;
            {
                o = Vector2.Transform(part.TileBounds.Location.ToVector2(), transform);
            }

            batch.Draw(part.RenderTarget, o, null, new Color(1, 1, 1, .8f), 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
        
        foreach (var constructionSite in GameState.ConstructionSites.Values)
        {
            if (constructionSite.TileBounds is { Width: >1, Height: >1 })
            {
                var position2 = Vector2.Transform(constructionSite.TileBounds.Center.ToVector2(), transform);
                var iconData = IconDataBase.GetIconOrNull("map_marker:construction_site");
                if (iconData == null)
                {
                    continue;
                }
                
                var icon = iconData.Value.GetIcon(IconFlag.Small);
                icon.DrawCentered(batch, position2, Color.White, centerScale.X);

                if (constructionSite.ConstructionModel.Type == ConstructionType.CreateBuilding)
                {
                    var building = BuildingDataBase.GetBuildingOrNull(constructionSite.ConstructionModel.SpawnedId);
                    if (building != null)
                    {
                        iconData = IconDataBase.GetIconOrNull(building.IconId);
                        if (iconData == null)
                        {
                            // A missing icon for the planned building skips the rest of this site.
                            // The site icon has already been drawn by then.
                            continue;
                        }
                        
                        icon = iconData.Value.GetIcon(IconFlag.Small);
                        icon.DrawCentered(batch, position2 + new Vector2(0, -6), new Color(1f, 1f, 1f, 1f), centerScale.X * .5f);
                    }
                }
            }
        }

        foreach (var building in GameState.Buildings.Values)
        {
            var position2 = Vector2.Transform(building.Model.TileBounds.Center.ToVector2(), transform);
            var bData = BuildingDataBase.GetBuildingOrNull(building.Model.BuildingDataId);
            if (bData != null)
            {
                var iconData = IconDataBase.GetIconOrNull(bData.IconId);
                if (iconData == null)
                {
                    continue;
                }
                
                var icon = iconData.Value.GetIcon(IconFlag.Small);
                icon.DrawCentered(batch, position2, Color.White, centerScale.X);
            }
        }
    }

    /// <summary>
    /// Deferred: the next UpdateTilesAroundPosition call repaints the full world once and clears
    /// the flag.
    /// </summary>
    public void QueueUpdateWholeMap()
    {
        _shouldUpdateWholeArea = true;
    }

    /// <summary>
    /// Picks the interior or exterior renderer; interiors get 4× the tile scale. Minimap mode draws
    /// a square in the top-right corner at scale 5 × mult and full opacity. Overlay fills the
    /// viewport at TileScale × mult and 0.9 opacity. Each mode ends with a separate text batch.
    /// </summary>
    public void Draw(SpriteBatch batch, bool interior)
    {
        if (Mode == WorldMapMode.Hidden)
        {
            return;
        }

        var visibleSize = batch.GraphicsDevice.Viewport.Bounds.Size.ToVector2();
        
        float mult;
        Action<SpriteBatch, Vector2, Vector2, float, float> drawFunc;

        if (interior)
        {
            mult = 4;
            drawFunc = DrawInteriorMap;
        }
        else
        {
            mult = 1;
            drawFunc = DrawExteriorMap;
        }

        if (Mode == WorldMapMode.Minimap)
        {
            Context = WorldMapContext.Minimap;
            // The square's side is a quarter of the viewport height. On 1920×1080 it is 270×270,
            // placed 8 × UI scale px from the top and right edges.
            var outerSize = visibleSize / 4;
            outerSize.X = outerSize.Y;
            var outerPos = new Vector2(8, 8) * CandideUiSystem.Scale;
            var outerTL = new Vector2(visibleSize.X, 0) - new Vector2(outerSize.X, 0) + new Vector2(-outerPos.X, outerPos.Y);

            // Limits minimap drawing to its square when used with the UI rasterizer state passed
            // to Begin below.
            batch.GraphicsDevice.ScissorRectangle = new Rectangle(outerTL.ToPoint(), outerSize.ToPoint());

            var rasterizerState = UiRenderContext.UiRasterizerState;
            
            batch.Begin(SpriteSortMode.Deferred, Globals.NonPreMultipliedMaxAlpha, SamplerState.PointClamp, DepthStencilState.Default, rasterizerState);
            
            drawFunc(batch, outerTL, outerSize, 5 * mult, 1);
            
            batch.End();
            
            batch.Begin(SpriteSortMode.Deferred, Globals.NonPreMultipliedMaxAlpha, SamplerState.LinearClamp, DepthStencilState.Default, rasterizerState);
            DrawMapText(batch);
            batch.End();

            return;
        }
        
        Context = WorldMapContext.Overlay;
        batch.Begin(SpriteSortMode.Deferred, Globals.NonPreMultipliedMaxAlpha, SamplerState.PointClamp, DepthStencilState.Default, null, null);

        drawFunc(batch, Vector2.Zero, visibleSize, TileScale * mult, .9f);

        batch.End();
        
        batch.Begin(SpriteSortMode.Deferred, Globals.NonPreMultipliedMaxAlpha, SamplerState.LinearClamp, DepthStencilState.Default, null, null);
        DrawMapText(batch);
        batch.End();
    }

    /// <summary>
    /// Only closes the overlay. A visible minimap is left unchanged.
    /// </summary>
    public void CancelOverlay()
    {
        if (Mode == WorldMapMode.Overlay)
        {

            Mode = WorldMapMode.Hidden;
        }
    }

    
    #region Disposing

    private bool _hasDisposed = false;

    /// <summary>
    /// Frees every part's render target. The flag makes repeated calls do nothing.
    /// </summary>
    public void Dispose()
    {
        if (_hasDisposed)
        {
            return;
        }
        
        _hasDisposed = true;

        foreach (var p in Parts)
        {
            p.RenderTarget.Dispose();
        }
    }

    #endregion

    public enum WorldMapMode
    {
        Hidden,
        Minimap,
        Overlay,
    }

    /// <summary>
    /// Draw only ever assigns Minimap or Overlay; FullScreen is never set by this class.
    /// </summary>
    public enum WorldMapContext
    {
        Minimap,
        Overlay,
        FullScreen,
    }
}
