/*
 * Builds a playable world from a parsed Tiled map and its shared world model, then runs it frame
 * by frame. The main constructor gathers transport nodes and triggers from map layers and reads
 * the interior and solid tiles. It turns the solid tiles into a mesh, tile collision and a baked
 * autotile image layer, then builds the 3D objects, audio and entity system, and adds terrain
 * collision last. WorldLoad and WorldUnload pass on to entities, triggers and audio in that order,
 * Update advances them each frame, and Dispose frees the 3D objects, map and audio once. A
 * separate constructor makes a small placeholder world with 1x1 tile arrays.
 */
using Calratec.Database.Doodad;
using Calratec.Entities.Bridge;
using Calratec.Events;
using Calratec.Sound;
using Calratec.World.AutoTile;
using Calratec.World.AutoMesh;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using ObteRa.World.Generation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Models = DorleZa.Shared.Models;
using Shared.Collision;
using Shared.Entity;
using Shared.Models;
using Shared.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Yarn;
using DorleZa.Shared.GraphicsModels;
using Shared.Helpers;

namespace Calratec.World;

public sealed class World
{
    public readonly string Name;
    public float Time;

    public readonly TiledMap Map;
    public readonly World3D World3D;
    public readonly AudioWorld AudioWorld;
    public readonly WorldTile[,] Tiles;
    public readonly sbyte[,] TileHeights;
    public readonly InteriorTile[,] InteriorTiles;
    public CollisionTerrainGroup TerrainCollisions;
    public EntitySystem EntitySystem;

    public Vector2 MinimumPosition;
    public Vector2 MaximumPosition;

    public readonly Dictionary<string, TransportNodeInstance> Nodes = [];

    private HeightAtPointLookUp? _heightAtPointLookUp;
    /// <summary>
    /// Built on first access from the shared world's terrains with a zero offset, then cached for
    /// the life of the world.
    /// </summary>
    public HeightAtPointLookUp HeightAtPointLookup => _heightAtPointLookUp ??= HeightAtPointLookUp.CreateHeightAtPointLookup(this.SharedWorld.Terrains, Vector2.Zero);

    public readonly TriggerHandler TriggerHandler;
    public readonly Models.World SharedWorld;


    /// <summary>
    /// Parses the XML into a Tiled map and passes the name as both name arguments of the new shared
    /// world model.
    /// </summary>
    public World(XmlDocument doc, string name) : this(new Models.World(name, name, new TiledMapParser(Globals.ContentManager).ParseXml(doc, Globals.GraphicsDevice)))
    {
    }
    public World(Models.World world) : this(world.Map, world.Name, world)
    {

    }

    public World(TiledMap map, string name, Models.World world)
    {
        // Backslashes become forward slashes and the name is lowercased, so "Maps\Town" is stored
        // as "maps/town".
        Name = name.Replace('\\', '/').ToLowerInvariant();
        Map = map;
        SharedWorld = world;
        TerrainCollisions = new CollisionTerrainGroup(0);

        // Nodes from the map layer go in with Add, so two map objects with one name throw.
        // Shared-world nodes below use TryAdd, so on a name clash the map's node is kept.
        var nodeLayer = Map.GetLayer("nodes") as ObjectGroup;
        if (nodeLayer is { })
        {
            foreach (var obj in nodeLayer.Objects)
            {
                Nodes.Add(obj.Name, new TransportNodeInstance(obj));
            }
        }
        foreach (var node in world.TransportNodes)
        {
            // The box corners are passed through ToXzy before becoming the node's bounds.
            var bounds = new AxisAlignedBox(node.Box.MinCorner.ToXzy(), node.Box.MaxCorner.ToXzy());
            Nodes.TryAdd(node.Data.Name, new TransportNodeInstance(node.Data, bounds));
        }

        TriggerHandler = new TriggerHandler();
        var triggerLayer = Map.GetLayer("triggers") as ObjectGroup;
        if (triggerLayer is { })
        {
            foreach (var trigger in triggerLayer.Objects)
            {
                TriggerHandler.Add(trigger);
            }
        }

        // Stays null when the map has no "interior-tile-type" layer or no "interior_tile_type"
        // tile set.
        InteriorTiles = LoadInteriorTilesFromMap();

        // If no tiles come back, Tiles and TileHeights stay null and no automesh, tile collision
        // or autotile layer is built.
        if (SharedWorldHandler.LoadWorldTilesFromTiledMap(Map, Name) is var (solidSpriteTiles, tileHeights))
        {
            Tiles = solidSpriteTiles;
            TileHeights = tileHeights;

            var ruleSet = ExteriorWorldHandler.Tiler;

            // Tile collision is built only when the mesher returns a mesh, that is when it
            // produced three or more vertices.
            if (GenerateAutoMesh(Globals.GraphicsDevice, ruleSet.RuleSet, Map, Tiles, TileHeights) is { } meshArray)
            {
                SharedWorld.AutoMesh = meshArray;
                TileCollisionGenerator.BuildCollision(solidSpriteTiles, tileHeights, TerrainCollisions, 0, 0, Map.HorizontalTiles, Map.VerticalTiles);
            }

            GenerateAutoTileLayer(Globals.GraphicsDevice, ruleSet, map, solidSpriteTiles, tileHeights);
        }

        // Runs after the tile steps and before LoadEntities, which is what sets EntitySystem in
        // this constructor.
        World3D = new World3D();
        World3D.Generate(this);

        AudioWorld = new AudioWorld(Map.GetLayer("audio") as ObjectGroup, SharedWorld.MusicAudioTrack, SharedWorld.AmbienceAudioTrack, SharedWorld.WorldAudioReverbLevel);

        LoadEntities();

        MinimumPosition = Vector2.Zero;
        // Keeps the upper bound just inside the map: a 640 by 480 pixel map gives a maximum of
        // (639.9, 479.9).
        MaximumPosition = new Vector2(Map.PixelWidth - 0.1f, Map.PixelHeight - 0.1f);

        // Terrain collision goes into the same group as the tile collision, after it.
        foreach (var terrain in world.Terrains)
        {
            TerrainToCollisionHelper.AddCollisionFromTerrain(terrain, TerrainCollisions, Vector2.Zero);
        }
    }

    /// <summary>
    /// Runs the auto-mesher over the whole tile grid and wraps its triangle-list output in an
    /// IndexedMesh with a vertex buffer and index buffer. Each triangle gets one face and one
    /// surface holding just that face. Vertices are read three at a time as triangles.
    /// </summary>
    public static IndexedMesh? GenerateAutoMesh(GraphicsDevice graphics, AutoTileRuleSet ruleSet, TiledMap map, WorldTile[,] worldTiles, sbyte[,] tileHeights, int filterThreshold = int.MaxValue, float filterDirectionThreshold = 0.0f)
    {
        var horizontalTiled = map.HorizontalTiles;
        var verticalTiles = map.VerticalTiles;
        var vertices = new List<VertexTbn>();
        AutoMesher.MakeMesh(vertices, ruleSet, worldTiles, tileHeights, 0, 0, horizontalTiled, verticalTiles, horizontalTiled, verticalTiles);

        // Two or fewer vertices cannot form a triangle, so no mesh is returned.
        if (vertices.Count <= 2)
        {
            return null;
        }

        // With the default threshold of int.MaxValue the count can never exceed it, so filtering
        // happens only when a caller passes a lower threshold.
        var shouldFilter = vertices.Count > filterThreshold;

        var worldMeshArray = new IndexedMesh();

        if (shouldFilter)
        {
            var index = 0;
            var filteredVertices = new VertexTbn[vertices.Count];

            worldMeshArray.Verts = new List<Vector3>();
            var worldMeshArrayIndexedFaces = new List<IndexedFace>();
            var worldMeshArrayIndexedSurfaces = new List<IndexedSurface>();
            // Filtering compares each triangle's unit normal with this direction, halfway between
            // +Y and +Z.
            var targetNormal = new Vector3(0.0f, 1.0f, 1.0f).NormalizeReturnSafe();
            for (var i = 0; i < filteredVertices.Length; i += 3)
            {
                // The normal is the cross product of (v0 - v2) and (v0 - v1), so its sign follows
                // the triangle's winding.
                var normal = Vector3.Cross(vertices[i].Position - vertices[i + 2].Position, vertices[i].Position - vertices[i + 1].Position);
                var dotProduct = Vector3.Dot(Vector3.Normalize(normal), targetNormal);

                // Keeps a triangle only when its dot product is above filterDirectionThreshold;
                // with the default of 0, a triangle facing away from the target direction is
                // dropped.
                if (!(dotProduct <= filterDirectionThreshold))
                {
                    // Kept vertices are packed to the front, so face indices point into the
                    // compacted list and not into the mesher's output.
                    var ia = index;
                    filteredVertices[index] = vertices[i];
                    worldMeshArray.Verts.Add(filteredVertices[index].Position);
                    index++;

                    var ib = index;
                    filteredVertices[index] = vertices[i + 1];
                    worldMeshArray.Verts.Add(filteredVertices[index].Position);
                    index++;

                    var id = index;
                    filteredVertices[index] = vertices[i + 2];
                    worldMeshArray.Verts.Add(filteredVertices[index].Position);
                    index++;

                    var newIndexedFace = new IndexedFace(ia, ib, id, worldMeshArray);
                    worldMeshArrayIndexedFaces.Add(newIndexedFace);

                    // SetCount gives the one-slot list a length, so the span write below fills it
                    // without Add.
                    var indexedFacesFlat = new List<IndexedFace>(1);
                    CollectionsMarshal.SetCount(indexedFacesFlat, 1);
                    var facesFlatSpan = CollectionsMarshal.AsSpan(indexedFacesFlat);
                    facesFlatSpan[0] = newIndexedFace;

                    // The index ring repeats the first vertex to close the triangle's outline.
                    var newIndexedSurface = new IndexedSurface(indexedFacesFlat, [ia, ib, id, ia], worldMeshArray);
                    worldMeshArrayIndexedSurfaces.Add(newIndexedSurface);
                }
            }

            worldMeshArray.Faces = worldMeshArrayIndexedFaces;
            worldMeshArray.Surfaces = worldMeshArrayIndexedSurfaces;

            // Only the first index entries, the kept vertices, are uploaded; the rest of the array
            // is left unused.
            var autoMeshBuffer = new VertexBuffer(graphics, VertexTbn.VertexDeclaration, index, BufferUsage.WriteOnly);
            autoMeshBuffer.SetData(filteredVertices, 0, index);

            worldMeshArray.VertexBuffer = autoMeshBuffer;
        }
        else
        {
            var arr = vertices.ToArray();
            var list = vertices.Select(v => v.Position).ToList();
            var worldMeshArrayIndexedFaces = new List<IndexedFace>();
            var worldMeshArrayIndexedSurfaces = new List<IndexedSurface>(worldMeshArrayIndexedFaces.Count);
            worldMeshArray.Verts = list;
            worldMeshArray.Faces = worldMeshArrayIndexedFaces;
            worldMeshArray.Surfaces = worldMeshArrayIndexedSurfaces;


            for (var i = 0; i < arr.Length; i += 3)
            {
                // Without filtering, face indices equal positions in the mesher's output: triangle
                // n uses 3n, 3n+1 and 3n+2.
                var newIndexedFace = new IndexedFace(i, i + 1, i + 2, worldMeshArray);
                worldMeshArrayIndexedFaces.Add(newIndexedFace);

                var indexedFacesFlat = new List<IndexedFace>(1);
                CollectionsMarshal.SetCount(indexedFacesFlat, 1);
                var facesFlatSpan = CollectionsMarshal.AsSpan(indexedFacesFlat);
                facesFlatSpan[0] = newIndexedFace;

                var newIndexedSurface = new IndexedSurface(indexedFacesFlat, [i, i + 1, i + 2, i], worldMeshArray);
                // Surfaces is the same list as worldMeshArrayIndexedSurfaces, so this adds to it.
                worldMeshArray.Surfaces.Add(newIndexedSurface);
            }

            var autoMeshBuffer = new VertexBuffer(graphics, VertexTbn.VertexDeclaration, arr.Length, BufferUsage.WriteOnly);
            autoMeshBuffer.SetData(arr);

            worldMeshArray.VertexBuffer = autoMeshBuffer;
        }

        // Runs after Faces, Surfaces and the vertex buffer are all set; Dirty is cleared
        // afterwards.
        worldMeshArray.UpdateIndexBuffer(graphics);

        worldMeshArray.Dirty = false;

        return worldMeshArray;
    }

    /// <summary>
    /// Bakes autotile colour, normal and metal images into an image layer named "autotiles", then
    /// redraws the map's full texture. A map that already has an "autotiles" layer is left
    /// unchanged.
    /// </summary>
    public static void GenerateAutoTileLayer(GraphicsDevice graphics, AutoTiler tiler, TiledMap map, WorldTile[,] worldTiles, sbyte[,] tileHeights)
    {
        if (map.GetLayer("autotiles") is not null)
        {
            return;
        }

        // The colour target keeps its contents and is cleared to transparent first, so pixels the
        // tiler does not draw stay see-through.
        var autoTileRenderTarget = new RenderTarget2D(graphics, map.PixelWidth, map.PixelHeight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
        graphics.SetRenderTarget(autoTileRenderTarget);
        graphics.Clear(Color.Transparent);
        graphics.SetRenderTarget(null);

        var autoTileNormalRenderTarget = new RenderTarget2D(graphics, map.PixelWidth, map.PixelHeight);
        var autoTileMetalRenderTarget = new RenderTarget2D(graphics, map.PixelWidth, map.PixelHeight);
        tiler.RenderAll(worldTiles, tileHeights, 0, 0, map.HorizontalTiles, map.VerticalTiles, 0, 0, autoTileRenderTarget, autoTileNormalRenderTarget, autoTileMetalRenderTarget);

        // The new layer is appended after the map's existing layers.
        map.Layers.RemoveAll(layer => layer.Name == "autotiles");
        map.Layers.Add(new ImageLayer("autotiles", autoTileRenderTarget, autoTileNormalRenderTarget, autoTileMetalRenderTarget)
        {
            Visible = true,
            Opacity = 1
        });

        // Redraws the whole map into FullTexture so that texture includes the new layer.
        graphics.SetRenderTarget(map.FullTexture);
        map.Draw(graphics);
        graphics.SetRenderTarget(null);
    }

    /// <summary>
    /// Reads the "interior-tile-type" layer into an [x, y] grid of InteriorTile values. Returns
    /// null when either the layer or the tile set is missing.
    /// </summary>
    public InteriorTile[,]? LoadInteriorTilesFromMap()
    {
        if (Map.GetLayer("interior-tile-type") is not TileLayer layer)
        {
            return null;
        }

        var interiorTileTileSetFromMap = Map.TileSets.TileSets.FirstOrDefault(tileSet => tileSet.TileSet.Name == "interior_tile_type");
        if (interiorTileTileSetFromMap is null)
        {
            return null;
        }

        var tiles = new InteriorTile[Map.HorizontalTiles, Map.VerticalTiles];
        var firstGid = (uint)interiorTileTileSetFromMap.FirstGid;

        for (var y = 0; y < Map.VerticalTiles; y++)
        {
            for (var x = 0; x < Map.HorizontalTiles; x++)
            {
                // Layer tiles are stored row by row, so cell (x, y) sits at x + y * width.
                var mapGid = layer.Tiles[x + y * Map.HorizontalTiles];
                // A gid of 0 marks an empty cell in Tiled and counts as not interior.
                if (mapGid == 0)
                {
                    tiles[x, y] = InteriorTile.NotInterior;
                    continue;
                }
                // Subtracting the tile set's firstgid gives the local tile id: with firstgid 101,
                // gid 103 becomes 2 and is cast to InteriorTile 2.
                var doorTileType = mapGid - firstGid;
                tiles[x, y] = (InteriorTile)(byte)doorTileType;
            }
        }

        return tiles;
    }

    /// <summary>
    /// Builds a placeholder on a 16x16 shared world and reads no map layers. It creates the entity
    /// system with an argument of 1 and uses 1x1 tile, height and interior arrays.
    /// </summary>
    public World(string dummyWorldName)
    {
        Name = dummyWorldName ?? throw new ArgumentNullException(nameof(dummyWorldName));
        SharedWorld = new Models.World(Globals.GraphicsDevice, 16, 16);
        Map = SharedWorld.Map;

        World3D = new World3D();

        AudioWorld = new AudioWorld(null, null, null, WorldAudioReverbLevel.Default);

        TerrainCollisions = new CollisionTerrainGroup(0);

        TriggerHandler = new TriggerHandler();

        EntitySystem = new EntitySystem(1)
        {
            Bridge = ClientEntitySystemBridge.Instance,
            WorldHandler = ClientWorldHandlerBridge.Instance
        };

        Tiles = new WorldTile[1, 1];

        TileHeights = new sbyte[1, 1];

        InteriorTiles = new InteriorTile[1, 1];
    }

    /// <summary>
    /// Entities load first, then triggers, then audio; WorldUnload uses the same order.
    /// </summary>
    public void WorldLoad()
    {
        EntitySystem.WorldLoad();

        TriggerHandler.Load();

        AudioWorld.Load();
    }

    public void WorldUnload()
    {
        EntitySystem.WorldUnload();

        TriggerHandler.Unload();

        AudioWorld.Unload();
    }

    /// <summary>
    /// Replaces any earlier EntitySystem with a new one. Doodads from the database are added only
    /// when LoadEntitiesFromWorld is set.
    /// </summary>
    public void LoadEntities()
    {
        EntitySystem = new EntitySystem
        {
            Bridge = ClientEntitySystemBridge.Instance,
            WorldHandler = ClientWorldHandlerBridge.Instance
        };
        if (Globals.LoadEntitiesFromWorld)
        {
            DoodadDatabaseManager.LoadDoodads(this);
        }
    }

    public void Update(GameTime gt)
    {
        var deltaTime = (float)gt.ElapsedGameTime.TotalSeconds;
        // Time is the running total of elapsed seconds across all Update calls.
        Time += deltaTime;

        Map.Update(gt);

        AudioWorld.Update(gt);

        EntitySystem.UpdateAll(gt);

        // Triggers are checked only while the world can see input; the map, audio and entities
        // update regardless.
        if (Globals.Game.WorldCanSeeInput)
        {
            TriggerHandler.Update(gt);
        }
    }

    /// <summary>
    /// The flag makes repeated Dispose calls a no-op.
    /// </summary>
    /// <summary>
    /// What the ground does at the south edge of the tile holding the point (x, y): -1 when it
    /// does not drop there, 0 for a low ledge (up to two tiles down), 1 for a high one (up to
    /// four tiles), 2 for anything deeper.
    /// </summary>
    public static int DownEdge2D(float x, float y)
    {
        // Both samples use float.MaxValue as the height cap. The second sample is half a unit past
        // the south edge: if TileSize were 16, a point at y 20 is 12 from the edge, so the lower
        // sample is taken at y 32.5.
        var top = WorldHandler.HeightAtPoint(new Vector2(x, y), float.MaxValue);
        var below = WorldHandler.HeightAtPoint(new Vector2(x, y + DistToTileEdge2D(x, y) + 0.5f), float.MaxValue);
        var drop = top - below;
        // A drop under one unit, or any rise, counts as no edge.
        if (drop < 1f) return -1;
        if (drop <= 2 * SharedGlobals.TileSize) return 0;
        return drop <= 4 * SharedGlobals.TileSize ? 1 : 2;
    }

    /// <summary>
    /// How far the point (x, y) is from the south edge of its tile, more than 0 and at most a tile.
    /// </summary>
    public static float DistToTileEdge2D(float x, float y)
    {
        // A y exactly on an edge gives a whole tile: with a tile size of 16, y 32 gives (2 + 1) *
        // 16 - 32 = 16.
        return (MathF.Floor(y / SharedGlobals.TileSize) + 1) * SharedGlobals.TileSize - y;
    }

    private bool _disposed = false;
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;

        this.World3D?.Dispose();
        Map?.Dispose();
        AudioWorld?.Dispose();
    }

    /// <summary>
    /// Clears only the entity system's Initialized flag; nothing else in the world is reset.
    /// </summary>
    public void ResetState()
    {
        EntitySystem.Initialized = false;
    }
}
