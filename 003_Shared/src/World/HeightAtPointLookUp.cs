/*
 * Answers how high the terrain surface is under a 2D point. Upward-facing terrain faces are moved
 * to world space, projected onto the XZ plane plus an offset, and stored as triangles that keep
 * each corner's Y as a height. Up to 16 triangles are scanned linearly; larger sets are indexed in
 * an AabbTree. HeightAtPoint tests each candidate triangle exactly and keeps the highest height
 * not above a cap.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Shared.World;

public class HeightAtPointLookUp
{
    public bool Simple = false;
    
    public HeightAtPointTriangle[] SimpleList;
    
    public AabbTree<HeightAtPointTriangle> Tree;

    /// <summary>
    /// Private, so instances come only from the factory methods, which set either SimpleList with
    /// Simple true or Tree with Simple false.
    /// </summary>
    private HeightAtPointLookUp()
    {
        
    }

    /// <summary>
    /// Returns float.MinValue when no triangle covers the point or every covering height is above
    /// max. The simple and tree branches apply the same per-triangle test.
    /// </summary>
    public float HeightAtPoint(Vector2 point, float max = 100000)
    {
        float result = float.MinValue;

        if (Simple)
        {
            if (SimpleList.Length == 0)
            {
                return float.MinValue;
            }

            foreach (HeightAtPointTriangle triangle in SimpleList)
            {
                // A triangle whose highest corner is below the best height so far cannot improve
                // it, so its exact test is skipped.
                if (triangle.MaxHeight < result)
                {
                    continue;
                }

                float height;
                
                if (triangle.Flat)
                {
                    // Flat triangles use three edge tests. Each checks the point's side of one
                    // edge with a perpendicular dot product and accepts zero, so points on an edge
                    // count as inside and only one winding order can match. The height is then
                    // MaxHeight, since all corners lie at nearly the same level.
                    Vector2 p0 = triangle.P0;
                    Vector2 p1 = triangle.P1;
                    Vector2 p2 = triangle.P2;
                    float v0x = p0.X - p1.X;
                    float v0y = p0.Y - p1.Y;
                    if ((point.X - p0.X) * v0y + (point.Y - p0.Y) * -v0x < 0)
                    {
                        continue;
                    }
                    float v1x = p1.X - p2.X;
                    float v1y = p1.Y - p2.Y;
                    if ((point.X - p1.X) * v1y + (point.Y - p1.Y) * -v1x < 0)
                    {
                        continue;
                    }
                    float v2x = p2.X - p0.X;
                    float v2y = p2.Y - p0.Y;
                    if ((point.X - p2.X) * v2y + (point.Y - p2.Y) * -v2x < 0)
                    {
                        continue;
                    }
                    height = triangle.MaxHeight;
                }
                else
                {
                    //This has some floating point problems
                    
                    Vector2 p0 = triangle.P0;
                    Vector2 p1 = triangle.P1;
                    Vector2 p2 = triangle.P2;
                    // Barycentric weights scaled by total, twice the signed area: xN weights P0,
                    // yN weights P1, and total - xN - yN weights P2. For P0=(0,0), P1=(1,0),
                    // P2=(0,1), total is 1 and point (0.25,0.25) gives xN=0.5 and yN=0.25, so
                    // height = 0.5*P0Y + 0.25*P1Y + 0.25*P2Y.
                    float x = point.X - p2.X;
                    float y = point.Y - p2.Y;
                    float xA = p2.X - p1.X;
                    float yA = p1.Y - p2.Y;
                    float total = yA * (p0.X - p2.X) + xA * (p0.Y - p2.Y);
                    float xN = yA * x + xA * y;
                    float yN = (p2.Y - p0.Y) * x + (p0.X - p2.X) * y;

                    // The point is outside when any weight is negative. When total is negative
                    // (the other winding order), no point passes.
                    if (xN < 0 || yN < 0 || xN + yN > total)
                    {
                        continue;
                    }

                    height = (triangle.P0Y * xN + triangle.P1Y * yN + triangle.P2Y * (total - xN - yN)) / total;
                }

                // Heights above max are ignored, so a caller can ask for the highest surface at or
                // below a given level.
                if (height <= max && height > result)
                {
                    result = height;
                }
            }

            return result;
        }
        
        // The tree supplies candidate triangles for the point; the same exact tests below decide
        // which ones actually contain it.
        foreach (HeightAtPointTriangle triangle in Tree.QueryFast(point))
        {
            if (triangle.MaxHeight < result)
            {
                continue;
            }

            float height;
            
            if (triangle.Flat)
            {
                Vector2 p0 = triangle.P0;
                Vector2 p1 = triangle.P1;
                Vector2 p2 = triangle.P2;
                float v0x = p0.X - p1.X;
                float v0y = p0.Y - p1.Y;
                if ((point.X - p0.X) * v0y + (point.Y - p0.Y) * -v0x < 0)
                {
                    continue;
                }
                float v1x = p1.X - p2.X;
                float v1y = p1.Y - p2.Y;
                if ((point.X - p1.X) * v1y + (point.Y - p1.Y) * -v1x < 0)
                {
                    continue;
                }
                float v2x = p2.X - p0.X;
                float v2y = p2.Y - p0.Y;
                if ((point.X - p2.X) * v2y + (point.Y - p2.Y) * -v2x < 0)
                {
                    continue;
                }
                height = triangle.MaxHeight;
            }
            else
            {
                Vector2 p0 = triangle.P0;
                Vector2 p1 = triangle.P1;
                Vector2 p2 = triangle.P2;
                float x = point.X - p2.X;
                float y = point.Y - p2.Y;
                float xA = p2.X - p1.X;
                float yA = p1.Y - p2.Y;
                float total = yA * (p0.X - p2.X) + xA * (p0.Y - p2.Y);
                float xN = yA * x + xA * y;
                float yN = (p2.Y - p0.Y) * x + (p0.X - p2.X) * y;

                if (xN < 0 || yN < 0 || xN + yN > total)
                {
                    continue;
                }

                height = (triangle.P0Y * xN + triangle.P1Y * yN + triangle.P2Y * (total - xN - yN)) / total;
            }

            if (height <= max && height > result)
            {
                result = height;
            }
        }
            
        return result;
    }

    /// <summary>
    /// Never keeps the passed list: it is copied by ToArray or added entry by entry to the tree.
    /// The shared reusable list below relies on this.
    /// </summary>
    public static HeightAtPointLookUp CreateHeightAtPointLookUp(List<HeightAtPointTriangle> triangles)
    {
        if (triangles.Count == 0)
        {
            return new HeightAtPointLookUp()
            {
                Simple = true, SimpleList = Array.Empty<HeightAtPointTriangle>()
            };
        }
        
        if (triangles.Count <= 16)
        {
            return new HeightAtPointLookUp()
            {
                Simple = true, SimpleList = triangles.ToArray()
            };
        }
        
        // Each triangle is stored under a RectangleF built from its three corners.
        AabbTree<HeightAtPointTriangle> tree = new AabbTree<HeightAtPointTriangle>(triangles.Count, 0, 0);

        foreach (HeightAtPointTriangle t in triangles)
        {
            RectangleF rect = new RectangleF(t.P0, t.P1, t.P2);
            tree.Add(rect, t);
        }

        return new HeightAtPointLookUp()
        {
            Simple = false, Tree = tree
        };
    }
    
    /// <summary>
    /// Shared scratch list, cleared at the start of each call of the public overload below and then
    /// filled from every terrain.
    /// </summary>
    private static readonly List<HeightAtPointTriangle> ReusableCreateHeightAtPointLookupList = new List<HeightAtPointTriangle>();
    
    public static HeightAtPointLookUp CreateHeightAtPointLookup(IReadOnlyCollection<Terrain> terrains, Vector2 offset)
    {
        ReusableCreateHeightAtPointLookupList.Clear();

        foreach (Terrain t in terrains)
        {
            CreateHeightAtPointLookup(t, offset, ReusableCreateHeightAtPointLookupList);
        }

        return CreateHeightAtPointLookUp(ReusableCreateHeightAtPointLookupList);
    }

    private static void CreateHeightAtPointLookup(Terrain terrain, Vector2 offset, List<HeightAtPointTriangle> outList)
    {
        foreach (IndexedSurface s in terrain.Mesh.Surfaces)
        {
            Matrix mtw = terrain.ModelToWorld;
            // The first face's normal, taken to world space, decides for the whole surface.
            // Surfaces whose normal Y is zero or less (vertical or facing down) are skipped, and
            // faces are marked flat when Y exceeds 0.999.
            Vector3 normal; Vector3.TransformNormal(ref s.Faces[0].Normal, ref mtw, out normal);
            normal.Normalize();
            
            if (normal.Y <= 0)
            {
                continue;
            }
            
            foreach (IndexedFace f in s.Faces)
            {
                // Corners go to world space. X and Z become the 2D point shifted by offset, and Y
                // is kept as the corner's height. MaxHeight serves both the early-out and the flat
                // height.
                Vector3 v1 = Vector3.Transform(f.V1, terrain.ModelToWorld);
                Vector3 v2 = Vector3.Transform(f.V2, terrain.ModelToWorld);
                Vector3 v3 = Vector3.Transform(f.V3, terrain.ModelToWorld);

                outList.Add(new HeightAtPointTriangle()
                {
                    P0 = v1.ToVector2Xz() + offset,
                    P1 = v2.ToVector2Xz() + offset,
                    P2 = v3.ToVector2Xz() + offset,
                    P0Y = v1.Y,
                    P1Y = v2.Y,
                    P2Y = v3.Y,
                    MinHeight = Math.Min(Math.Min(v1.Y, v2.Y), v3.Y),
                    MaxHeight = Math.Max(Math.Max(v1.Y, v2.Y), v3.Y),
                    Flat = normal.Y > 0.999f
                });
            }
        }
    }
}

public class HeightAtPointTriangle
{
    public Vector2 P0;
    public Vector2 P1;
    public Vector2 P2;
                
    public float P0Y;
    public float P1Y;
    public float P2Y;

    public float MaxHeight;
    public float MinHeight;
                
    public bool Flat;
}
