/*
 * Turns a terrain mesh into 2D collision shapes in the world XZ plane and adds them to a
 * CollisionTerrainGroup. Every shape spans the terrain's whole world-space height range, from the
 * lowest to the highest vertex Y. Surfaces whose world normal points almost straight up are
 * skipped. Each remaining hull becomes a polyline when it yields two points and a polygon when it
 * yields more.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Collision;

namespace Shared.Helpers;

public static class TerrainToCollisionHelper
{
    /// <summary>
    /// One list serves every surface and every call; it is cleared before each hull, and ToArray
    /// copies it before a shape keeps the points.
    /// </summary>
    private static readonly List<Vector2> ReusePointsList = new List<Vector2>();

    public static void AddCollisionFromTerrain(Terrain terrain, CollisionTerrainGroup group, Vector2 offset)
    {
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        foreach (Vector3 vert in terrain.Mesh.Verts)
        {
            Vector3 wsVert = Vector3.Transform(vert, terrain.ModelToWorld);
            minHeight = Math.Min(minHeight, wsVert.Y);
            maxHeight = Math.Max(maxHeight, wsVert.Y);
        }

        foreach (IndexedSurface surface in terrain.Mesh.Surfaces)
        {
            surface.CalculateWorldSpace(ref terrain.ModelToWorld);
            if (surface.WsNormalNormalized.Y >= 0.99f)
            {
                continue;
            }

            ReusePointsList.Clear();

            List<Vector2> poolVec2 = ReusePointsList;
            List<Vector3> surfaceHull = surface.GetHull();

            if (surfaceHull.Count == 0)
            {
                continue;
            }

            Vector2 prevVec2Xz = Vector3.Transform(surfaceHull[0], terrain.ModelToWorld).ToVector2Xz();
            // Example: hull A, B, B, C adds A, skips the repeated B, then adds B, leaving [A, B]
            // and so a polyline; consecutive equal points never both enter the list.
            for (var i = 0; i < surfaceHull.Count - 1; i++)
            {
                var curVec2Xz = Vector3.Transform(surfaceHull[i+1], terrain.ModelToWorld).ToVector2Xz();
                if (curVec2Xz == prevVec2Xz)
                {
                    continue; // don't add duplicate
                }

                poolVec2.Add(prevVec2Xz);
                prevVec2Xz = curVec2Xz;
            }

            if (poolVec2.Count > 1)
            {
                float height = maxHeight - minHeight;
                if (poolVec2.Count == 2)
                {
                    var line = new CollisionPolyLine(poolVec2.ToArray())
                    {
                        Height3D = height
                    };
                    group.Add(line, offset, minHeight, terrain.CollisionMasks);
                }
                else
                {
                    var poly = new CollisionPolygon(poolVec2.ToArray())
                    {
                        Height3D = height
                    };
                    group.Add(poly, offset, minHeight, terrain.CollisionMasks);
                }

                ReusePointsList.Clear();

                if (surface.WsNormalNormalized.IsWonky())
                {
                    return;
                }
            }
        }
    }
}
