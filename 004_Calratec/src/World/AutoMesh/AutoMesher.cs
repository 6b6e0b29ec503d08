/*
 * Turns a grid of world tiles and signed per-tile heights into triangle lists of VertexTbn terrain
 * vertices. BuildMeshTbn emits merged flat tops and the vertical steps between heights, all in
 * tile units. MakeMesh then scales X and Z by the tile size and appends precomputed cliff pieces,
 * which BuildCliffRuleMeshes picks from each tile's 3x3 neighbourhood. The chunk overload builds
 * into the shared MeshReUseVertexList, uploads the result to the chunk's vertex buffer, can
 * rebuild collision, and creates water and lava zones whose quads CreateZoneMesh builds with
 * shared vector and index lists. The list overload appends to a caller's list and touches no GPU
 * state.
 */
namespace Calratec.World.AutoMesh;

using DorleZa.Shared.GraphicsModels;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.World.Generation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.InteropServices;
using Shared;
using Shared.Data;
using Shared.Models;

public partial class AutoMesher
{
    /// <summary>
    /// Emits six vertices (two triangles) per face in tile coordinates: X and Z are tile indices
    /// and Y is the raw height, so callers must scale afterwards. The first pass works row by row,
    /// merging tiles of equal height along x into one top strip and adding a wall where the height
    /// changes. The second pass adds the walls between row y and row y + 1. Tiles whose structure
    /// lacks HeightRule count as height 0.
    /// </summary>
    public static void BuildMeshTbn(WorldTile[,] tiles, sbyte[,] tileHeights,
        List<VertexTbn> verticesOut, int xStart, int yStart, int xEnd, int yEnd)
    {
        var xSize = tileHeights.GetLength(0);
        Vector3 normal, tangent, bitangent;
        
        // If the range stops more than one tile before the grid's last column, the scan reads one
        // extra column. A height step at x = xEnd is then emitted here, and the closing strip runs
        // to peakX. Example: xSize 64 and xEnd 32 give peakX 33, while xEnd 63 or 64 leaves peakX
        // at xEnd.
        var peakX = xEnd;
        if (xEnd < xSize - 1)
        {
            peakX++;
        }

        for (var y = yStart; y < yEnd; y++)
        {
            var startX = xStart;
            // Run state: startX is where the current flat strip begins, previousHeight is its
            // height, and previousPortal says whether the scan is inside pit or portal tiles,
            // which get no top face.
            var previousHeight = tileHeights[startX, y];
            var previousPortal = false;
            
            var checkingTile = tiles[startX, y];
            var tileFlags = TileDataBase.Structures[(int)checkingTile.Structure].Flags;
            
            // The same rules apply to every tile read below: no HeightRule flag means height 0,
            // and PitLike or Portal means height 0 and no top face.
            if (!tileFlags.HasAnyFlags(StructureTileFlags.HeightRule))
            {
                previousHeight = 0;
            }
            
            if (tileFlags.HasAnyFlags(StructureTileFlags.PitLike | StructureTileFlags.Portal))
            {
                previousHeight = 0;
                previousPortal = true;
            }

            for (var x = xStart + 1; x < peakX; x++)
            {
                var nextHeight = tileHeights[x, y];
                var portal = false;

                checkingTile = tiles[x, y];
                tileFlags = TileDataBase.Structures[(int)checkingTile.Structure].Flags;
                
                if (!tileFlags.HasAnyFlags(StructureTileFlags.HeightRule))
                {
                    nextHeight = 0;
                }
                
                if (tileFlags.HasAnyFlags(StructureTileFlags.PitLike | StructureTileFlags.Portal))
                {
                    nextHeight = 0;
                    portal = true;
                }

                // Inside a pit or portal stretch, the strip start moves along with x and takes the
                // new tile's height. The next solid tile therefore opens a fresh run, and no wall
                // or top is emitted for the gap. If that tile is also a portal the scan simply
                // moves on.
                if (previousPortal)
                {
                    previousHeight = nextHeight;
                    startX++;
                    previousPortal = portal;
                    if (portal)
                    {
                        continue;
                    }
                }

                // Flat up (+x +z winding is +y normal), +x = tangent u, -z = binormal v
                if (nextHeight != previousHeight || portal)
                {
                    // A run ends when the height changes or a portal begins. The strip from startX
                    // to x at previousHeight is then closed as a top quad spanning z from y to y +
                    // 1.
                    normal = new Vector3(1, 0, 0);
                    bitangent = new Vector3(0, 0, 1);
                    tangent = new Vector3(0, 1, 0);
                    verticesOut.Add(new VertexTbn(new Vector3(startX     , previousHeight, y), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(x          , previousHeight, y), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(startX     , previousHeight, y         + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(startX     , previousHeight, y         + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(x          , previousHeight, y), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(x          , previousHeight, y         + 1), normal, bitangent, tangent));

                    // No wall is emitted on the side of a portal. Otherwise the step at x gets a
                    // quad whose facing depends on which side is higher. Example: heights 2,2,5
                    // give a top from 0 to 2 at height 2 and a wall at x = 2 from 2 up to 5.
                    if (!portal)
                    {
                        // Up facing has a +y normal
                        if (nextHeight > previousHeight)
                        {
                            normal = new Vector3(0, 1, 0);
                            bitangent = new Vector3(0, 0, 1);
                            tangent = new Vector3(-1, 0, 0);
                        }
                        else
                        {
                            normal = new Vector3(0, -1, 0);
                            bitangent = new Vector3(0, 0, 1);
                            tangent = new Vector3(1, 0, 0);
                        }

                        // Vertical faces on a different level
                        verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y), normal, bitangent, tangent));
                        verticesOut.Add(new VertexTbn(new Vector3(x, nextHeight, y), normal, bitangent, tangent));
                        verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y + 1), normal, bitangent, tangent));
                        verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y + 1), normal, bitangent, tangent));
                        verticesOut.Add(new VertexTbn(new Vector3(x, nextHeight, y), normal, bitangent, tangent));
                        verticesOut.Add(new VertexTbn(new Vector3(x, nextHeight, y + 1), normal, bitangent, tangent));
                    }

                    // The current tile starts the next run. If it is a portal, the previousPortal
                    // branch on the next iteration moves startX past it.
                    startX = x;
                    previousHeight = nextHeight;
                    previousPortal = portal;
                }
            }

            // Closes the last open run out to peakX unless the row ended inside a pit or portal
            // stretch. Continuing the example with a fourth tile of height 5 and peakX 4, this
            // adds the top from 2 to 4 at height 5.
            if (startX != peakX && !previousPortal)
            {
                // Finish flat strip
                normal = new Vector3(1, 0, 0);
                bitangent = new Vector3(0, 0, 1);
                tangent = new Vector3(0, 1, 0);
                verticesOut.Add(new VertexTbn(new Vector3(startX, previousHeight, y), normal, bitangent, tangent));
                verticesOut.Add(new VertexTbn(new Vector3(peakX, previousHeight, y), normal, bitangent, tangent));
                verticesOut.Add(new VertexTbn(new Vector3(startX, previousHeight, y + 1), normal, bitangent, tangent));
                verticesOut.Add(new VertexTbn(new Vector3(startX, previousHeight, y + 1), normal, bitangent, tangent));
                verticesOut.Add(new VertexTbn(new Vector3(peakX, previousHeight, y), normal, bitangent, tangent));
                verticesOut.Add(new VertexTbn(new Vector3(peakX, previousHeight, y + 1), normal, bitangent, tangent));
            }
        }

        // The second pass reads row y + 1, so yEnd is clamped one row short of the grid's end.
        // When yEnd is inside the grid, row yEnd is still read, so the wall at z = yEnd is
        // produced.
        var ySize = tileHeights.GetLength(1);
        if (yEnd >= ySize)
        {
            yEnd = ySize - 1;
        }

        // Walls here lie on the plane z = y + 1. A run along x continues while both the row-y
        // height and the height difference to row y + 1 stay the same. Only PitLike is checked in
        // this pass: a pit on either side zeroes both heights, so no wall is drawn there.
        for (var y = yStart; y < yEnd; y++)
        {
            var previousX = xStart;
            var previousPortal = false;
            
            var previousHeight = tileHeights[previousX, y];
            
            var checkingTile = tiles[previousX, y];
            var tileFlags = TileDataBase.Structures[(int)checkingTile.Structure].Flags;
            
            if (!tileFlags.HasAnyFlags(StructureTileFlags.HeightRule))
            {
                previousHeight = 0;
            }
            
            if (tileFlags.HasAnyFlags(StructureTileFlags.PitLike))
            {
                previousPortal = true;
            }

            var previousSide = previousHeight;
            var nextSide = tileHeights[previousX, y + 1];
            checkingTile = tiles[previousX, y + 1];
            tileFlags = TileDataBase.Structures[(int)checkingTile.Structure].Flags;
            
            if (!tileFlags.HasAnyFlags(StructureTileFlags.HeightRule))
            {
                nextSide = 0;
            }
            
            if (previousPortal || tileFlags.HasAnyFlags(StructureTileFlags.PitLike))
            {
                previousHeight = 0;
                nextSide = 0;
            }
            
            // previousDifference is row y minus row y + 1. When row y is higher, wind is cleared
            // and the two heights are swapped. After that, previousHeight holds the lower and
            // nextSide the higher edge of the wall, and wind alone picks the triangle order.
            var previousDifference = previousHeight - nextSide;
            var wind = true;
            if (previousDifference > 0)
            {
                wind = false;
                (nextSide, previousHeight) = (previousHeight, nextSide);
            }

            // The loop starts at xStart, repeating the seeded tile. Its values match the seed,
            // except that a pit-like seed with a nonzero height only resets the run, because its
            // difference is 0.
            for (var x = xStart; x < xEnd; x++)
            {
                // previousPortal is reused here as a per-tile pit flag for row y.
                previousPortal = false;
                var nextHeight = tileHeights[x, y];
                
                checkingTile = tiles[x, y];
                tileFlags = TileDataBase.Structures[(int)checkingTile.Structure].Flags;
                
                if (!tileFlags.HasAnyFlags(StructureTileFlags.HeightRule))
                {
                    nextHeight = 0;
                }
                
                if (tileFlags.HasFlags(StructureTileFlags.PitLike))
                {
                    previousPortal = true;
                }

                // xSide is the height of the tile across the edge in row y + 1, under the same
                // HeightRule and pit rules.
                var xSide = tileHeights[x, y + 1];
                checkingTile = tiles[x, y + 1];
                tileFlags = TileDataBase.Structures[(int)checkingTile.Structure].Flags;
                
                if (!tileFlags.HasAnyFlags(StructureTileFlags.HeightRule))
                {
                    xSide = 0;
                }
                
                if (previousPortal || tileFlags.HasFlags(StructureTileFlags.PitLike))
                {
                    nextHeight = 0;
                    xSide = 0;
                }
                
                var portalCheck = nextHeight - xSide;
                
                // A change in either value ends the run from previousX to x; a run with difference
                // 0 is only reset, not drawn. Example: row y heights 3,3,1 over row y + 1 heights
                // 1,1,1 give difference 2, so wind is false and the heights swap to 1 and 3. At x
                // = 2 the row-y height drops to 1, emitting one wall from x 0 to 2 between heights
                // 1 and 3. The new difference is 0, so nothing more is drawn.
                if (previousSide != nextHeight || portalCheck != previousDifference)
                {
                    if (previousDifference != 0)
                    {
                        if (wind)
                        {
                            // Different height, X+ wind
                            normal = new Vector3(1, 0, 0);
                            bitangent = new Vector3(0, 1, 0);
                            tangent = new Vector3(0, 0, -1);
                            verticesOut.Add(new VertexTbn(new Vector3(previousX, previousHeight, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(x, nextSide, y + 1), normal, bitangent, tangent));
                        }
                        else
                        {
                            // Different height, X- wind
                            normal = new Vector3(1, 0, 0);
                            bitangent = new Vector3(0, -1, 0);
                            tangent = new Vector3(0, 0, 1);
                            // Same rectangle as the X+ branch, with each triangle's vertex order
                            // reversed, which flips the face's winding.
                            verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(previousX, previousHeight, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(x, previousHeight, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                            verticesOut.Add(new VertexTbn(new Vector3(x, nextSide, y + 1), normal, bitangent, tangent));
                        }
                    }

                    // Starts the next run at this tile with its own heights, swapped again if row
                    // y is the higher side.
                    previousX = x;
                    previousSide = nextHeight;
                    previousHeight = nextHeight;
                    nextSide = xSide;
                    previousDifference = previousHeight - nextSide;

                    wind = true;
                    if (previousDifference > 0)
                    {
                        wind = false;
                        (nextSide, previousHeight) = (previousHeight, nextSide);
                    }
                }
            }
            
            // Closes the run still open at the row's end out to xEnd, using the same two winding
            // variants as inside the loop.
            if (previousX != xEnd && previousDifference != 0)
            {
                if (wind)
                {
                    // Different height, X+ wind
                    normal = new Vector3(1, 0, 0);
                    bitangent = new Vector3(0, 1, 0);
                    tangent = new Vector3(0, 0, -1);
                    verticesOut.Add(new VertexTbn(new Vector3(previousX, previousHeight, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(xEnd, previousHeight, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(xEnd, previousHeight, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(xEnd, nextSide, y + 1), normal, bitangent, tangent));
                }
                else
                {
                    // Different height, X- wind
                    normal = new Vector3(1, 0, 0);
                    bitangent = new Vector3(0, -1, 0);
                    tangent = new Vector3(0, 0, 1);
                    verticesOut.Add(new VertexTbn(new Vector3(xEnd, previousHeight, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(previousX, previousHeight, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(xEnd, previousHeight, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(previousX, nextSide, y + 1), normal, bitangent, tangent));
                    verticesOut.Add(new VertexTbn(new Vector3(xEnd, nextSide, y + 1), normal, bitangent, tangent));
                }
            }
        }
    }
    
    /// <summary>
    /// Negative starts become 0 and ends past the grid become its size. The terrain is built into
    /// the shared MeshReUseVertexList, which is cleared first, so its contents only hold until the
    /// next call.
    /// </summary>
    public static void MakeMesh(WorldChunk chunk, AutoTile.AutoTileRuleSet ruleSet, WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize, bool buildCollisions)
    {
        if (startX < 0) startX = 0;
        if (startY < 0) startY = 0;
        if (endX >= xSize) endX = xSize;
        if (endY >= ySize) endY = ySize;

        MeshReUseVertexList.Clear();
        BuildMeshTbn(worldTiles, tileHeights, MeshReUseVertexList, startX, startY, endX, endY);
        
        // Scales in place through a span over the list's backing storage, so no copy is made. Only
        // X and Z are multiplied, so heights stay in raw units. This runs before the cliff pieces
        // are appended, so those vertices are not scaled here.
        var verts = CollectionsMarshal.AsSpan(MeshReUseVertexList);
        for (var index = 0; index < verts.Length; index++)
        {
            ref var v = ref verts[index];
            
            v.Position.X *= SharedGlobals.TileSize;
            v.Position.Z *= SharedGlobals.TileSize;
        }
        
        if (buildCollisions)
        {
            // Collision is rebuilt from the same clamped range and tile data, into a group cleared
            // beforehand.
            chunk.CollisionTerrainGroup.Clear();
            TileCollisionGenerator.BuildCollision(worldTiles, tileHeights, chunk.CollisionTerrainGroup, startX, startY, endX, endY);
        }
        
        BuildCliffRuleMeshes(ruleSet, MeshReUseVertexList, worldTiles, startX, startY, endX, endY, xSize, ySize);
        
        // A mesh with fewer than three vertices is padded with three all-zero vertices, so
        // PrimitiveCount is at least 1.
        if (MeshReUseVertexList.Count < 3)
        {
            MeshReUseVertexList.Add(new VertexTbn(Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero));
            MeshReUseVertexList.Add(new VertexTbn(Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero));
            MeshReUseVertexList.Add(new VertexTbn(Vector3.Zero, Vector3.Zero, Vector3.Zero, Vector3.Zero));
        }
        
        // ToArray copies the list, so later reuse of MeshReUseVertexList does not change the
        // uploaded data.
        var meshReUseVertexVector = MeshReUseVertexList.ToArray();
        
        if (chunk.VertexBuffer != null)
        {
            // An existing buffer with enough room is overwritten from its start, and
            // PrimitiveCount is set from the new data. Any older vertices past that point stay in
            // the buffer. This path returns before SetupWater.
            if (chunk.VertexBuffer.VertexCount >= meshReUseVertexVector.Length)
            {
                chunk.PrimitiveCount = meshReUseVertexVector.Length / 3;
                chunk.VertexBuffer.SetData(meshReUseVertexVector);
                return;
            }

            // A buffer that is too small is disposed and replaced by one sized exactly to this
            // mesh.
            chunk.VertexBuffer.Dispose();
        }
        
        VertexBuffer vertexBuffer = new VertexBuffer(Globals.GraphicsDevice, VertexTbn.VertexDeclaration, MeshReUseVertexList.Count, BufferUsage.WriteOnly);
        vertexBuffer.SetData(meshReUseVertexVector);

        chunk.PrimitiveCount = MeshReUseVertexList.Count / 3;
        chunk.VertexBuffer = vertexBuffer;

        // Only reached when a new buffer was created. SetupWater does nothing once the chunk has
        // water zones, so later rebuilds keep the zones from the first build unless WaterZones is
        // cleared.
        SetupWater(chunk, worldTiles, startX, startY, endX, endY);
    }

    /// <summary>
    /// Appends terrain for the range to a caller-owned list without touching any chunk or GPU
    /// state. firstNewIndex marks where this call's vertices start, so vertices already in the list
    /// are not scaled a second time. Cliff pieces are added after scaling, as in the chunk
    /// overload.
    /// </summary>
    public static void MakeMesh(List<VertexTbn> verticesOut, AutoTile.AutoTileRuleSet ruleSet, WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize)
    {
        if (startX < 0) startX = 0;
        if (startY < 0) startY = 0;
        if (endX >= xSize) endX = xSize;
        if (endY >= ySize) endY = ySize;

        var firstNewIndex = verticesOut.Count;
        BuildMeshTbn(worldTiles, tileHeights, verticesOut, startX, startY, endX, endY);

        var verts = CollectionsMarshal.AsSpan(verticesOut);
        for (var index = firstNewIndex; index < verts.Length; index++)
        {
            ref var v = ref verts[index];
            
            v.Position.X *= SharedGlobals.TileSize;
            v.Position.Z *= SharedGlobals.TileSize;
        }
        
        BuildCliffRuleMeshes(ruleSet, verticesOut, worldTiles, startX, startY, endX, endY, xSize, ySize);
    }

    /// <summary>
    /// Creates the chunk's zone list only when none exists yet. It then adds zones for open water,
    /// sewage and lava pools, matched by structure type, followed by one zone for lava-flow ground,
    /// in that order.
    /// </summary>
    private static void SetupWater(WorldChunk chunk, WorldTile[,] worldTiles, int xStart, int yStart, int xEnd, int yEnd)
    {
        if (chunk.WaterZones != null) return;
        
        chunk.WaterZones = new List<WaterZone>();
        MeshStructureZone(chunk, worldTiles, xStart, yStart, xEnd, yEnd, WorldTile.StructureType.OpenWater, new Vector4(0.1f, 0.4f, 0.8f, 0.3f), WaterZone.WaterZoneType.Swimmable, -3);
        MeshStructureZone(chunk, worldTiles, xStart, yStart, xEnd, yEnd, WorldTile.StructureType.Sewage, new Vector4(0, 0.3f, 0.3f, 0.3f), WaterZone.WaterZoneType.Swimmable, -3);

        MeshStructureZone(chunk, worldTiles, xStart, yStart, xEnd, yEnd, WorldTile.StructureType.LavaPools, new Vector4(1f, 0.75f, 0.1f, 0), WaterZone.WaterZoneType.Lava, -32);

        MeshGroundZone(chunk, worldTiles, xStart, yStart, xEnd, yEnd, WorldTile.GroundType.LavaFlow, new Vector4(1f, 0.75f, 0.1f, 0), WaterZone.WaterZoneType.LavaFlow, 0);
    }

    /// <summary>
    /// Turns a set of tile points into one flat zone mesh at Y = 0, passing the zone's height on as
    /// a property. It scans the points' bounding box row by row and merges up to four consecutive
    /// found tiles into one quad. Example: found tiles at x 0 to 4 in one row give a quad from 0 to
    /// 4 and a second from 4 to 5.
    /// </summary>
    private static void CreateZoneMesh(WorldChunk chunk, Vector4 color, WaterZone.WaterZoneType zoneType, float height,
        HashSet<Point> found, int tileSize)
    {
        var minX = int.MaxValue;
        var minY = int.MaxValue;
        var maxX = int.MinValue;
        var maxY = int.MinValue;

        foreach (var point in found)
        {
            if (point.X < minX) minX = point.X;
            if (point.Y < minY) minY = point.Y;
            if (point.X > maxX) maxX = point.X;
            if (point.Y > maxY) maxY = point.Y;
        }

        // Max bounds become exclusive. An empty set leaves minX at int.MaxValue, so the loops do
        // not run and no zone is added.
        maxX++;
        maxY++;

        // Both reuse lists are cleared here, so their contents belong to this call only.
        VectorReuseList.Clear();
        var vertices = VectorReuseList;
        
        IntReuseList.Clear();
        var indices = IntReuseList;

        for (var yy = minY; yy < maxY; yy++)
        {
            for (var xx = minX; xx < maxX; xx++)
            {
                if (!found.Contains(new Point(xx, yy)))
                {
                    continue;
                }

                var xxx = xx + 1;
                // xxx stops at the first missing tile, at the bounding box edge, or four tiles
                // past xx. It marks the quad's exclusive right edge.
                for (; xxx < maxX; xxx++)
                {
                    if (xxx - xx < 4 && found.Contains(new Point(xxx, yy)))
                    {
                        continue;
                    }
                        
                    break;
                }
                    
                var vertexCount = vertices.Count;
                vertices.Add(new Vector3(xx * tileSize, 0, yy * tileSize));
                vertices.Add(new Vector3(xxx * tileSize, 0, yy * tileSize));
                vertices.Add(new Vector3(xxx * tileSize, 0, (yy + 1) * tileSize));
                vertices.Add(new Vector3(xx * tileSize, 0, (yy + 1) * tileSize));
                   
                // Two triangles, 0,1,2 and 0,2,3, cover the four corners added just above.
                indices.Add(vertexCount);
                indices.Add(vertexCount + 1);
                indices.Add(vertexCount + 2);
                indices.Add(vertexCount);
                indices.Add(vertexCount + 2);
                indices.Add(vertexCount + 3);
                    
                // Skips the tiles this quad covered; the loop increment then moves xx to xxx.
                xx = xxx - 1;
            }
        }

        if (vertices.Count == 0)
        {
            return;
        }

        var waterZone = new WaterZone(IndexedMesh.CreateFromLists(Globals.GraphicsDevice, vertices, indices))
        {
            Caustics = false,
            Height = height,
            SpecularIntensity = 50000,
            Color = color,
            ZoneType = zoneType
        };
        
        chunk.WaterZones.Add(waterZone);
    }

    /// <summary>
    /// Handles water tiles with negative height. For each, it picks a precomputed water surface
    /// mesh by a 4-bit mask (0 to 15) of which sides have a neighbour at the same height, then adds
    /// corner pieces. Bits: 1 = +x, 2 = +y, 4 = -x, 8 = -y, and a side on the grid edge counts as
    /// matching. Example: a tile matched only on +x and -y gets mask 0b1001 = 9.
    /// </summary>
    private static void BuildSmoothWaterMeshes(List<VertexTbn> vertices, WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize)
    {
        for (var y = startY; y < endY; y++)
        {
            for (var x = startX; x < endX; x++)
            {
                var tile = worldTiles[x, y];
                var flags = TileDataBase.Structures[(int)tile.Structure].Flags;
                
                if (!flags.HasAnyFlags(StructureTileFlags.Water)) continue;
                
                var tileHeight = tileHeights[x, y];
                if (tileHeight >= 0) continue;
                
                var mask = 0;
                // The edge test runs first, so the neighbour index never leaves the array.
                if (x == (xSize - 1) || tileHeights[x + 1, y] == tileHeight)
                {
                    mask |= 0b0001;
                }
                
                if (y == (ySize - 1) || tileHeights[x, y + 1] == tileHeight)
                {
                    mask |= 0b0010;
                }
            
                if (x == 0 || tileHeights[x - 1, y] == tileHeight)
                {
                    mask |= 0b0100;
                }
            
                if (y == 0 || tileHeights[x, y - 1] == tileHeight)
                {
                    mask |= 0b1000;
                }

                AddMesh(vertices, WaterUpVertices[mask], new Vector2(x, y), default);
                AddWaterCornerMeshes(vertices, x, y, xSize, ySize, mask, tileHeight, tileHeights);
            }
        }
    }

    /// <summary>
    /// Uses the same mask scheme as the water pass, for tiles with the PlainsEdgeHeight flag and
    /// height above 31. Here neighbours are matched by structure type instead of height, and the
    /// mesh comes from PlainsCliffMeshData.CliffUpVertices.
    /// </summary>
    private static void BuildSmoothPlainsCliffMeshes(List<VertexTbn> vertices, WorldTile[,] worldTiles, sbyte[,] tileHeights, int startX, int startY, int endX, int endY, int xSize, int ySize)
    {
        for (var y = startY; y < endY; y++)
        {
            for (var x = startX; x < endX; x++)
            {
                var tile = worldTiles[x, y];
                var flags = TileDataBase.Structures[(int)tile.Structure].Flags;
                
                if (!flags.HasFlags(StructureTileFlags.PlainsEdgeHeight)) continue;

                var type = tile.Structure;
                var tileHeight = tileHeights[x, y];
                if (tileHeight <= 31f) continue;
                
                var mask = 0;
                if (x == (xSize - 1) || worldTiles[x + 1, y].Structure == type)
                {
                    mask |= 0b0001;
                }
                
                if (y == (ySize - 1) || worldTiles[x, y + 1].Structure == type)
                {
                    mask |= 0b0010;
                }
            
                if (x == 0 || worldTiles[x - 1, y].Structure == type)
                {
                    mask |= 0b0100;
                }
            
                if (y == 0 || worldTiles[x, y - 1].Structure == type)
                {
                    mask |= 0b1000;
                }

                AddMesh(vertices, PlainsCliffMeshData.CliffUpVertices[mask], new Vector2(x, y), Vector3.Zero);
            }
        }
    }

    /// <summary>
    /// For every tile whose rule set has a cliff set with a frame-to-mesh lookup, classifies its
    /// 3x3 neighbourhood into a flag value and appends the matching precomputed cliff mesh at the
    /// tile. It then repeats this with AlsoApplyRule when one is set.
    /// </summary>
    private static void BuildCliffRuleMeshes(AutoTile.AutoTileRuleSet ruleSet, List<VertexTbn> vertices, WorldTile[,] worldTiles, int startX, int startY, int endX, int endY, int xSize, int ySize)
    {
        // A neighbour counts as connected when it shares tileStructure, equals ConnectWith, or
        // appears in ConnectWithExtra. Each unconnected neighbour with a nonzero table weight ORs
        // that weight into surroundingFlags.
        void ApplyCliffRule(WorldTile.StructureType tileStructure, AutoTile.AutoTileCliffSet cliffRule, int x, int y)
        {
            var connectTo = cliffRule.ConnectWith;
            var connectExtra = cliffRule.ConnectWithExtra;
            
            // Offsets -1 to 1 are trimmed at the grid edges so the neighbourhood never reads
            // outside the array; at x = 0 only subX 0 and 1 are visited.
            var cornerXStart = -1;
            if (x == 0)
            {
                cornerXStart = 0;
            }
            
            var cornerXEnd = 2;
            if (x + 1 == xSize)
            {
                cornerXEnd = 1;
            }
            
            var cornerYStart = -1;
            if (y == 0)
            {
                cornerYStart = 0;
            }
            
            var cornerYEnd = 2;
            if (y + 1 == ySize)
            {
                cornerYEnd = 1;
            }

            var surroundingFlags = 0;
            for (var subY = cornerYStart; subY < cornerYEnd; subY++)
            {
                // The names are crossed here: xx is the row and yy the column. worldTiles[yy, xx]
                // is therefore the tile at (x + subX, y + subY), matching the [x, y] indexing used
                // elsewhere.
                var xx = y + subY;
                for (var subX = cornerXStart; subX < cornerXEnd; subX++)
                {
                    var yy = x + subX;
                    
                    // subX + subY * 3 + 4 maps the 3x3 offsets to 0 to 8 with the centre at 4, for
                    // example (-1, -1) to 0 and (1, 1) to 8.
                    var mult = AutoTile.AutoTilerCliffs.MappingRulesDiagonalSurroundingFlags[subX + subY * 3 + 4];
                    if (mult == 0)
                    {
                        continue;
                    }
                    
                    var tile = worldTiles[yy, xx];
                    if (tile.Structure == tileStructure)
                    {
                        continue;
                    }

                    if (tile.Structure == connectTo)
                    {
                        continue;
                    }
                    
                    if (connectExtra != null && connectExtra.Contains(tile.Structure))
                    {
                        continue;
                    }
                    
                    surroundingFlags |= mult;
                }
            }

            // For rules that are not pit-like, the flags are inverted and reduced modulo 16 with
            // MathExtension.Mod. The set bits then mark weights that no unconnected neighbour
            // contributed.
            if (!cliffRule.PitLike)
            {
                surroundingFlags = MathExtension.Mod(~surroundingFlags, 16);
            }

            // A zero value means no cliff piece for this tile.
            if (surroundingFlags == 0)
            {
                return;
            }

            // The flag value selects a rule, the rule picks a tilesheet frame from the tile
            // position, and the frame maps to a precomputed mesh. An empty mesh adds nothing.
            var rule = cliffRule.DiagonalRuleLookup[surroundingFlags];
            var frame = rule.GetFrame(x, y);
            var meshIndex = cliffRule.TilesheetFrameToMeshLookup[frame];
            var precomputedMesh = cliffRule.Vertices[meshIndex];
            if (precomputedMesh.Length == 0)
            {
                return;
            }
            
            // AddMesh gets the tile coordinates and the rule's MeshOffset for placement.
            AddMesh(vertices, precomputedMesh, new Vector2(x, y), cliffRule.MeshOffset);
        }
        

        for (var y = startY; y < endY; y++)
        {
            for (var x = startX; x < endX; x++)
            {
                var tile = worldTiles[x, y];
                
                // Rules are looked up per tile with a second argument of 0. Tiles without a rule,
                // cliff set or frame lookup are skipped.
                var ruleData = ruleSet.GetStructureRuleFor(tile, 0);
                if (ruleData == null) continue;
                var cliffRule = ruleData.CliffSet;
                if (cliffRule == null)
                {
                    continue;
                }
                
                if (cliffRule.TilesheetFrameToMeshLookup == null)
                {
                    continue;
                }
                
                ApplyCliffRule(tile.Structure, cliffRule, x, y);

                var applyCliffRule = cliffRule.AlsoApplyRule;
                if (applyCliffRule != null)
                {
                    // The secondary rule runs on the same tile but compares neighbours against
                    // AlsoApplyRuleStructureType, so one tile can receive two cliff pieces.
                    ApplyCliffRule(cliffRule.AlsoApplyRuleStructureType, applyCliffRule, x, y);
                }
            }
        }
    }
}
