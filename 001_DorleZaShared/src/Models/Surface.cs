/*
 * Represents one flat polygon of a mesh: it builds a tangent frame from the first face, projects
 * the closed outline into that 2D plane, and tests 2D points against it. Model-space frame vectors
 * are set once in the constructor. CalculateWorldSpace must be called with the model's matrix
 * before the world-space conversions give meaningful results, since those fields start as zero.
 * CreateHullBuffer must run before DrawHull, which draws the outline as a line strip.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorleZa.Shared.Models
{
    public sealed class Surface
    {
        /// <summary>
        /// Closed outline: the last entry repeats the first, so a polygon with n corners has n + 1
        /// entries.
        /// </summary>
        public readonly Vector3[] Hull;
        public List<Face> Faces;
        public readonly Vector2[]   TangentSpaceHull;

        //In Model Space
        public Vector3 Tangent, Bitangent, Normal, Point;
        //In World Space
        public Vector3 WsTangentNormalized, WsBitangentNormalized, WsNormalNormalized;
        public Vector3 WorldSpaceTangent, WorldSpaceBitangent, WorldSpaceNormal;
        public Vector3 Center;
        public VertexBuffer? HullBuffer = null;

        /// <summary>
        /// Needs at least one face and one hull point; it appends hull[0] to the caller's list, so
        /// that list is changed too.
        /// </summary>
        public Surface(List<Face> faces, List<Vector3> hull)
        {
            Faces = faces;
            hull.Add(hull[0]);
            Hull = hull.ToArray();
            var v0 = faces[0].V1;
            var v1 = faces[0].V2;
            var dir = v1 - v0;
            Normal = faces[0].Normal;

            Point = v0;
            // The tangent follows the first edge of the first face and the bitangent is
            // perpendicular to it and the face normal, giving the in-plane axes used for 2D
            // projection.
            Tangent = Vector3.Normalize(dir);
            Bitangent = Vector3.Normalize(Vector3.Cross(Tangent, Normal));

            TangentSpaceHull = new Vector2[Hull.Length];

            UpdateVertices();

            // Averages the corners, skipping index 0 because it repeats the last entry: four
            // corners give five entries, indices 1 to 4 are summed, then divided by 4.
            Center = Vector3.Zero;
            for (int i = 1; i < Hull.Length; i++)
            {
                Center += Hull[i];
            }
            Center /= Hull.Length - 1;
        }

        public void UpdateVertices()
        {
            for (int i = 0; i < TangentSpaceHull.Length; i++)
            {
                TangentSpaceHull[i] = ModelToTangentSpace(Hull[i]);
            }
        }

        public List<Vector3> GetHull()
        {
            return Hull.ToList();
        }

        public void CreateHullBuffer(GraphicsDevice graphics)
        {
            HullBuffer?.Dispose();
            VertexPositionColor[] c = new VertexPositionColor[Hull.Length];

            for (int i = 0; i < c.Length; i++)
            {
                c[i] = new VertexPositionColor(Hull[i], Color.Black);
            }

            HullBuffer = new VertexBuffer(graphics, VertexPositionColor.VertexDeclaration, c.Length, BufferUsage.WriteOnly);
            HullBuffer.SetData(c);
        }

        public void DrawHull(GraphicsDevice graphics, Effect effect)
        {
            graphics.SetVertexBuffer(HullBuffer);
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Hull.Length - 1 segments run through the repeated closing point, so the outline
                // is drawn closed.
                graphics.DrawPrimitives(PrimitiveType.LineStrip, 0, Hull.Length - 1);
            }
        }

        /// <summary>
        /// The first component is the tangent coordinate and the second the bitangent coordinate,
        /// whatever the local names say.
        /// </summary>
        public Vector2 ModelToTangentSpace(Vector3 v)
        {
            var y = Vector3.Dot(Tangent, v);
            var x = Vector3.Dot(Bitangent, v);
            return new Vector2(y, x);
        }

        public Vector2 WorldToTangentSpace(Vector3 v)
        {
            var y = Vector3.Dot(WorldSpaceTangent, v);
            var x = Vector3.Dot(WorldSpaceBitangent, v);
            return new Vector2(y, x);
        }
        public float WorldToTangentSpaceNormalCompontent(Vector3 v)
        {
            return Vector3.Dot(WsNormalNormalized, v);
        }
        /// <summary>
        /// Ray-crossing test: counts hull edges crossed by the segment from the far point (-100000,
        /// -100000) to v; an odd count means v is inside.
        /// </summary>
        public bool Contains(Vector2 v)
        {
            int collisions = 0;
            for (int i = 1; i < TangentSpaceHull.Length; i++)
            {
                if (LinearAlgebra.LineSegmentIntersectionDouble(
                    TangentSpaceHull[i - 1].X, TangentSpaceHull[i - 1].Y, TangentSpaceHull[i].X, TangentSpaceHull[i].Y,
                    -100000, -100000, v.X, v.Y))
                {
                    collisions++;
                }
            }
            return collisions % 2 == 1;
        }

        public Vector3 TangentToWorldSpace(Vector2 v, float wsNormalComponent)
        {
            return v.X * WorldSpaceTangent + v.Y * WorldSpaceBitangent + wsNormalComponent * WorldSpaceNormal;
        }

        public Vector3 TangentToWorldSpace(Vector2 v)
        {
            return v.X * WorldSpaceTangent + v.Y * WorldSpaceBitangent;
        }

        public void CalculateWorldSpace(ref Matrix modelToWorld)
        {
            var m = modelToWorld;
            // Translation is zeroed so the direction vectors are only rotated and scaled, not
            // moved; the unnormalized results keep the model scale, while the Ws...Normalized
            // copies are made unit length.
            m.Translation = Vector3.Zero;
            Vector3.Transform(ref Tangent, ref m, out WsTangentNormalized);
            WorldSpaceTangent = WsTangentNormalized;
            WsTangentNormalized.Normalize();
            Vector3.Transform(ref Bitangent, ref m, out WsBitangentNormalized);
            WorldSpaceBitangent = WsBitangentNormalized;
            WsBitangentNormalized.Normalize();
            Vector3.TransformNormal(ref Normal, ref modelToWorld, out WsNormalNormalized);
            WorldSpaceNormal = WsNormalNormalized;
            WsNormalNormalized.Normalize();
        }

        public float ModelToTangentSpaceNormalCompontent(Vector3 v)
        {
            return Vector3.Dot(Normal, v);
        }

        public Vector3 TangentToModelSpace(Vector2 v, float normalComponent)
        {
            return v.X * Tangent + v.Y * Bitangent + normalComponent * Normal;
        }

        /// <summary>
        /// Signed offset of point from the surface plane along Normal, positive on the side Normal
        /// points to and scaled by Normal's length.
        /// </summary>
        public float Distance(Vector3 point)
        {
            return Vector3.Dot(point - Point, Normal);
        }

        private bool _disposedValue;
        public void Dispose()
        {
            if (!_disposedValue)
            {

                _disposedValue = true;
                HullBuffer!.Dispose();

            }
        }
    }
}
