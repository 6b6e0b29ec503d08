/*
 * Keeps the client's copy of the chunked outdoor world and the building exteriors placed on it.
 * Visible chunks are requested from the server, and each reply is copied into the shared GameState
 * tile, height and biome grids. The chunk is then remeshed, and it and its neighbours are
 * auto-tiled again. Exteriors are held in a dictionary by world id and in an AABB tree, so
 * per-frame updates, transport-node checks, render preparation and the collision and height
 * queries only visit exteriors overlapping the area asked about. SyncFullGameState builds World
 * and the grids that the other methods read; most methods return early while World is null.
 */
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using ObteRa;
using ObteRa.Entities;
using ObteRa.MessageModels.Chunks;
using ObteRa.MessageModels.Crops;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using ObteRa.World;
using ObteRa.World.Generation;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.PlayerMode;
using Calratec.UserSettings;
using Calratec.World.AutoMesh;
using Calratec.World.AutoTile;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Items;
using Shared.World;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Calratec.Graphics.VisualDebug;

namespace Calratec.World;

public static partial class ExteriorWorldHandler
{
    /// <summary>
    /// Null until SyncFullGameState builds it from the server's world config; most methods here
    /// return early while it is null.
    /// </summary>
    public static ChunkedWorld? World;

    /// <summary>
    /// Counts down in seconds, but only on frames where every visible chunk is Loaded. When it
    /// reaches zero the world map is refreshed and WorldMapUpdateTime is added back.
    /// </summary>
    public static float WorldMapUpdateTimer = WorldMapUpdateTime;

    /// <summary>
    /// Disposed and rebuilt on every full state sync. Update cycles its display mode with the
    /// overlay key binding and forwards input to it while it is shown.
    /// </summary>
    public static WorldMap? WorldMap;

    /// <summary>
    /// Created lazily by UpdateWorldMap the first time a refresh happens while zoomed out.
    /// SyncFullGameState disposes it and sets it to null, so the next zoomed-out refresh builds it
    /// for the new world.
    /// </summary>
    public static FogOfWarWorldMap? FogOfWarWorldMap;

    /// <summary>
    /// This timer controls the frequency of updates to the world map,
    /// which controls the visibility of chunks on it.
    /// </summary>
    public const float WorldMapUpdateTime = 1f;

    /// <summary>
    /// Position when world map was last updated.
    /// </summary>
    private static Point _lastWorldMapUpdatePosition;

    /// <summary>
    /// Holds the same ExteriorWorld objects as ExteriorWorldsTree, keyed by world id.
    /// AddExteriorWorld, ChangeExteriorWorldMap and RemoveWorld update both together, so the two
    /// stay in step.
    /// </summary>
    public static readonly Dictionary<Guid, ExteriorWorld> ExteriorWorlds = [];
    /// <summary>
    /// Spatial index over exterior pixel bounds. Each ExteriorWorld keeps the TreeLeaf returned by
    /// Add, so it can later be removed or have its item swapped without searching the tree.
    /// </summary>
    public static readonly AabbTree<ExteriorWorld> ExteriorWorldsTree = new(64, 16);

    /// <summary>
    /// The viewport in tile coordinates, recomputed by Update from the camera centre before
    /// exteriors are updated.
    /// </summary>
    public static Rectangle VisibleTileBounds;

    /// <summary>
    /// VisibleTileBounds scaled into pixels. UpdateExteriors, CheckTransportNodes and BeforeRender
    /// query the exterior tree with it, so it must be set before they run each frame.
    /// </summary>
    public static RectangleF VisiblePixelBounds;

    /// <summary>
    /// A single auto-tiler shared by every chunk. Its RuleSet is also handed to AutoMesher, so
    /// reloading the rules affects both tile rendering and meshing.
    /// </summary>
    public static readonly AutoTiler Tiler = new();

    #region Debug

    /// <summary>
    /// Turns on CreateVisualDebug from UpdateDebug and the ground overlays drawn during the texture
    /// pass of Draw.
    /// </summary>
    public static bool Debug;

    /// <summary>
    /// When set, UpdateDebug turns left and right mouse clicks into single-tile fill requests sent
    /// to the server.
    /// </summary>
    public static bool TilePlaceMode;

    /// <summary>
    /// Read by DebugDrawGround to outline generated points of interest that overlap the camera.
    /// </summary>
    public static bool ShowPois;

    /// <summary>
    /// Read by DebugDrawGround to shade potential point-of-interest positions that overlap the
    /// camera.
    /// </summary>
    public static bool ShowPotentialPois;

    /// <summary>
    /// Enables chunk outlines, the viewport box and the reach circles in CreateVisualDebug and
    /// DebugDrawGround.
    /// </summary>
    public static bool DebugChunksVisuals;

    /// <summary>
    /// Shows the ground, structure, tile position and biome under the mouse. It is only read inside
    /// CreateVisualDebug, so it has no effect unless Debug is also on.
    /// </summary>
    public static bool TileInspector = true;
    /// <summary>
    /// A null value matches the "&lt;Ignore&gt;" choice in the ImGui tile placing tool. The value
    /// is passed unchanged to the fill request for that mouse button.
    /// </summary>
    private static WorldTile.GroundType? _leftMouseButtonGround;
    private static WorldTile.StructureType? _leftMouseButtonStructure;
    private static WorldTile.GroundType? _rightMouseButtonGround;
    private static WorldTile.StructureType? _rightMouseButtonStructure;

    /// <summary>
    /// The last tile painted while each button is held. A held button sends a new request only when
    /// the mouse enters a different tile, not on every frame.
    /// </summary>
    private static Point _lastLeftPlacePosition;
    private static Point _lastRightPlacePosition;

    #endregion Debug

    /// <summary>
    /// Runs once per frame. Entity updates and auto-tiler layer updates happen even before a world
    /// exists; the rest needs World. Order matters: bounds are computed before exteriors, transport
    /// nodes and debug tools query them, and chunk requests are issued before the world map decides
    /// whether everything is loaded.
    /// </summary>
    public static void Update(GameTime gt)
    {
        GameState.EntitySystem.UpdateAll(gt);

        AutoTilerLayers.Update();

        if (World == null)
            return;

        // The camera centre drives chunk streaming, viewport bounds and world map refreshes. The
        // player position falls back to it when there is no player or the player entity has been
        // removed.
        var cameraPosition = Globals.Game.Camera.CurrentPositionCenter;
        var playerPosition = cameraPosition;
        if (Globals.Game.Player is { Removed: false })
            playerPosition = Globals.Game.Player.Position2;

        // Only the BigModeManager mode supplies a workbench position; in any other mode
        // CheckChunks receives null for it.
        Vector2? workbenchPosition = null;
        if (Globals.Game.ModeManager is BigModeManager bigMode)
            workbenchPosition = bigMode.WorkbenchEntity?.Position2;

        // The world's chunk bookkeeping gets the camera, player and workbench positions before the
        // visible chunk list is walked below.
        World.CheckChunks(cameraPosition, playerPosition, workbenchPosition);

        // Rebuilt every frame so the tree queries below use this frame's viewport. For example, a
        // 40x24 tile viewport at tile (30,18) becomes a pixel rectangle at 30×TileSize,
        // 18×TileSize, covering 40×TileSize by 24×TileSize.
        VisibleTileBounds = GetViewportTileBounds(cameraPosition);
        VisiblePixelBounds = VisibleTileBounds.ToRectangleF() * SharedGlobals.TileSize;

        UpdateExteriors(gt);

        CheckTransportNodes();

        UpdateDebug(cameraPosition);

        // Stays true only if every visible chunk is Loaded. A single chunk still in None or
        // Loading holds back the timed world map refresh below.
        bool loaded = true;
        for (int i = 0; i < World.VisibleChunksCount; i++)
        {
            WorldChunk chunk = World.VisibleChunks[i];
            if (chunk.State != WorldChunkState.Loaded)
                loaded = false;

            // Only chunks in the None state are requested, and each is moved to Loading at once so
            // later frames do not request it again. The reply goes to ReceiveChunkData. Failure
            // goes to a pooled listener bound to this chunk's position, which unloads the chunk.
            switch (chunk.State)
            {
                case WorldChunkState.None:
                    NetworkManager.Get<ChunkDataMessage>("get-chunk", chunk.Position,
                        ReceiveChunkData, 2f, GetChunkLoadErrorListener(chunk.Position).OnReceiveChunkDataError);
                    chunk.State = WorldChunkState.Loading;
                    break;
            }
        }

        // Map handling needs a WorldMap, which SyncFullGameState creates together with World.
        if (WorldMap != null)
        {
            float elapsedSeconds = (float)gt.ElapsedGameTime.TotalSeconds;

            // Don't allow the world map on games that are in the map editor, etc.
            if (Globals.Game.ModeManager is not StandardModeManager)
                WorldMap.CancelOverlay();
            else
            {
                // The key cycles Hidden → Minimap → Overlay → Hidden. MiniMapOpen is saved on
                // entering Minimap and on returning to Hidden, so SyncFullGameState can reopen the
                // minimap in a later session.
                if (PlayerControllerKeyBinds.BindOverlayMap.Pressed())
                {
                    if (WorldMap.Mode == WorldMap.WorldMapMode.Hidden)
                    {
                        WorldMap.Mode = WorldMap.WorldMapMode.Minimap;
                        GameUserSettings.GameAutoUserSettings.MiniMapOpen = true;
                    }
                    else if (WorldMap.Mode == WorldMap.WorldMapMode.Minimap)
                        WorldMap.Mode = WorldMap.WorldMapMode.Overlay;
                    else
                    {
                        WorldMap.Mode = WorldMap.WorldMapMode.Hidden;
                        GameUserSettings.GameAutoUserSettings.MiniMapOpen = false;
                    }
                }
            }

            // The refresh fires either when the timer runs out or at once when the camera centre
            // has moved into a different tile since the last refresh; the second case also
            // restarts the timer. For example, with a 16-pixel tile, moving from x=31 to x=33
            // changes the tile from 1 to 2 and triggers a refresh.
            if (loaded)
            {
                WorldMapUpdateTimer -= elapsedSeconds;
                if (WorldMapUpdateTimer <= 0)
                {
                    // Adding the period back instead of resetting it keeps the overshoot. A timer
                    // at -0.02 becomes 0.98, so refreshes stay close to one second apart.
                    WorldMapUpdateTimer += WorldMapUpdateTime;
                    UpdateWorldMap(cameraPosition);
                }
                else
                {
                    if (_lastWorldMapUpdatePosition != (cameraPosition / SharedGlobals.TileSize).ToPoint())
                    {
                        WorldMapUpdateTimer = WorldMapUpdateTime;
                        UpdateWorldMap(cameraPosition);
                    }
                }
            }

            // Map input is only handled while the map is shown as minimap or overlay; in Hidden
            // mode keys go nowhere.
            switch (WorldMap.Mode)
            {
                case WorldMap.WorldMapMode.Minimap:
                case WorldMap.WorldMapMode.Overlay:
                    WorldMap.UpdateInput(elapsedSeconds);
                    break;
            }
        }
    }

    /// <summary>
    /// Update passes the camera centre here. The tile it falls in is stored so Update can detect
    /// when the camera moves to another tile. The same radius of 20 is passed to both the world map
    /// and the fog-of-war map.
    /// </summary>
    private static void UpdateWorldMap(Vector2 playerPosition)
    {
        _lastWorldMapUpdatePosition = (playerPosition / SharedGlobals.TileSize).ToPoint();

        int radius = 20;

        WorldMap!.UpdateTilesAroundPosition(playerPosition, radius);

        // The fog-of-war map exists only once the view has been zoomed out. It is built on the
        // first such refresh, queued for a whole-map update and then updated around the position
        // like the world map.
        if (Globals.ZoomedOut)
        {
            if (FogOfWarWorldMap == null)
            {
                FogOfWarWorldMap = new FogOfWarWorldMap(World!);
                FogOfWarWorldMap.QueueUpdateWholeMap();
            }

            FogOfWarWorldMap.Update(playerPosition, radius);
        }
    }

    /// <summary>
    /// Runs in two passes. First, each exterior overlapping the viewport is updated with TempState
    /// pointing at its building and the building's pixel offset. Then every known exterior is
    /// visited for unloading. Those flagged LoadedThisUpdate have the flag cleared and skip the
    /// timer. Any other exterior that is still Loaded adds the frame time to UnloadTimer and is
    /// unloaded once it reaches one second.
    /// </summary>
    private static void UpdateExteriors(GameTime gt)
    {
        if (World == null)
            return;

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(VisiblePixelBounds))
        {
            // Records which exterior is being updated. Together with the building and offset
            // below, this lets code called from exteriorWorld.Update know which building it is
            // working in.
            TempState.DebugCurrentlyUpdatingWorldId = exteriorWorld.WorldId;
            // The offset is the building's tile location times the tile size, held as a 3D vector.
            // For example, tile (10,4) with 16-pixel tiles gives (160,64,0) if ToVector3Xy fills X
            // and Y.
            if (GameState.Worlds.TryGetValue(exteriorWorld.WorldId, out WorldModel? world) &&
                GameState.TryGetBuilding(world.BuildingId, out var building))
            {
                TempState.CurrentlyUpdatingBuilding = building;
                TempState.CurrentlyUpdatingBuildingOffset = (building.Model.TileBounds.Location * World.TileSize).ToVector3Xy();
            }
            else
            {
                TempState.CurrentlyUpdatingBuilding = null;
                TempState.CurrentlyUpdatingBuildingOffset = new Vector3();
            }

            exteriorWorld.SetLoaded();
            exteriorWorld.Update(gt);
        }

        // Cleared after the loop so code running later in the frame does not see the last
        // exterior's building or offset.
        TempState.CurrentlyUpdatingBuilding = null;
        TempState.CurrentlyUpdatingBuildingOffset = new Vector3();
        TempState.DebugCurrentlyUpdatingWorldId = null;

        var elapsedSeconds = (float)gt.ElapsedGameTime.TotalSeconds;

        // Walks the dictionary rather than the tree, so exteriors that have left the viewport are
        // visited too and can unload.
        foreach (var exteriorWorld in ExteriorWorlds.Values)
        {
            if (exteriorWorld.LoadedThisUpdate)
            {
                exteriorWorld.LoadedThisUpdate = false;

                continue;
            }

            if (!exteriorWorld.Loaded)
                continue;

            // An exterior that is no longer updated reaches the one-second threshold after about
            // one second of frames and is unloaded.
            exteriorWorld.UnloadTimer += elapsedSeconds;
            if (exteriorWorld.UnloadTimer >= 1f)
                exteriorWorld.SetUnloaded();
        }
    }

    /// <summary>
    /// Puts the player position into the 3D space used by transport node boxes with ToXzy. Each
    /// node is then tested in its exterior's local space by subtracting the exterior's top-left. A
    /// node whose box contains the player calls WorldManager.EnterBuilding with that exterior's
    /// world id.
    /// </summary>
    private static void CheckTransportNodes()
    {
        Vector3 playerPosition3 = Globals.Game.Player.Position.ToXzy();

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(VisiblePixelBounds))
        {
            // ToVector3Xz turns the 2D top-left into the same 3D layout as the player position, so
            // the subtraction below yields coordinates relative to the exterior.
            var worldOffset = exteriorWorld.Bounds.TopLeft.ToVector3Xz();

            foreach (TransportNode transportNode in exteriorWorld.WorldData.SharedWorld.TransportNodes)
            {
                if (transportNode.Box.Contains(playerPosition3 - worldOffset))
                    WorldManager.EnterBuilding(exteriorWorld.WorldId);
            }
        }
    }

    /// <summary>
    /// Error path for a chunk request. It is reached through the ChunkLoadErrorListener bound to
    /// the request's position, and it unloads the chunk at that position so it can be handled
    /// again.
    /// </summary>
    private static void OnReceiveChunkDataError(Point position, byte errorTypeCode)
    {
        if (World == null)
            return;

        var chunk = World.GetWorldChunk(position);
        chunk.Unload(World);
    }

    /// <summary>
    /// Success path for a "get-chunk" request. The chunk's tiles are copied into the shared grids
    /// and rendered, then the entities, crops and world items sent with it are spawned.
    /// </summary>
    private static void ReceiveChunkData(ChunkDataMessage data)
    {
        // The listener is returned to the pool before any early return, so it is recycled whether
        // the world still exists or the chunk is stale.
        ReturnChunkLoadErrorListener(data.Position);

        if (World == null)
            return;

        var chunk = World.GetWorldChunk(data.Position);

        // was unloaded? should not be treated as a load error... theoretically
        if (chunk.State is not (WorldChunkState.Loading or WorldChunkState.Reloading))
            return;

        // UpdateChunk, reached through UpdateWorldTiles below, does nothing unless the chunk's
        // state is Loaded. This bookkeeping call therefore runs before the tiles are applied.
        World.ChunkLoaded(chunk);

        UpdateWorldTiles(GameState.WorldTiles, GameState.TileHeights, GameState.BiomeIds,
            data.Tiles, data.BiomeIds, data.Position, World,
            chunk);

        // Entities, crops and world items come in the chunk message. Unload forgets the same three
        // kinds of objects for the chunk's area.
        foreach (var serverEntityModel in data.Entities)
            EntityController.SpawnEntity(serverEntityModel);
        // Each crop model is repacked into the same CropDataMessage shape that
        // CropController.ReceiveCrop takes, so chunk crops and individually sent crops follow one
        // path.
        foreach (var cropModel in data.Crops)
            CropController.ReceiveCrop(new CropDataMessage
            {
                TilePosition = cropModel.TilePosition, CropId = cropModel.CropDataId, Stage = cropModel.Stage,
                IsWild = cropModel.IsWild, IsWatered = cropModel.IsWatered, PixelOffset = cropModel.PixelOffset
            });
        // World items are spawned last; nothing in this method orders them relative to the crops.
        foreach (var item in data.WorldItems)
            WorldItemController.SpawnWorldItem(item);
    }

    /// <summary>
    /// Syncs the main map's tiles from old data to new.
    /// Mainly used when swapping to another world.
    /// Hence why we don't mark the chunks as dirty for respawning.
    /// </summary>
    private static void UpdateWorldTiles(
        WorldTile[,] worldTiles,
        sbyte[,] tileHeights,
        string[,] biomeIds,
        WorldTile[] chunkTiles,
        string[] chunkBiomeIds,
        Point chunkPosition,
        ChunkedWorld world,
        WorldChunk chunk)
    {
        // The chunk's tile range is widened by one tile on each side, except at the world's edges.
        // The incoming arrays must hold exactly that many tiles, row by row with x changing
        // fastest. For example, with 32-tile chunks, chunk (1,0) and a 128-tile-wide world, x runs
        // 31..64 and y runs 0..32. That is 34×33 = 1122 entries.
        Point chunkSize = world.ChunkSize;
        int chunkX = chunkPosition.X * chunkSize.X;
        int endX = chunkX + chunkSize.X;
        int chunkY = chunkPosition.Y * chunkSize.Y;
        int endY = chunkY + chunkSize.Y;

        // The left and top borders are skipped at 0. The right and bottom borders are added only
        // while they stay below WorldSize, so no index leaves the grid.
        if (chunkX > 0)
            chunkX--;
        if (endX < world.WorldSize.X)
            endX++;
        if (chunkY > 0)
            chunkY--;
        if (endY < world.WorldSize.Y)
            endY++;

        // Starts at -1 and is pre-incremented, so the first tile read is entry 0. The same index
        // addresses chunkBiomeIds, so both arrays must share one layout.
        int index = -1;
        for (int y = chunkY; y < endY; y++)
        {
            for (int x = chunkX; x < endX; x++)
            {
                var tile = chunkTiles[++index];
                worldTiles[x, y] = tile;
                // The height comes from the structure table, indexed by the structure enum's
                // integer value. The height grid therefore always matches the tile just written.
                tileHeights[x, y] = TileDataBase.Structures[(int) tile.Structure].Height;
                biomeIds[x, y] = chunkBiomeIds[index];
            }
        }

        // The chunk is meshed and it and its neighbours are rendered only after every tile,
        // including the border, is in the grids.
        UpdateChunk(chunk);
    }

    /// <summary>
    /// Rebuilds a Loaded chunk's mesh from the shared grids over the chunk's own tile range,
    /// passing the full grid size so edge lookups can reach past it. It then re-renders the 3x3
    /// block of chunks around it, because auto-tile rules read tiles across chunk edges.
    /// </summary>
    private static void UpdateChunk(WorldChunk chunk)
    {
        if (World == null)
            return;

        if (chunk.State != WorldChunkState.Loaded)
            return;

        var tiles = GameState.WorldTiles;
        var tileHeights = GameState.TileHeights;
        var chunkSize = World.ChunkSize;

        var chunkX = chunk.Position.X * chunkSize.X;
        var endX = chunkX + chunkSize.X;
        var chunkY = chunk.Position.Y * chunkSize.Y;
        var endY = chunkY + chunkSize.Y;

        // GetLength(0) is the x extent and GetLength(1) the y extent, matching the [x, y] indexing
        // used throughout this class.
        var tilesWidth = tiles.GetLength(0);
        var tilesHeight = tiles.GetLength(1);

        AutoMesher.MakeMesh(chunk, Tiler.RuleSet, tiles, tileHeights, chunkX, chunkY, endX, endY, tilesWidth, tilesHeight, true);

        // Various autotilers will need to know about neighbouring chunks
        RenderFullChunkTiles(tiles, tileHeights, chunk.Position);
    }

    /// <summary>
    /// Call this on changed tiles, since the ground type will be updated.
    /// </summary>
    public static void UpdateChunkRenders(Rectangle changedTilesBounds, bool needsToRemesh,
        bool renderOnlyTheChangedTiles = false)
    {
        // Re-renders loaded chunks touched by a tile change, clipped per chunk. Unless only the
        // changed tiles are asked for, the area first grows by one column on each side and by two
        // chunk heights above and below. When needsToRemesh is true, each touched chunk is also
        // remeshed over its whole range.
        if (World == null)
            return;

        // The wall margins are row counts. Chunk tiles are rendered 3 rows higher and 5 rows lower
        // than their own range, so wall graphics that reach into the rows above and below are
        // redrawn.
        var worldSize = World.WorldSize;
        int wallSizeSlopes = 5;
        int wallSizeSquares = 3;
        int wallH = World.ChunkSize.Y * 2;
        int wallV = World.ChunkSize.Y * 2;

        Rectangle bounds;
        int boundsX, boundsY, boundsEndX, boundsEndY;

        // Example with 32-tile chunks and a change at (10,100,1,1): x becomes 9..12 and y becomes
        // 36..165. The bottom is clamped to WorldSize.Y - 1 if it runs past it.
        if (!renderOnlyTheChangedTiles)
        {
            // We expand the bounds so we can update the edges of chunks, also getting rid of pesky negative numbers
            boundsX = changedTilesBounds.X;
            if (boundsX > 0)
                boundsX--;

            boundsY = changedTilesBounds.Y;
            boundsY -= wallV;
            if (boundsY < 0)
                boundsY = 0;

            boundsEndX = changedTilesBounds.Right;
            if (boundsEndX < worldSize.X - 1)
                boundsEndX++;

            boundsEndY = changedTilesBounds.Bottom;
            boundsEndY += wallH;
            if (boundsEndY > worldSize.Y - 1)
                boundsEndY = worldSize.Y - 1;

            // The expanded rectangle is only used to pick chunks. The per-chunk clipping below
            // works from the separate bound variables.
            bounds = new Rectangle(boundsX, boundsY, boundsEndX - boundsX, boundsEndY - boundsY);
        }
        else
        {
            // In this mode the rectangle is used as given, with no column or chunk-height margins,
            // though the per-chunk wall margins below still apply.
            bounds = changedTilesBounds;
            boundsX = changedTilesBounds.X;
            boundsY = changedTilesBounds.Y;
            boundsEndX = changedTilesBounds.Right;
            boundsEndY = changedTilesBounds.Bottom;
        }

        var worldTiles = GameState.WorldTiles;
        var tileHeights = GameState.TileHeights;

        // Only loaded chunks are returned for the rectangle, so unloaded areas are not rendered.
        foreach (var chunk in World.GetLoadedChunksForTileRectangle(bounds))
        {
            int chunkBoundsX = chunk.Position.X * World.ChunkSize.X;
            int chunkBoundsY = chunk.Position.Y * World.ChunkSize.Y;
            int chunkBoundsEndX = chunkBoundsX + World.ChunkSize.X;
            int chunkBoundsEndY = chunkBoundsY + World.ChunkSize.Y;

            // Each chunk gets its own copy of the bounds, clipped to the chunk's tile range.
            // Continuing the example, chunk (0,1) covers y 32..64, so the rows become 36..64.
            int rectX = boundsX;
            int rectY = boundsY;
            int rectEndX = boundsEndX;
            int rectEndY = boundsEndY;

            if (rectX < chunkBoundsX)
                rectX = chunkBoundsX;
            if (rectY < chunkBoundsY)
                rectY = chunkBoundsY;
            if (rectEndX > chunkBoundsEndX)
                rectEndX = chunkBoundsEndX;
            if (rectEndY > chunkBoundsEndY)
                rectEndY = chunkBoundsEndY;

            // The wall margins are added after clipping, so rows beyond the chunk are drawn into
            // this chunk's render. In the example, 36..64 becomes 33..69, then clamped to the
            // world.
            rectY -= wallSizeSquares;
            rectEndY += wallSizeSlopes;
            if (rectY < 0)
                rectY = 0;
            if (rectEndY > worldSize.Y - 1)
                rectEndY = worldSize.Y - 1;

            // The last two arguments are the chunk's tile origin, which tells the tiler where the
            // chunk's render starts while it draws the given range.
            Tiler.RenderAll(chunk, worldTiles, tileHeights, rectX, rectY, rectEndX, rectEndY,
                chunkBoundsX, chunkBoundsY);
            // Remeshing always covers the whole chunk, whatever part of it changed.
            if (needsToRemesh)
                AutoMesher.MakeMesh(chunk, Tiler.RuleSet, worldTiles, tileHeights, chunkBoundsX, chunkBoundsY,
                    chunkBoundsEndX, chunkBoundsEndY, worldSize.X, worldSize.Y, true);
        }
    }

    /// <summary>
    /// This function re-renders whole neighborhood of chunks,
    /// taking into account off centered wall tiles. So this function
    /// is the exact same as this: render(x - 1, y - 1) + render(x - 1, y)...
    /// with additional checks and fixes for said wall tiles.
    /// </summary>
    private static void RenderFullChunkTiles(WorldTile[,] worldTiles, sbyte[,] tileHeights, Point chunkPosition)
    {
        if (World == null)
            return;

        // The block covers the centre chunk and its eight neighbours. Each neighbour only redraws
        // the strip that touches the centre, while the centre redraws all of its tiles. Neighbours
        // that are missing or not Loaded are skipped. Every chunk that is drawn is also scanned by
        // AutoTilerLayers.
        Point chunkSize = World.ChunkSize;
        int chunkX = chunkPosition.X * chunkSize.X;
        int endX = chunkX + chunkSize.X;
        int chunkY = chunkPosition.Y * chunkSize.Y;
        int endY = chunkY + chunkSize.Y;

        int wallSizeSlopes = 5;
        int wallSizeSquares = 3;

        // Upper-left neighbour: only its last column (chunkX - 1), from one chunk height plus 3
        // rows above the centre's top down to 5 rows below it. With 32-tile chunks and centre
        // (2,2), that is x 63..64 and y 29..69, with origin (32,32).
        if (World.TryGetWorldChunk(chunkPosition.X - 1, chunkPosition.Y - 1, out WorldChunk? chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk,
                worldTiles, tileHeights,
                chunkX - 1,
                chunkY - World.ChunkSize.Y - wallSizeSquares,
                chunkX,
                chunkY + wallSizeSlopes,
                (chunkPosition.X - 1) * World.ChunkSize.X,
                (chunkPosition.Y - 1) * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Left neighbour: only its last column, from 3 rows above the centre's top to one chunk
        // height plus 5 rows below the centre's bottom.
        if (World.TryGetWorldChunk(chunkPosition.X - 1, chunkPosition.Y, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                chunkX - 1,
                chunkY - wallSizeSquares,
                chunkX,
                endY + World.ChunkSize.Y + wallSizeSlopes,
                (chunkPosition.X - 1) * World.ChunkSize.X,
                chunkPosition.Y * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Lower-left neighbour: only its last column, from 3 rows above its own top edge (endY)
        // down to one chunk height plus 5 rows below that edge.
        if (World.TryGetWorldChunk(chunkPosition.X - 1, chunkPosition.Y + 1, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                chunkX - 1,
                endY - wallSizeSquares,
                chunkX,
                endY + World.ChunkSize.Y + wallSizeSlopes,
                (chunkPosition.X - 1) * World.ChunkSize.X,
                (chunkPosition.Y + 1) * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Chunk above: the centre's full width, over the rows from one chunk height plus 3 above
        // the centre's top down to 5 below it.
        if (World.TryGetWorldChunk(chunkPosition.X, chunkPosition.Y - 1, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                chunkX,
                chunkY - World.ChunkSize.Y - wallSizeSquares,
                endX,
                chunkY + wallSizeSlopes,
                chunkPosition.X * World.ChunkSize.X,
                (chunkPosition.Y - 1) * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // The centre gets one extra column on each side and the wall margins, each added only if
        // it stays inside the world. For chunk (0,0) the left and top extensions are skipped, so
        // the range starts at (0,0).
        if (World.TryGetWorldChunk(chunkPosition.X, chunkPosition.Y, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            int rectX = chunkX;
            int rectY = chunkY;
            int rectEndX = endX;
            int rectEndY = endY;

            if (rectX - 1 >= 0)
                rectX--;
            if (rectY - wallSizeSquares >= 0)
                rectY -= wallSizeSquares;
            if (rectEndX + 1 <= World.WorldSize.X)
                rectEndX++;
            if (rectEndY + wallSizeSlopes <= World.WorldSize.Y)
                rectEndY += wallSizeSlopes;

            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                rectX,
                rectY,
                rectEndX,
                rectEndY,
                chunkPosition.X * World.ChunkSize.X,
                chunkPosition.Y * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Chunk below: the centre's full width, from 3 rows above its top edge (endY) to one chunk
        // height plus 5 rows below it.
        if (World.TryGetWorldChunk(chunkPosition.X, chunkPosition.Y + 1, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                chunkX,
                endY - wallSizeSquares,
                endX,
                endY + World.ChunkSize.Y + wallSizeSlopes,
                chunkPosition.X * World.ChunkSize.X,
                (chunkPosition.Y + 1) * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Upper-right neighbour: only its first column (endX), with the same rows as the chunk
        // above.
        if (World.TryGetWorldChunk(chunkPosition.X + 1, chunkPosition.Y - 1, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                endX,
                chunkY - World.ChunkSize.Y - wallSizeSquares,
                endX + 1,
                chunkY + wallSizeSlopes,
                (chunkPosition.X + 1) * World.ChunkSize.X,
                (chunkPosition.Y - 1) * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Right neighbour: only its first column, with the same rows as the left neighbour.
        if (World.TryGetWorldChunk(chunkPosition.X + 1, chunkPosition.Y, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                endX,
                chunkY - wallSizeSquares,
                endX + 1,
                endY + World.ChunkSize.Y + wallSizeSlopes,
                (chunkPosition.X + 1) * World.ChunkSize.X,
                chunkPosition.Y * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }

        // Lower-right neighbour: only its first column, with the same rows as the lower-left
        // neighbour.
        if (World.TryGetWorldChunk(chunkPosition.X + 1, chunkPosition.Y + 1, out chunk) &&
            chunk.State == WorldChunkState.Loaded)
        {
            Tiler.RenderAll(chunk, worldTiles, tileHeights,
                endX,
                endY - wallSizeSquares,
                endX + 1,
                endY + World.ChunkSize.Y + wallSizeSlopes,
                (chunkPosition.X + 1) * World.ChunkSize.X,
                (chunkPosition.Y + 1) * World.ChunkSize.Y);
            AutoTilerLayers.ScanChunk(World, chunk, worldTiles, World.WorldSize.X, World.WorldSize.Y);
        }
    }

    /// <summary>
    /// The position is clamped to the world's allowed range, turned into tiles and moved back by
    /// half the viewport, then rounded. For example, with 16-pixel tiles, a 40x24 viewport and
    /// position (800,480), this gives (50,30) - (20,12) = (30,18), so the result is
    /// Rectangle(30,18,40,24).
    /// </summary>
    public static Rectangle GetViewportTileBounds(Vector2 playerPosition)
    {
        // With no world an empty rectangle is returned, so VisiblePixelBounds covers nothing.
        if (World == null)
            return new Rectangle();

        Vector2 tileSize = World.TileSize.ToVector2();
        Vector2 visibleTiles = World.ViewportSize.ToVector2();

        Vector2 bounds = Vector2.Clamp(playerPosition, World.MinimumPosition, World.MaximumPosition) / tileSize;
        bounds -= visibleTiles / 2;
        bounds.Round();

        return new Rectangle(bounds.ToPoint(), World.ViewportSize);
    }

    /// <summary>
    /// Resets all world state for a new game state. World and the tile, height, biome and
    /// mapped-tile grids are sized from the server config. Old exteriors are emptied and dropped,
    /// and the map markers are cleared. The world map is rebuilt and the fog-of-war map discarded,
    /// and a saved world map is loaded last, once the new WorldMap exists.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        World = new ChunkedWorld(model.Config.WorldSize, model.Config.ChunkSize, model.Config.PlayerViewSize, model.Config.TileSize);
        GameState.WorldTiles = new WorldTile[World.WorldSize.X, World.WorldSize.Y];
        GameState.TileHeights = new sbyte[World.WorldSize.X, World.WorldSize.Y];
        GameState.BiomeIds = new string[World.WorldSize.X, World.WorldSize.Y];

        // The complex entities of each old exterior are cleared before the dictionary and tree are
        // emptied.
        foreach (var exteriorWorld in ExteriorWorlds.Values)
            exteriorWorld.ComplexEntities.Clear();
        ExteriorWorlds.Clear();
        ExteriorWorldsTree.Clear();

        // Immediately clear this so we don't get old data before it gets replaced
        GameState.WorldMapMarkers.Clear();

        GameState.MappedTiles = new bool[World.WorldSize.X, World.WorldSize.Y];
        WorldMap?.Dispose();
        WorldMap = new WorldMap(World, model.GameDescription.GameId);
        // Restores the minimap state that Update saves to the user's auto settings.
        if (GameUserSettings.GameAutoUserSettings.MiniMapOpen)
            WorldMap.Mode = WorldMap.WorldMapMode.Minimap;

        FogOfWarWorldMap?.Dispose();
        FogOfWarWorldMap = null;

        WorldMapSaveManager.TryLoadInWorldMap(WorldMap, model);
    }

    /// <summary>
    /// Draws one pass of the ground, chosen by the effect: colour texture, normals or metallic
    /// mask. Each visible chunk that is Spawning or Loaded draws its matching prebuilt render at
    /// chunk position × chunk size × tile size. For example, chunk (2,1) with 32-tile chunks and
    /// 16-pixel tiles is drawn at (1024,512).
    /// </summary>
    public static void Draw(SpriteBatch batch, TileEffectEnum tileEffectEnum)
    {
        if (World == null)
            return;

        if (tileEffectEnum == TileEffectEnum.Texture)
        {
            // Draw ground
            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];

                // Only Spawning and Loaded chunks are drawn. The render is read with the
                // null-forgiving operator for those states.
                if ((byte) chunk.State is (byte) WorldChunkState.Spawning
                    or (byte) WorldChunkState.Loaded)
                    batch.Draw(World.VisibleChunks[i].GroundRender!, chunk.Position.ToVector2() *
                                                                     World.ChunkSize.ToVector2() *
                                                                     World.TileSize.ToVector2(),
                        Color.White);
            }
        }
        else if (tileEffectEnum == TileEffectEnum.Normals)
        {
            // Draw ground normals
            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];

                if ((byte) chunk.State is (byte) WorldChunkState.Spawning
                    or (byte) WorldChunkState.Loaded)

                    batch.Draw(World.VisibleChunks[i].GroundNormalRender!, chunk.Position.ToVector2() *
                                                                           World.ChunkSize.ToVector2() *
                                                                           World.TileSize.ToVector2(),
                        Color.White);
            }
        }
        else if (tileEffectEnum == TileEffectEnum.Metallic)
        {
            // Draw ground mask
            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];

                if ((byte) chunk.State is (byte) WorldChunkState.Spawning
                    or (byte) WorldChunkState.Loaded)
                    batch.Draw(World.VisibleChunks[i].GroundMetalRender!, chunk.Position.ToVector2() *
                                                                          World.ChunkSize.ToVector2() *
                                                                          World.TileSize.ToVector2(),
                        Color.White);
            }
        }

        // Debug overlays are drawn only during the texture pass, so they are not drawn again into
        // the normal or metallic targets.
        if (tileEffectEnum != TileEffectEnum.Texture)
            return;

        if (Debug)
            DebugDrawGround(batch, Globals.Game.Player.Position2);
    }

    /// <summary>
    /// Checks the entity against the terrain of loaded chunks under the box at nextPosition, with a
    /// zero offset because chunk groups work in world space. Then each overlapping exterior that
    /// has had its initial load is checked through three groups, each given the exterior's top-left
    /// as offset. position2 and velocity are passed by reference through every call, so each group
    /// sees what earlier ones changed.
    /// </summary>
    public static void CheckEntityVsTerrainCollision(EntityWrapper entity, ref Vector2 position2, ref Vector3 velocity,
        Vector2 nextPosition, float positionZ, CollisionMasks collisionMask, CollisionShape collisionShape)
    {
        if (World == null)
            return;

        var box = collisionShape.GetBoundingBoxRectangle(nextPosition);

        // Chunks that are still loading or spawning are skipped, so entities pass through terrain
        // that is not yet Loaded.
        foreach (var chunk in World.GetChunksForRectangle(box))
        {
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            chunk.CollisionTerrainGroup.CheckEntityVsTerrainCollision(entity, ref position2, ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, Vector2.Zero);
        }

        // The exterior query reuses the box at nextPosition, so exteriors are chosen by where the
        // entity is moving, not by any correction the chunk pass made.
        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(box))
        {
            if (!exteriorWorld.HasHadInitialLoad)
                continue;

            // For terrain/worldmap the transport nodes
            exteriorWorld.WorldData.TerrainCollisions.CheckEntityVsTerrainCollision(entity, ref position2, ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, exteriorWorld.Bounds.TopLeft);
            // for entities like harvestables / players / mobs etc
            exteriorWorld.WorldData.EntitySystem.CollisionGroup.CheckEntityVsTerrainCollision(entity, ref position2,
                ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, exteriorWorld.Bounds.TopLeft);
            //for exterior world buildings built onto the base map
            exteriorWorld.ComplexEntities.CollisionGroup.CheckEntityVsTerrainCollision(entity, ref position2,
                ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, exteriorWorld.Bounds.TopLeft);
        }
    }

    /// <summary>
    /// Same layering as CheckEntityVsTerrainCollision for movable objects, with the frame time
    /// passed through.
    /// </summary>
    public static void CheckMovableObjectVsTerrainCollision(float dt, ref Vector2 position2, ref Vector3 velocity,
        Vector2 nextPosition, float positionZ, CollisionMasks collisionMask, CollisionShape collisionShape)
    {
        if (World == null)
            return;

        var box = collisionShape.GetBoundingBoxRectangle(nextPosition);

        foreach (var chunk in World.GetChunksForRectangle(box))
        {
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            chunk.CollisionTerrainGroup.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, Vector2.Zero);
        }

        // This box is built from position2 after the chunk pass, so exteriors are chosen from the
        // position after any chunk correction.
        var box2 = collisionShape.GetBoundingBoxRectangle(position2);

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(box2))
        {
            if (!exteriorWorld.HasHadInitialLoad)
                continue;

            // For terrain/worldmap the transport nodes
            exteriorWorld.WorldData.TerrainCollisions.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, exteriorWorld.Bounds.TopLeft);
            // for entities like harvestables / players / mobs etc
            exteriorWorld.WorldData.EntitySystem.CollisionGroup.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, exteriorWorld.Bounds.TopLeft);
            //for exterior world buildings built onto the base map
            exteriorWorld.ComplexEntities.CollisionGroup.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity,
                nextPosition, positionZ, collisionMask, collisionShape, exteriorWorld.Bounds.TopLeft);
        }
    }

    /// <summary>
    /// Adds every collision found around the position to the caller's list. Loaded chunk terrain is
    /// checked with a zero offset, then the three groups of each loaded exterior overlapping the
    /// shape's box, with that exterior's top-left as offset.
    /// </summary>
    public static void GetAllCollisions(Vector3 position, CollisionShape shape, CollisionMasks mask, float stepHeight,
        List<CollisionData> collisionDatas)
    {
        if (World == null)
            return;

        // Only the horizontal position sets the box; the full 3D position and stepHeight go to
        // each group.
        var box = shape.GetBoundingBoxRectangle(position.ToVector2());

        foreach (var chunk in World.GetChunksForRectangle(box))
        {
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            chunk.CollisionTerrainGroup.GetAllCollisions(position, shape, mask, stepHeight, collisionDatas, Vector2.Zero);
        }


        var position2 = position.ToVector2();
        var box2 = shape.GetBoundingBoxRectangle(position2);

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(box2))
        {
            if (!exteriorWorld.HasHadInitialLoad)
                continue;

            exteriorWorld.WorldData.TerrainCollisions.GetAllCollisions(position, shape, mask, stepHeight,
                collisionDatas, exteriorWorld.Bounds.TopLeft);
            exteriorWorld.WorldData.EntitySystem.CollisionGroup.GetAllCollisions(position, shape, mask, stepHeight,
                collisionDatas, exteriorWorld.Bounds.TopLeft);
            exteriorWorld.ComplexEntities.CollisionGroup.GetAllCollisions(position, shape, mask, stepHeight,
                collisionDatas, exteriorWorld.Bounds.TopLeft);
        }
    }

    /// <summary>
    /// Like GetAllCollisions, but passes the vector back to the previous position to every group.
    /// It also checks the main entity system's static collisions last, against the same list.
    /// </summary>
    public static void GetAllStaticCollisions(Vector3 position, Vector2 currentPosToPreviousPos, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> collisionDatas)
    {
        if (World == null)
            return;

        var box = shape.GetBoundingBoxRectangle(position.ToVector2());

        foreach (var chunk in World.GetChunksForRectangle(box))
        {
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            chunk.CollisionTerrainGroup.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, collisionDatas, Vector2.Zero);
        }

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(box))
        {
            if (!exteriorWorld.HasHadInitialLoad)
                continue;

            exteriorWorld.WorldData.TerrainCollisions.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, collisionDatas, exteriorWorld.Bounds.TopLeft);
            exteriorWorld.WorldData.EntitySystem.CollisionGroup.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, collisionDatas, exteriorWorld.Bounds.TopLeft);
            exteriorWorld.ComplexEntities.CollisionGroup.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, collisionDatas, exteriorWorld.Bounds.TopLeft);
        }

        // The main entity system is checked with a zero offset, as its entities are in world
        // coordinates.
        GameState.EntitySystem.CollisionGroup.GetAllStaticCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, collisionDatas, Vector2.Zero);
    }

    /// <summary>
    /// Returns the highest floor at or below z at a world position. It starts from float.MinValue,
    /// which is also the result outside the world's allowed range. Exterior heights are looked up
    /// in each exterior's local space, and a height counts only if it is above the current floor
    /// and not above z. For example, with z = 10 and exterior heights 4 and 12, the floor becomes
    /// 4.
    /// </summary>
    public static float HeightAtPoint(Vector2 position, float z)
    {
        if (World == null)
            return 0f;

        // This is used by FindGroundZ which is used by EntityController.SpawnEntity.
        // This is also causes issues if we are in drag mode.
        if (TempState.CurrentlyUpdatingBuilding != null)
            return 0f;

        // float.MinValue means no floor was found. Callers comparing against it should treat it as
        // empty space, not as a height.
        float floor = Single.MinValue;

        if (position.X < World.MinimumPosition.X)
            return floor;

        if (position.X > World.MaximumPosition.X)
            return floor;

        if (position.Y < World.MinimumPosition.Y)
            return floor;

        if (position.Y > World.MaximumPosition.Y)
            return floor;

        // The tree query is followed by an exact bounds test before the exterior's height lookup
        // is used.
        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(position))
        {
            var hasPosition = exteriorWorld.Bounds.Contains(position);

            if (!hasPosition)
                continue;

            var height = exteriorWorld.WorldData.HeightAtPointLookup.HeightAtPoint(position - exteriorWorld.Bounds.TopLeft, z);

            if (height > floor && height <= z)
                floor = height;
        }

        // The tile grid is consulted last. floor is passed by reference, so the terrain lookup
        // works from the best exterior height found.
        var point = World.WorldToTilePosition(position);

        SharedWorldHandler.GetHeightAtFloor(GameState.WorldTiles, GameState.TileHeights, position, z, point, World.WorldSize, ref floor);

        return floor;
    }

    /// <summary>
    /// Unloads a chunk and forgets the entities, crops and world items inside it. Crops are
    /// forgotten by tile rectangle and the others by pixel rectangle. For example, tile rectangle
    /// (32,0,32,32) with 16-pixel tiles becomes pixel rectangle (512,0,512,512).
    /// </summary>
    public static void Unload(WorldChunk chunk)
    {
        if (World == null)
            return;

        chunk.Unload(World);

        var tileBounds = World.GetTileRectangleForChunk(chunk);
        var bounds = new RectangleF(tileBounds.X * World.TileSize.X, tileBounds.Y * World.TileSize.Y,
            tileBounds.Width * World.TileSize.X, tileBounds.Height * World.TileSize.Y);
        EntityController.ForgetEntities(GameState.EntitySystem, bounds);
        CropController.ForgetCrops(tileBounds);
        WorldItemController.ForgetWorldItems(bounds);
    }

    public static void DrawUi(SpriteBatch batch)
    {
    }

    /// <summary>
    /// Draws the world map only when both the world and its map exist.
    /// </summary>
    public static void DrawWorldMap(SpriteBatch batch)
    {
        if (World == null)
            return;

        if (WorldMap == null)
            return;

        WorldMap.Draw(batch, false);
    }

    /// <summary>
    /// Places a building's exterior on the map. The exterior data is loaded by map name; a world
    /// with no map name adds nothing. The exterior is registered in the dictionary and the tree,
    /// keeping the tree leaf. The map's tiles are then stamped into the shared tile and height
    /// grids, and the building's tile area is re-rendered if anything changed.
    /// </summary>
    public static void AddExteriorWorld(WorldModel world, Building building)
    {
        if (World == null)
            return;

        var mapName = world.MapName;
        if (mapName == null)
            return;

        ExteriorWorldData data =
            ExteriorWorldData.LoadExteriorWorldData(mapName);

        // -- Technically unnecessary since the world data was just loaded from a file,
        //    but for the sake of convention, we will set the origin anyway --

        // Establishes the world offset with what the update loop expects.
        TempState.CurrentlyUpdatingBuilding = building;
        // The same offset formula as UpdateExteriors: the building's tile location times the tile
        // size.
        TempState.CurrentlyUpdatingBuildingOffset =
            (building.Model.TileBounds.Location * World.TileSize).ToVector3Xy();

        // The exterior's bounds come from the building's tile bounds, so the tree entry covers the
        // building's footprint.
        var exteriorWorld = new ExteriorWorld(data, building.Model.TileBounds, world.Id);
        // Uses the indexer, so a second exterior for the same world id replaces the dictionary
        // entry.
        ExteriorWorlds[world.Id] = exteriorWorld;
        exteriorWorld.TreeLeaf = ExteriorWorldsTree.Add(exteriorWorld.Bounds, exteriorWorld);

        // The stamping reports two flags: whether any tile changed, and whether graphics changed.
        // The first decides if chunks are re-rendered at all; the second decides if they are also
        // remeshed.
        var (modificationDetected, graphicChanged) =
            PointOfInterestInserter.PlaceTilesBasedOnTileMapShared(building.Model.TileBounds.Location, false,
                data.SharedWorld.Map, data.SharedWorld.TiledMapFileName, false, true,
                GameState.WorldTiles, GameState.TileHeights);

        // Only the building's own tile bounds are passed, and UpdateChunkRenders widens them for
        // chunk edges and walls.
        if (modificationDetected)
            UpdateChunkRenders(building.Model.TileBounds, graphicChanged);

        // Resets the world offset to zero now that we are done processing.
        TempState.CurrentlyUpdatingBuilding = null;
        TempState.CurrentlyUpdatingBuildingOffset = Vector3.Zero;
    }

    /// <summary>
    /// Replaces an existing exterior's map with a new one. Every lookup must succeed (map name,
    /// existing exterior, building id, building), or nothing changes. The old exterior is removed
    /// with the WorldMapSwap reason. The new one reuses its tree leaf, and the dictionary entry is
    /// replaced.
    /// </summary>
    public static void ChangeExteriorWorldMap(WorldModel world)
    {
        if (World == null)
            return;

        var mapName = world.MapName;
        if (mapName == null)
            return;

        if (!ExteriorWorlds.TryGetValue(world.Id, out var exteriorWorld))
            return;

        if (world.BuildingId is not { } buildingId)
            return;

        if (!GameState.Buildings.TryGetValue(buildingId, out var building))
            return;

        ExteriorWorldData data =
            ExteriorWorldData.LoadExteriorWorldData(mapName);

        // -- Technically unnecessary since the world data was just loaded from a file,
        //    but for the sake of convention, we will set the origin anyway --

        // Establishes the world offset with what the update loop expects.
        TempState.CurrentlyUpdatingBuilding = building;
        // Set before the old exterior is removed and the new one is built, so both steps run with
        // the building's offset.
        TempState.CurrentlyUpdatingBuildingOffset =
            (building.Model.TileBounds.Location * World.TileSize).ToVector3Xy();

        // remove the old world
        EntityRemoveInfo info = new EntityRemoveInfo()
        {
            RemoveType = EntityRemoveType.WorldMapSwap,
        };
        exteriorWorld.Remove(info);

        // insert the new world, but with the same treeleaf
        var newExteriorWorld = new ExteriorWorld(data, building.Model.TileBounds, world.Id);
        // The building and its tile bounds are unchanged, so the new exterior has the same bounds
        // and can take over the old leaf. SetItem swaps the item without removing and re-adding
        // the leaf.
        newExteriorWorld.TreeLeaf = exteriorWorld.TreeLeaf;
        ExteriorWorldsTree.SetItem(newExteriorWorld.TreeLeaf, newExteriorWorld);
        ExteriorWorlds[world.Id] = newExteriorWorld;

        // Resets the world offset to zero now that we are done processing.
        TempState.CurrentlyUpdatingBuilding = null;
        TempState.CurrentlyUpdatingBuildingOffset = Vector3.Zero;
    }

    /// <summary>
    /// Returns the first hit, or NoCollision. Every visible Loaded chunk is checked, not only those
    /// under the projectile's box. Then, for each loaded exterior overlapping the box, its terrain,
    /// entity and complex-entity groups are checked in that order.
    /// </summary>
    public static CollisionData CheckProjectileVsTerrainCollision(Vector3 position, CollisionShape collisionShape, CollisionMasks mask)
    {
        if (World == null)
            return CollisionData.NoCollision;

        var position2 = position.ToVector2();
        var box = collisionShape.GetBoundingBoxRectangle(position2);

        // Visible chunks are checked in list order, and the first chunk that reports a hit decides
        // the result.
        for (int i = 0; i < World.VisibleChunksCount; i++)
        {
            var chunk = World.VisibleChunks[i];
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            var collision = chunk.CollisionTerrainGroup.CheckProjectileVsTerrainCollision(position, collisionShape, mask, Vector2.Zero);
            if (collision is { Collision: true } hit1)
                return hit1;
        }

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(box))
        {
            if (!exteriorWorld.HasHadInitialLoad)
                continue;

            var collision = exteriorWorld.WorldData.TerrainCollisions.CheckProjectileVsTerrainCollision(position, collisionShape, mask, exteriorWorld.Bounds.TopLeft);
            if (collision is { Collision: true } hit2)
                return hit2;

            collision = exteriorWorld.WorldData.EntitySystem.CollisionGroup.CheckProjectileVsTerrainCollision(position, collisionShape, mask, exteriorWorld.Bounds.TopLeft);
            if (collision is { Collision: true } hit3)
                return hit3;
            collision = exteriorWorld.ComplexEntities.CollisionGroup.CheckProjectileVsTerrainCollision(position, collisionShape, mask, exteriorWorld.Bounds.TopLeft);
            if (collision is { Collision: true } hit4)
                return hit4;
        }

        return CollisionData.NoCollision;
    }

    /// <summary>
    /// Runs particles against every visible Loaded chunk, then against the three groups of each
    /// loaded exterior overlapping the particle's box. position and velocity are passed by
    /// reference through each call.
    /// </summary>
    public static void CheckParticlesVsTerrainCollision(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape collisionShape)
    {
        if (World == null)
            return;

        for (int i = 0; i < World.VisibleChunksCount; i++)
        {
            var chunk = World.VisibleChunks[i];
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            chunk.CollisionTerrainGroup.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, Vector2.Zero);
        }

        // The box is built after the chunk pass from the possibly changed position, so exteriors
        // are chosen from where the particle ended up.
        var box = collisionShape.GetBoundingBoxRectangle(position);

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(box))
        {
            if (!exteriorWorld.HasHadInitialLoad)
                continue;

            exteriorWorld.WorldData.TerrainCollisions.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, exteriorWorld.Bounds.TopLeft);
            exteriorWorld.WorldData.EntitySystem.CollisionGroup.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, exteriorWorld.Bounds.TopLeft);
            exteriorWorld.ComplexEntities.CollisionGroup.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, exteriorWorld.Bounds.TopLeft);
        }
    }

    /// <summary>
    /// Reusable error listeners. Each chunk request gets a callback bound to its position without
    /// allocating a new object once the pool has some.
    /// </summary>
    private static readonly Stack<ChunkLoadErrorListener> ReceiveChunkDataErrorPool = [];
    /// <summary>
    /// Maps each pending request position to its listener, so ReceiveChunkData can return it to the
    /// pool. A second request for the same position replaces the entry.
    /// </summary>
    private static readonly Dictionary<Point, ChunkLoadErrorListener> ChunkLoadErrorListeners = [];

    /// <summary>
    /// Holds the chunk position for one request, so the network error callback, which only receives
    /// an error code, can be routed to that chunk.
    /// </summary>
    private class ChunkLoadErrorListener
    {
        private Point _position;

        public void Reset(Point point)
        {
            _position = point;
        }

        public void OnReceiveChunkDataError(byte errorTypeCode)
        {
            ExteriorWorldHandler.OnReceiveChunkDataError(_position, errorTypeCode);
        }
    }

    /// <summary>
    /// Takes a listener from the pool, or creates one when the pool is empty. It is bound to the
    /// position and recorded as the pending listener for that position.
    /// </summary>
    private static ChunkLoadErrorListener GetChunkLoadErrorListener(Point point)
    {
        if (ReceiveChunkDataErrorPool.TryPop(out var listener))
            listener.Reset(point);
        else
            listener = new ChunkLoadErrorListener();

        listener.Reset(point);
        ChunkLoadErrorListeners[point] = listener;
        return listener;
    }

    /// <summary>
    /// Only a listener still recorded for the position is pushed back. An untracked position does
    /// nothing, so one reply cannot push the same listener twice.
    /// </summary>
    private static void ReturnChunkLoadErrorListener(Point point)
    {
        if (!ChunkLoadErrorListeners.Remove(point, out var listener))
            return;

        ReceiveChunkDataErrorPool.Push(listener);
    }

    /// <summary>
    /// Unloads every chunk through the world. Exteriors and the shared grids are left as they are.
    /// </summary>
    public static void Clear()
    {
        if (World == null)
            return;
        World.UnloadAllChunks();
    }

    /// <summary>
    /// Marks chunks for reload through the world, then requests data again for each visible chunk
    /// in the Reloading state. ReceiveChunkData accepts Reloading as well as Loading, so these
    /// replies are applied.
    /// </summary>
    public static void Reload()
    {
        if (World == null)
            return;

        World.ReloadAllChunks();

        for (var i = 0; i < World.VisibleChunksCount; i++)
        {
            var worldChunk = World.VisibleChunks[i];
            if (worldChunk.State == WorldChunkState.Reloading)
                NetworkManager.Get<ChunkDataMessage>("get-chunk", worldChunk.Position,
                    ReceiveChunkData, 2f, GetChunkLoadErrorListener(worldChunk.Position).OnReceiveChunkDataError);
        }
    }

    /// <summary>
    /// Removes an exterior from the dictionary and the tree and unloads its complex entities. An
    /// unknown id is ignored.
    /// </summary>
    public static void RemoveWorld(Guid worldId)
    {
        if (!ExteriorWorlds.Remove(worldId, out ExteriorWorld world))
            return;

        ExteriorWorldsTree.Remove(world.TreeLeaf);
        world.ComplexEntities.WorldUnload();
    }

    /// <summary>
    /// True only when a world exists, at least one chunk is loaded, and every loaded and every
    /// visible chunk is in the Loaded state. With no loaded chunks it returns false, so a world
    /// that has just been created is not reported as ready.
    /// </summary>
    public static bool IsFullyLoaded()
    {
        if (World == null)
            return false;

        if (World.LoadedChunks.Count == 0)
            return false;

        foreach (var chunk in World.LoadedChunks)
        {
            if (chunk.State != WorldChunkState.Loaded)
                return false;
        }

        for (var i = 0; i < World.VisibleChunksCount; i++)
        {
            if (World.VisibleChunks[i].State != WorldChunkState.Loaded)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Called after tile changes. Each Loaded chunk touching the rectangle is remeshed and its 3x3
    /// neighbourhood is re-rendered through UpdateChunk.
    /// </summary>
    public static void TilesUpdated(Rectangle tileBounds)
    {
        if (World == null)
            return;

        foreach (var chunk in World.GetChunksForTileRectangle(tileBounds))
        {
            if (chunk.State != WorldChunkState.Loaded)
                continue;

            UpdateChunk(chunk);
        }
    }

    /// <summary>
    /// Prepares rendering. The main entity system runs first. Then, for each loaded exterior in the
    /// viewport, its complex entities run with TempState set to the exterior's building and offset,
    /// the same way as UpdateExteriors. TempState is cleared at the end.
    /// </summary>
    public static void BeforeRender()
    {
        if (World == null)
            return;

        GameState.EntitySystem.BeforeRender();

        foreach (var exteriorWorld in ExteriorWorldsTree.QueryFast(VisiblePixelBounds))
        {
            if (!exteriorWorld.Loaded)
                continue;

            if (GameState.TryGetWorld(exteriorWorld.WorldId, out WorldModel? world) &&
                GameState.TryGetBuilding(world.BuildingId, out var building))
            {
                TempState.CurrentlyUpdatingBuilding = building;
                TempState.CurrentlyUpdatingBuildingOffset =
                    (building.Model.TileBounds.Location * World.TileSize).ToVector3Xy();
            }
            else
            {
                TempState.CurrentlyUpdatingBuilding = null;
                TempState.CurrentlyUpdatingBuildingOffset = Vector3.Zero;
            }

            exteriorWorld.ComplexEntities.BeforeRender();
        }

        TempState.CurrentlyUpdatingBuilding = null;
        TempState.CurrentlyUpdatingBuildingOffset = Vector3.Zero;
    }

    public static void CreateImgui()
    {
        // Formats a point as width x height, e.g. (32,16) becomes "32x16".
        static string P(Point point) => $"{point.X}x{point.Y}";

        ImGui.Checkbox("Debug", ref Debug);
        ImGui.Checkbox("TileInspector", ref TileInspector);
        if (WorldMap != null)
            ImGui.Checkbox("Show PoIs on world map", ref WorldMap.ShowPois);
        ImGui.Checkbox("Show PoIs in world", ref ShowPois);
        ImGui.Checkbox("Show Potential PoIs in world", ref ShowPotentialPois);
        ImGui.Checkbox("Visual chunk debug", ref DebugChunksVisuals);

        ImGui.Text("World Information:");

        if (World == null)
        {
            ImGui.Text("No world loaded");
            return;
        }

        ImGui.Text($"{P(World.WorldSize)} Tiles ({P(World.TileSize)} pixels each)");
        ImGui.Text($"{P(World.ChunkCount)} Chunks ({P(World.ChunkSize)} tiles each)");
        ImGui.Text($"{P(World.ViewportSize)} Tiles Viewport");
        ImGui.Text("");
        ImGui.Text($"{World.LoadedChunks.Count} loaded chunk{(World.LoadedChunks.Count != 1 ? "s" : "")}:");
        // Clears each loaded chunk's render and redraws only its own tiles, without margins or
        // remeshing. The elapsed time is reported in frames by dividing by the target frame time.
        // For example, 50 ms at a 16.67 ms target shows as "3.00 frames".
        if (ImGui.Button("Reload loaded chunks"))
        {
            var sw = Stopwatch.StartNew();
            for (int i = 0; i < 1; i++)
            {
                foreach (var chunk in World.LoadedChunks)
                {
                    chunk.ClearRender();
                    UpdateChunkRenders(new Rectangle(World.ChunkToTilePosition(chunk.Position), World.ChunkSize),
                        false, true);
                }
            }

            WarningHelper.Warning($"Redrew tiles in {sw.Elapsed / Globals.Game.Game.TargetElapsedTime:F2} frames");
        }

        // Runs UpdateChunk, which only acts on Loaded chunks, for each loaded chunk, then renders
        // its 3x3 neighbourhood again from the current grids.
        if (ImGui.Button("Remesh loaded chunks"))
        {
            foreach (var chunk in World.LoadedChunks)
            {
                UpdateChunk(chunk);
                RenderFullChunkTiles(GameState.WorldTiles, GameState.TileHeights, chunk.Position);
            }
        }

        if (ImGui.Button("Reload visible chunks"))
        {
            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];
                RenderFullChunkTiles(GameState.WorldTiles, GameState.TileHeights, chunk.Position);
            }
        }

        // Writes a dark-grass wall with height -3 into the local grids at the player's tile and
        // re-renders the visible chunks. No request goes to the server, so the change exists only
        // on this client.
        if (ImGui.Button("Test"))
        {
            Point position = World.WorldToTilePosition(Globals.Game.Player.Position.ToVector2());
            GameState.WorldTiles[position.X, position.Y] = new WorldTile
            {
                Structure = WorldTile.StructureType.Wall,
                Ground = WorldTile.GroundType.GrassDark
            };
            GameState.TileHeights[position.X, position.Y] = -3;

            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];
                RenderFullChunkTiles(GameState.WorldTiles, GameState.TileHeights, chunk.Position);
            }
        }

        // After the rules are reloaded, each loaded chunk's render is cleared and redrawn with its
        // neighbourhood so the new rules apply everywhere.
        if (ImGui.Button("Reload Tile Rules"))
        {
            Tiler.RuleSet.Reload();
            foreach (var chunk in World.LoadedChunks)
            {
                chunk.ClearRender();
                RenderFullChunkTiles(GameState.WorldTiles, GameState.TileHeights, chunk.Position);
            }
        }

        ImGui.Checkbox("Use old flowers", ref AutoTiler.UseOldFlowers);

        // New blue noise points are generated, then each loaded chunk is redrawn with its
        // neighbourhood so the new points show.
        if (ImGui.Button("Reload blue noise points"))
        {
            AutoTiler.GenerateBlueNoisePoints();
            foreach (var chunk in World.LoadedChunks)
            {
                chunk.ClearRender();
                RenderFullChunkTiles(GameState.WorldTiles, GameState.TileHeights, chunk.Position);
            }
        }

        ImGui.Separator();
        ImGui.Checkbox("Tile Place Mode", ref TilePlaceMode);

        // These two arrays are not used by the tool below, which walks the integer range and
        // checks each value with Enum.IsDefined.
        var groundTypeValues = Enum.GetValues<WorldTile.GroundType>();
        var structureTypeValues = Enum.GetValues<WorldTile.StructureType>();

        if (ImGui.CollapsingHeader("Tile placing tool"))
        {
            ImGui.Separator();
            ImGui.Text("Left Mouse Button:");

            // The widgets use 0 for "<Ignore>" (null) and the enum value + 1 for a real type. For
            // example, ground value 4 is stored as 5 and turned back into 4 below. The loop tries
            // values 0..255 and adds a button only for defined ones.
            int tempLeftMouseButtonGround = _leftMouseButtonGround == null ? 0 : ((int) _leftMouseButtonGround + 1);
            for (int i = 0; i <= 256; i++)
            {
                if (i == 0)
                {
                    // Each of the four groups adds a different number of trailing spaces to its
                    // labels. ImGui uses the label as the widget ID, so identical labels in
                    // different groups would clash.
                    ImGui.RadioButton("<Ignore>", ref tempLeftMouseButtonGround, i);
                    continue;
                }

                if (i % 2 == 0)
                    ImGui.SameLine();

                var groundType = (WorldTile.GroundType) (i - 1);

                if (Enum.IsDefined(groundType))
                    ImGui.RadioButton(groundType.ToString(), ref tempLeftMouseButtonGround, i);
            }

            // The slider covers the same 0..256 range as the buttons and shows the chosen type's
            // name, or "<Ignore>" at 0.
            ImGui.SliderInt("LMB Ground", ref tempLeftMouseButtonGround,
                0, 256,
                tempLeftMouseButtonGround == 0
                    ? "<Ignore>"
                    : ((WorldTile.GroundType) (tempLeftMouseButtonGround - 1)).ToString());

            // The widget value is turned back into the nullable field, which is what UpdateDebug
            // sends.
            _leftMouseButtonGround =
                tempLeftMouseButtonGround == 0 ? null : (WorldTile.GroundType) (tempLeftMouseButtonGround - 1);

            ImGui.Separator();

            // The same encoding and layout for the left button's structure type.
            int tempLeftMouseButtonStructure =
                _leftMouseButtonStructure == null ? 0 : ((int) _leftMouseButtonStructure + 1);
            for (int i = 0; i <= 256; i++)
            {
                if (i == 0)
                {
                    ImGui.RadioButton("<Ignore> ", ref tempLeftMouseButtonStructure, i);
                    continue;
                }

                if (i % 2 == 0)
                    ImGui.SameLine();

                var structureType = (WorldTile.StructureType) (i - 1);

                if (Enum.IsDefined(structureType))
                    ImGui.RadioButton(structureType + " ", ref tempLeftMouseButtonStructure, i);
            }

            ImGui.SliderInt("LMB Structure", ref tempLeftMouseButtonStructure,
                0, 256,
                tempLeftMouseButtonStructure == 0
                    ? "<Ignore>"
                    : ((WorldTile.StructureType) (tempLeftMouseButtonStructure - 1)).ToString());

            _leftMouseButtonStructure = tempLeftMouseButtonStructure == 0
                ? null
                : (WorldTile.StructureType) (tempLeftMouseButtonStructure - 1);

            ImGui.Separator();
            ImGui.Text("Right Mouse Button:");

            // The same encoding and layout for the right button's ground type.
            int tempRightMouseButtonGround = _rightMouseButtonGround == null ? 0 : ((int) _rightMouseButtonGround + 1);
            for (int i = 0; i <= 256; i++)
            {
                if (i == 0)
                {
                    ImGui.RadioButton("<Ignore>  ", ref tempRightMouseButtonGround, i);
                    continue;
                }

                if (i % 2 == 0)
                    ImGui.SameLine();

                var groundType = (WorldTile.GroundType) (i - 1);

                if (Enum.IsDefined(groundType))
                    ImGui.RadioButton(groundType + "  ", ref tempRightMouseButtonGround, i);
            }

            ImGui.SliderInt("RMB Ground", ref tempRightMouseButtonGround,
                0, 256,
                tempRightMouseButtonGround == 0
                    ? "<Ignore>"
                    : ((WorldTile.GroundType) (tempRightMouseButtonGround - 1)).ToString());

            _rightMouseButtonGround = tempRightMouseButtonGround == 0
                ? null
                : (WorldTile.GroundType) (tempRightMouseButtonGround - 1);

            ImGui.Separator();

            // The same encoding and layout for the right button's structure type.
            int tempRightMouseButtonStructure =
                _rightMouseButtonStructure == null ? 0 : ((int) _rightMouseButtonStructure + 1);
            for (int i = 0; i <= 256; i++)
            {
                if (i == 0)
                {
                    ImGui.RadioButton("<Ignore>   ", ref tempRightMouseButtonStructure, i);
                    continue;
                }

                if (i % 2 == 0)
                    ImGui.SameLine();

                var structureType = (WorldTile.StructureType) (i - 1);

                if (Enum.IsDefined(structureType))
                    ImGui.RadioButton(structureType + "   ", ref tempRightMouseButtonStructure, i);
            }

            ImGui.SliderInt("RMB Structure", ref tempRightMouseButtonStructure,
                0, 256,
                tempRightMouseButtonStructure == 0
                    ? "<Ignore>"
                    : ((WorldTile.StructureType) (tempRightMouseButtonStructure - 1)).ToString());

            _rightMouseButtonStructure = tempRightMouseButtonStructure == 0
                ? null
                : (WorldTile.StructureType) (tempRightMouseButtonStructure - 1);
        }

        ImGui.Separator();
        // Lists the position of each visible chunk.
        ImGui.Text($"{World.VisibleChunksCount} active chunk{(World.VisibleChunksCount != 1 ? "s" : "")}:");
        for (int i = 0; i < World.VisibleChunksCount; i++)
            ImGui.Text(P(World.VisibleChunks[i].Position));
    }

    /// <summary>
    /// The debug tools run each update: the visual debug when Debug is on, and in tile place mode
    /// the left and right mouse buttons ask the server to paint their chosen ground and structure
    /// onto the tile under the mouse, once for each tile they pass over.
    /// </summary>
    private static void UpdateDebug(Vector2 cameraPosition)
    {
        if (Debug)
            CreateVisualDebug(cameraPosition);

        if (!TilePlaceMode || World == null)
            return;

        // The mouse position is converted to a tile. && binds tighter than ||, so a fresh press
        // always sends. A held button sends only when the tile differs from the last one painted
        // with that button; dragging across tiles 3, 3, 4 sends for 3 and then 4.
        var point = World.WorldToTilePosition(InputManager.MousePosition);
        if (InputManager.Pressed(MouseButtons.Left) || InputManager.Held(MouseButtons.Left) && point != _lastLeftPlacePosition)
        {
            _lastLeftPlacePosition = point;
            GameModels.Services.WorldTileService.SendFillRectangle(new Rectangle(point, new Point(1, 1)), _leftMouseButtonGround, _leftMouseButtonStructure);
        }

        if (InputManager.Pressed(MouseButtons.Right) || InputManager.Held(MouseButtons.Right) && point != _lastRightPlacePosition)
        {
            _lastRightPlacePosition = point;
            GameModels.Services.WorldTileService.SendFillRectangle(new Rectangle(point, new Point(1, 1)), _rightMouseButtonGround, _rightMouseButtonStructure);
        }
    }

    /// <summary>
    /// Draws debug lines for the frame. With chunk visuals on, it outlines loaded chunks that are
    /// not Active, visible chunks still in None or Loading, and the camera box. With the tile
    /// inspector on, it shows what is under the mouse.
    /// </summary>
    public static void CreateVisualDebug(Vector2 playerPosition)
    {
        if (World == null)
            return;

        Vector2 chunkSize = World.ChunkSize.ToVector2();
        Vector2 tileSize = World.TileSize.ToVector2();

        if (DebugChunksVisuals)
        {
            // Loaded chunks that are not Active get a faint white outline; active ones are
            // skipped.
            foreach (var chunk in World.LoadedChunks)
            {
                if (chunk.Active)
                    continue;

                Vector2 chunkPosition = chunk.Position.ToVector2();
                Vector2 topLeft = chunkPosition * chunkSize * tileSize;
                Vector2 topRight = (chunkPosition + new Vector2(1, 0)) * chunkSize * tileSize;
                Vector2 botLeft = (chunkPosition + new Vector2(0, 1)) * chunkSize * tileSize;
                Vector2 botRight = (chunkPosition + new Vector2(1, 1)) * chunkSize * tileSize;

                Color color = new(1, 1, 1, 0.5f);

                int lineWidth = 2;
                VisualDebug.Line(topLeft, topRight, color, lineWidth, 0f);
                VisualDebug.Line(topLeft, botLeft, color, lineWidth, 0f);
                VisualDebug.Line(botRight, topRight, color, lineWidth, 0f);
                VisualDebug.Line(botRight, botLeft, color, lineWidth, 0f);
            }

            // Visible chunks are outlined only while waiting: orange for None, blue for Loading.
            // Any other state is skipped.
            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];
                Vector2 chunkPosition = chunk.Position.ToVector2();
                Vector2 topLeft = chunkPosition * chunkSize * tileSize;
                Vector2 topRight = (chunkPosition + new Vector2(1, 0)) * chunkSize * tileSize;
                Vector2 botLeft = (chunkPosition + new Vector2(0, 1)) * chunkSize * tileSize;
                Vector2 botRight = (chunkPosition + new Vector2(1, 1)) * chunkSize * tileSize;

                Color color;
                if (chunk.State == WorldChunkState.None)
                    color = new Color(Color.MonoGameOrange, 0.5f);
                else if (chunk.State == WorldChunkState.Loading)
                    color = new Color(Color.SkyBlue, 0.5f);
                else
                    continue;

                int lineWidth = 2;
                VisualDebug.Line(topLeft, topRight, color, lineWidth, 0f);
                VisualDebug.Line(topLeft, botLeft, color, lineWidth, 0f);
                VisualDebug.Line(botRight, topRight, color, lineWidth, 0f);
                VisualDebug.Line(botRight, botLeft, color, lineWidth, 0f);
            }

            // Camera
            {
                // The camera's hit box is inflated by a negative amount, width and height × (1 −
                // CameraScale / 4). At CameraScale 4 the amount is zero and the box is drawn at
                // full size; smaller scales shrink it.
                var cameraBox = Globals.Game.Camera.HitBox;

                cameraBox.HalfInflate(-cameraBox.Width * (1f - (Globals.CameraScale / 4f)),
                    -cameraBox.Height * (1f - (Globals.CameraScale / 4f)));
                Vector2 topLeft = cameraBox.TopLeft;
                Vector2 topRight = cameraBox.TopRight;
                Vector2 botLeft = cameraBox.BottomLeft;
                Vector2 botRight = cameraBox.BottomRight;
                Color color = new Color(Color.DarkRed, 0.5f);
                int lineWidth = 2;
                VisualDebug.Line(topLeft, topRight, color, lineWidth, 0f);
                VisualDebug.Line(topLeft, botLeft, color, lineWidth, 0f);
                VisualDebug.Line(botRight, topRight, color, lineWidth, 0f);
                VisualDebug.Line(botRight, botLeft, color, lineWidth, 0f);
            }
        }

        if (TileInspector)
        {
            // Reads the tile and biome at the mouse's tile and labels them around the cursor. The
            // text is scaled by 1/InterfaceScale so it keeps the same size whatever the interface
            // scale.
            Point point = World.WorldToTilePosition(InputManager.MousePosition);
            var tile = GameState.WorldTiles[point.X, point.Y];
            var biomeId = GameState.BiomeIds[point.X, point.Y];

            VisualDebug.Rectangle(point.ToVector2() * SharedGlobals.TileSize, (point.ToVector2() + Vector2.One) * SharedGlobals.TileSize, new Color(1, 1, 1, 0.33f), 1f, 0f);
            VisualDebugText.Draw(InputManager.MousePosition + new Vector2(0, -12), tile.Ground.ToString(), Color.White,
                PixelSpriteFont.ArialPixel,
                Vector2.One / Globals.InterfaceScale, 0f);
            VisualDebugText.Draw(InputManager.MousePosition + new Vector2(0, -7), tile.Structure.ToString(),
                Color.White,
                PixelSpriteFont.ArialPixel,
                Vector2.One / Globals.InterfaceScale, 0f);
            VisualDebugText.Draw(InputManager.MousePosition + new Vector2(12, 0), point.ToString(), Color.White, PixelSpriteFont.ArialPixel,
                Vector2.One / Globals.InterfaceScale, 0f);
            VisualDebugText.Draw(InputManager.MousePosition + new Vector2(15, 7), biomeId, Color.White, PixelSpriteFont.ArialPixel,
                Vector2.One / Globals.InterfaceScale, 0f);
            // Difficulty lives in the server's state, which is read directly only when
            // ConnectService reports a localhost connection.
            if (ConnectService.State.Localhost)
            {
                var difficulty = ServerGameState.Difficulties[point.X, point.Y];
                VisualDebugText.Draw(InputManager.MousePosition + new Vector2(15, 13), "Difficulty: " + difficulty.ToString(CultureInfo.InvariantCulture), Color.White, PixelSpriteFont.ArialPixel,
                    Vector2.One / Globals.InterfaceScale, 0f);
            }
        }
    }

    /// <summary>
    /// Draws SpriteBatch debug overlays during the texture pass. Chunk outlines are drawn by state
    /// (orange None, blue Loading, faint white otherwise), then the viewport rectangle and two
    /// circles around the position, then point-of-interest boxes when those toggles are on.
    /// </summary>
    public static void DebugDrawGround(SpriteBatch batch, Vector2 playerPosition)
    {
        if (World == null)
            return;

        var chunkSize = World.ChunkSize.ToVector2();
        var tileSize = World.TileSize.ToVector2();

        if (DebugChunksVisuals)
        {
            for (int i = 0; i < World.VisibleChunksCount; i++)
            {
                var chunk = World.VisibleChunks[i];
                var chunkPosition = chunk.Position.ToVector2();
                var topLeft = chunkPosition * chunkSize * tileSize;
                var topRight = (chunkPosition + new Vector2(1, 0)) * chunkSize * tileSize;
                var botLeft = (chunkPosition + new Vector2(0, 1)) * chunkSize * tileSize;
                var botRight = (chunkPosition + new Vector2(1, 1)) * chunkSize * tileSize;

                Color color = chunk.State switch
                {
                    WorldChunkState.None => new Color(Color.MonoGameOrange, 0.5f),
                    WorldChunkState.Loading => new Color(Color.SkyBlue, 0.5f),
                    _ => new Color(Color.White, 0.2f)
                };

                int lineWidth = 2;
                batch.DrawLine(topLeft, topRight, color, lineWidth);
                batch.DrawLine(topLeft, botLeft, color, lineWidth);
                batch.DrawLine(botRight, topRight, color, lineWidth);
                batch.DrawLine(botRight, botLeft, color, lineWidth);
            }

            {
                // Repeats the viewport calculation of GetViewportTileBounds, kept in tile units
                // here, and scales the corners back to pixels for the outline.
                var worldSize = World.ViewportSize.ToVector2();
                var visualPos = Vector2.Clamp(playerPosition, World.MinimumPosition, World.MaximumPosition) / tileSize;
                visualPos -= worldSize / 2;
                visualPos.Round();
                var topLeft = visualPos * tileSize;
                var topRight = (visualPos + new Vector2(1, 0) * worldSize) * tileSize;
                var botLeft = (visualPos + new Vector2(0, 1) * worldSize) * tileSize;
                var botRight = (visualPos + new Vector2(1, 1) * worldSize) * tileSize;
                Color color = new Color(Color.Aquamarine, 0.5f);
                int lineWidth = 2;
                batch.DrawLine(topLeft, topRight, color, lineWidth);
                batch.DrawLine(topLeft, botLeft, color, lineWidth);
                batch.DrawLine(botRight, topRight, color, lineWidth);
                batch.DrawLine(botRight, botLeft, color, lineWidth);
            }

            // default visible portion of world
            batch.DrawCircle(playerPosition, 640, 32, Color.White, 2f);

            // full portion of world within reach of transports like stargate
            batch.DrawCircle(playerPosition, 960, 32, Color.Pink, 2f);
        }

        if (ShowPois)
        {
            // Generated points of interest come from the world generator's tree, when one exists.
            // Only those whose pixel bounds intersect the camera box are drawn.
            if (WorldGeneratorContext.WorldGenerator?.PoiTree is { } poiSpaceModels)
            {
                var cameraBox = Globals.Game.Camera.HitBox;
                foreach (var poiSpaceModel in poiSpaceModels)
                {
                    var poiBounds = poiSpaceModel.TileBounds * tileSize;
                    if (!cameraBox.Intersects(poiBounds))
                        continue;

                    // The box starts at the tile bounds' centre and is grown by the area for its
                    // size class. Odd areas are shifted by half a tile, then the box is scaled to
                    // pixels.
                    var visualBounds = new RectangleF(poiSpaceModel.TileBounds.Center.ToPoint());

                    var area = PoiServerManager.GetAreaForSize(poiSpaceModel.Size);
                    visualBounds.HalfInflate(area, area);
                    if (area % 2 == 1)
                        visualBounds.Position += new Vector2(0.5f, 0.5f);
                    visualBounds *= SharedGlobals.TileSize;

                    // The fill colour marks the size class, with red for any size not listed, and
                    // alpha 100 keeps the terrain visible underneath.
                    Color color = Color.Red;
                    if (poiSpaceModel.Size == PoiSize.Tiny)
                        color = Color.White;
                    else if (poiSpaceModel.Size == PoiSize.Small)
                        color = Color.Yellow;
                    else if (poiSpaceModel.Size == PoiSize.Medium)
                        color = Color.DarkViolet;
                    else if (poiSpaceModel.Size == PoiSize.Large)
                        color = Color.OrangeRed;
                    else if (poiSpaceModel.Size == PoiSize.Huge)
                        color = Color.Green;
                    color.A = 100;
                    batch.DrawRect(visualBounds.Position, visualBounds.Width, visualBounds.Height, color);
                    batch.DrawRectangle(visualBounds, Color.LightGray, 1f);
                }
            }
        }

        if (ShowPotentialPois)
        {
            // Potential positions are drawn at their own tile bounds scaled to pixels, in
            // translucent pink, with no size-based area.
            if (WorldGeneratorContext.WorldGenerator?.PoiPotentialPositions is { } poiSpaceModels)
            {
                var cameraBox = Globals.Game.Camera.HitBox;
                foreach (var poiSpaceModel in poiSpaceModels)
                {
                    var poiBounds = poiSpaceModel.TileBounds * tileSize;
                    if (!cameraBox.Intersects(poiBounds))
                        continue;

                    var visualBounds = poiBounds;

                    Color color = Color.Pink;
                    color.A = 100;
                    batch.DrawRect(visualBounds.Position, visualBounds.Width, visualBounds.Height, color);
                    batch.DrawRectangle(poiBounds, Color.LightGray, 1f);
                }
            }
        }
    }
}
