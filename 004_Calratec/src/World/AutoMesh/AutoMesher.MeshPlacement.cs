/*
 * Builds flat-shaded triangle vertex lists for tile-based terrain pieces: inner water corners and
 * plains cliff corners. The corner methods choose a preset mesh from the tile's neighbour mask
 * and, for water, a diagonal height check, then hand it to AddMesh. AddMesh moves the preset
 * triangles to the tile's position and computes one tangent frame per triangle with CalculateTbn.
 */
using DorleZa.Shared;
using DorleZa.Shared.GraphicsModels;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using System;
using System.Collections.Generic;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Calratec.World.AutoMesh
{
    public partial class AutoMesher
    {
        // Add corner meshes
        private static void AddWaterCornerMeshes(List<VertexTbn> vertices, int x, int y, int xSize, int ySize, int mask, int height, sbyte[,] tileHeights)
        {
            //inner corner mask is 12
            if (((mask & 12) == 12) && (x != 0 && y != 0) && tileHeights[x - 1, y - 1] != height)
            {
                // Added only when both mask bits are set, the tile is not on the low-x or low-y
                // edge, and the diagonal tile at (x-1, y-1) differs in height; the edge test
                // short-circuits before the array index, so border tiles skip this corner instead
                // of reading out of range.
                AddMesh(vertices, WaterInnerCornerVertices[0], new Vector2(x, y));
            }
            //inner corner mask is 9
            if (((mask & 9) == 9) && ((x != xSize - 1) && (y != 0)) && tileHeights[x + 1, y - 1] != height)
            {
                AddMesh(vertices, WaterInnerCornerVertices[1], new Vector2(x, y));
            }
            //inner corner mask is 6
            if (((mask & 6) == 6) && ((x != 0) && (y != ySize - 1)) && tileHeights[x - 1, y + 1] != height)
            {
                AddMesh(vertices, WaterInnerCornerVertices[2], new Vector2(x, y));
            }
            //inner corner mask is 3
            if (((mask & 3) == 3) && ((x != xSize - 1) && (y != ySize - 1)) && tileHeights[x + 1, y + 1] != height)
            {
                AddMesh(vertices, WaterInnerCornerVertices[3], new Vector2(x, y));
            }
        }

        /// <summary>
        /// meshVertices is read as consecutive triples, each one a triangle. The tangent frame is
        /// computed from the untranslated vertices because translation does not change edge
        /// directions.
        /// </summary>
        private static void AddMesh(List<VertexTbn> vertices, Vector3[] meshVertices, Vector2 position, Vector3 extraOffset = default)
        {
            // The tile offset is the converted position scaled by SharedGlobals.TileSize, plus
            // extraOffset, which is zero by default.
            Vector3 v = position.ToVector3Xz() * SharedGlobals.TileSize + extraOffset;
            for (int i = 0; i < meshVertices.Length; i += 3)
            {
                Vector3 v1 = meshVertices[i];
                Vector3 v2 = meshVertices[i + 1];
                Vector3 v3 = meshVertices[i + 2];
                (Vector3 vTangent, Vector3 vBiTangent, Vector3 vNormal) = CalculateTbn(v1, v2, v3);
                // All three vertices share one frame, so lighting is flat across each triangle and
                // not smoothed between them.
                vertices.Add(new VertexTbn(v1 + v, vTangent, vBiTangent, vNormal));
                vertices.Add(new VertexTbn(v2 + v, vTangent, vBiTangent, vNormal));
                vertices.Add(new VertexTbn(v3 + v, vTangent, vBiTangent, vNormal));
            }
        }

        // Triangle-specific TBN vector calculation
        private static (Vector3 vTangent, Vector3 vBiTangent, Vector3 vNormal) CalculateTbn(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            Vector3 vX, vY;
            // The sign of the normal depends on vertex winding, since the cross product is
            // (v3-v1)×(v2-v1).
            Vector3 vZ = Vector3.Cross(v3 - v1, v2 - v1);
            vZ.Normalize();

            // When the normal is nearly parallel to world up (|dot| ≥ 0.999), crossing with UnitY
            // would give an almost zero vector, so UnitX is used as the reference instead.
            if(Math.Abs(Vector3.Dot(vZ, Vector3.UnitY)) >= 0.999)
            {
                vY = Vector3.Cross(vZ, Vector3.UnitX);
                vX = Vector3.Cross(vZ, vY);
            }
            else
            {
                vX = Vector3.Cross(Vector3.UnitY, vZ);
                vY = Vector3.Cross(vZ, vX);
            }

            vX.Normalize();
            vY.Normalize();

            // Ensure consistent orientation
            if (Vector3.Dot(vX, Vector3.UnitX) < 0) vX *= -1;
            // The tangent and bitangent are flipped to face world +X and +Y, while the normal
            // keeps its winding-derived sign.
            if (Vector3.Dot(vY, Vector3.UnitY) < 0) vY *= -1;

            return (vX, vY, vZ);
        }




        private static void AddPlainsCliffCornerMeshes(List<VertexTbn> vertices, int x, int y, int xSize, int ySize, int mask, int height, sbyte[,] tileHeights)
        {
            // Each test uses exact equality, unlike the bit tests in the water method, so a mask
            // such as 0b111 adds no cliff corner here.
            if(mask == 0b11)
            {
                AddMesh(vertices, PlainsCliffMeshData.CliffUpVertices[2], new Vector2(x, y));
            }
            if(mask == 0b110)
            {
                AddMesh(vertices, PlainsCliffMeshData.CliffUpVertices[5], new Vector2(x, y));
            }
            if(mask == 0b1001)
            {
                AddMesh(vertices, PlainsCliffMeshData.CliffUpVertices[8], new Vector2(x, y));
            }
            if(mask == 0b1100)
            {
                AddMesh(vertices, PlainsCliffMeshData.CliffUpVertices[11], new Vector2(x, y));
            }
        }
    }
}
