using DorleZa.Shared.GraphicsModels;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models;

namespace Calratec.World.AutoMesh;

public partial class AutoMesher
{
    /// <summary>
    /// How deep the banks of water reach below the ground.
    /// </summary>
    private const float WaterBankDepth = 16f;

    /// <summary>
    /// Lists the meshing fills and clears again, shared, so meshing runs on one thread at a time.
    /// </summary>
    private static readonly List<VertexTbn> MeshReUseVertexList = [];
    private static readonly List<Vector3> VectorReuseList = [];
    private static readonly List<int> IntReuseList = [];
    private static readonly HashSet<Point> PointReuseSet = [];

    /// <summary>
    /// The banks of a water tile for each mask of the sides that join water of the same height
    /// (+x 1, +y 2, -x 4, -y 8): every side that does not join has a bank, a wall from the ground
    /// down to the bank's depth, facing the water.
    /// </summary>
    private static readonly Vector3[][] WaterUpVertices = CreateWaterBanks();

    /// <summary>
    /// The piece of bank in a corner where both sides join water of the same height but the tile
    /// across the corner does not: at -x -y, +x -y, -x +y and +x +y.
    /// </summary>
    private static readonly Vector3[][] WaterInnerCornerVertices =
    [
        CornerPost(0, 0),
        CornerPost(SharedGlobals.TileSize, 0),
        CornerPost(0, SharedGlobals.TileSize),
        CornerPost(SharedGlobals.TileSize, SharedGlobals.TileSize),
    ];

    private static Vector3[][] CreateWaterBanks()
    {
        var banks = new Vector3[16][];
        for (var mask = 0; mask < 16; mask++)
        {
            var vertices = new List<Vector3>();
            if ((mask & 1) == 0) AddWall(vertices, new Vector3(SharedGlobals.TileSize, 0, SharedGlobals.TileSize), new Vector3(SharedGlobals.TileSize, 0, 0));
            if ((mask & 2) == 0) AddWall(vertices, new Vector3(0, 0, SharedGlobals.TileSize), new Vector3(SharedGlobals.TileSize, 0, SharedGlobals.TileSize));
            if ((mask & 4) == 0) AddWall(vertices, new Vector3(0, 0, 0), new Vector3(0, 0, SharedGlobals.TileSize));
            if ((mask & 8) == 0) AddWall(vertices, new Vector3(SharedGlobals.TileSize, 0, 0), new Vector3(0, 0, 0));
            banks[mask] = vertices.ToArray();
        }

        return banks;
    }

    /// <summary>
    /// A bank two units long on each side of the corner, where the ground of the corner tile
    /// reaches into the water.
    /// </summary>
    private static Vector3[] CornerPost(float x, float z)
    {
        var dx = x == 0 ? 2f : -2f;
        var dz = z == 0 ? 2f : -2f;
        var vertices = new List<Vector3>();
        AddWall(vertices, new Vector3(x + dx, 0, z), new Vector3(x + dx, 0, z + dz));
        AddWall(vertices, new Vector3(x + dx, 0, z + dz), new Vector3(x, 0, z + dz));
        return vertices.ToArray();
    }

    /// <summary>
    /// A wall from the ground down to the bank's depth, from one point of the ground to another.
    /// </summary>
    private static void AddWall(List<Vector3> vertices, Vector3 from, Vector3 to)
    {
        var down = new Vector3(0, -WaterBankDepth, 0);
        vertices.Add(from);
        vertices.Add(to);
        vertices.Add(to + down);
        vertices.Add(from);
        vertices.Add(to + down);
        vertices.Add(from + down);
    }

    /// <summary>
    /// Adds a zone of the chunk over its tiles with the structure (see CreateZoneMesh).
    /// </summary>
    private static void MeshStructureZone(WorldChunk chunk, WorldTile[,] worldTiles, int xStart, int yStart, int xEnd, int yEnd,
        WorldTile.StructureType structure, Vector4 color, DorleZa.Shared.Models.WaterZone.WaterZoneType zoneType, float height)
    {
        PointReuseSet.Clear();
        for (var y = yStart; y < yEnd; y++)
        {
            for (var x = xStart; x < xEnd; x++)
            {
                if (worldTiles[x, y].Structure == structure) PointReuseSet.Add(new Point(x, y));
            }
        }

        CreateZoneMesh(chunk, color, zoneType, height, PointReuseSet, SharedGlobals.TileSize);
    }

    /// <summary>
    /// Adds a zone of the chunk over its tiles with the ground (see CreateZoneMesh).
    /// </summary>
    private static void MeshGroundZone(WorldChunk chunk, WorldTile[,] worldTiles, int xStart, int yStart, int xEnd, int yEnd,
        WorldTile.GroundType ground, Vector4 color, DorleZa.Shared.Models.WaterZone.WaterZoneType zoneType, float height)
    {
        PointReuseSet.Clear();
        for (var y = yStart; y < yEnd; y++)
        {
            for (var x = xStart; x < xEnd; x++)
            {
                if (worldTiles[x, y].Ground == ground) PointReuseSet.Add(new Point(x, y));
            }
        }

        CreateZoneMesh(chunk, color, zoneType, height, PointReuseSet, SharedGlobals.TileSize);
    }
}
