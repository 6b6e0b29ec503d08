/*
 * Builds a half-edge structure from a triangle index list. Each triangle becomes three consecutive
 * half-edges whose Next and Prev form a cycle, and a lookup keyed by directed vertex pair links
 * each edge to its reverse in a neighbouring face as its twin. Split duplicates both endpoints of
 * one edge and walks the twin links around each endpoint to move edges onto the copies. GetIndices
 * reads the face triples back out. Vertices grows with every Split while Edges keeps its length,
 * so indices from GetIndices can refer to the new copies.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace DorleZa.Shared.Models
{
    public class HalfEdgeMesh
    {
        /// <summary>
        /// Positions; Split appends two per call, so earlier indices stay valid.
        /// </summary>
        public readonly List<Vector2> Vertices;
        /// <summary>
        /// Three half-edges per face, stored in face order; each Vertex is the edge's origin, and
        /// the vertex walks read a Twin of -1 as no neighbour across that edge.
        /// </summary>
        public readonly Models.HalfEdge[] Edges;
        /// <summary>
        /// Maps a directed (origin, destination) vertex pair to its half-edge; a later face with
        /// the same directed pair overwrites the earlier entry.
        /// </summary>
        public readonly Dictionary<(int, int), int> EdgeLookup;

        public HalfEdgeMesh(IReadOnlyList<Vector2> vertices, IReadOnlyList<int> indices)
        {
            Vertices = new List<Vector2>(vertices);
            Edges = new Models.HalfEdge[indices.Count];
            for (int i = 0; i < Edges.Length; i++)
            {
                Edges[i] = new Models.HalfEdge(1);
            }
            EdgeLookup = new Dictionary<(int, int), int>();
            // Starts at -1 so the pre-increment makes ind equal i at each face's first edge, which
            // keeps lookup entries, Next/Prev links and Edges[i] aligned.
            int ind = -1;
            int twin;
            // The index count must be a multiple of three, or indices[i + 2] overruns.
            for (int i = 0; i < indices.Count; i += 3)
            {
                var i1 = indices[i];
                var i2 = indices[i + 1];
                var i3 = indices[i + 2];
                var v1 = vertices[i1];
                var v2 = vertices[i2];
                var v3 = vertices[i3];
                var cross = Vector2.Subtract(v2, v1).Cross(Vector2.Subtract(v3, v1));
                // Normalizes winding: when the Cross helper is positive the last two corners are
                // swapped, so every stored face has a non-positive cross; for example, input
                // (0,1,2) with a positive cross is stored as (0,2,1).
                if (cross > 0)
                {
                    var temp = i3;
                    i3 = i2;
                    i2 = temp;
                }
                Edges[i].Vertex = i1;
                Edges[i + 1].Vertex = i2;
                Edges[i + 2].Vertex = i3;
                EdgeLookup[(i1, i2)] = ++ind;
                Edges[ind].Next = ind + 1;
                // If the reverse pair is found, the neighbour face was added earlier, so both
                // sides are linked here; that earlier face had no way to see this one.
                if (EdgeLookup.TryGetValue((i2, i1), out twin))
                {
                    Edges[ind].Twin = twin;
                    Edges[twin].Twin = ind;
                }
                EdgeLookup[(i2, i3)] = ++ind;
                Edges[ind].Next = ind + 1;
                if (EdgeLookup.TryGetValue((i3, i2), out twin))
                {
                    Edges[ind].Twin = twin;
                    Edges[twin].Twin = ind;
                }
                EdgeLookup[(i3, i1)] = ++ind;
                // Closes the cycle back to the face's first edge.
                Edges[ind].Next = ind - 2;
                if (EdgeLookup.TryGetValue((i1, i3), out twin))
                {
                    Edges[ind].Twin = twin;
                    Edges[twin].Twin = ind;
                }
                Edges[ind].Prev = ind - 1;
                Edges[ind - 1].Prev = ind - 2;
                Edges[ind - 2].Prev = ind;
            }
        }

        /// <summary>
        /// Needs an existing directed edge i1→i2, or the dictionary lookup throws.
        /// </summary>
        public void Split(int i1, int i2)
        {
            int ind = EdgeLookup[(i1, i2)];
            int ind2 = Edges[ind].Next;

            Vector2 v1 = Vertices[Edges[ind].Vertex];
            Vector2 v2 = Vertices[Edges[ind2].Vertex];

            // The copies keep the same positions, so the geometry is unchanged while the
            // connectivity separates.
            int newInd1 = Vertices.Count;
            Vertices.Add(v1);

            int newInd2 = Vertices.Count;
            Vertices.Add(v2);

            UpdateVertexClockwise(ind, newInd1);
            UpdateVertexCounterClockwise(ind2, newInd2);
        }

        /// <summary>
        /// Reassigns the origin of edges around the start edge's origin vertex by stepping to the
        /// twin of each edge's Prev, which also starts at that vertex; stops at a boundary (twin
        /// -1) or after a full loop.
        /// </summary>
        public void UpdateVertexClockwise(int startEdgeIndex, int newVertexIndex)
        {
            int editEdgeIndex = startEdgeIndex;
            while (editEdgeIndex != -1)
            {
                Edges[editEdgeIndex].Vertex = newVertexIndex;
                editEdgeIndex = Edges[Edges[editEdgeIndex].Prev].Twin;
                if (editEdgeIndex == startEdgeIndex)
                {
                    WarningHelper.Warning("Half edge mesh updated vertex in a full circle");
                    return;
                }
            }
        }

        /// <summary>
        /// Walks the other way around the vertex through the twin's Next; returns when an edge has
        /// no twin, so on a boundary edge only the start edge changes.
        /// </summary>
        public void UpdateVertexCounterClockwise(int startEdgeIndex, int newVertexIndex)
        {
            int editEdgeIndex = startEdgeIndex;
            while (true)
            {
                Edges[editEdgeIndex].Vertex = newVertexIndex;
                if (Edges[editEdgeIndex].Twin == -1)
                    return;
                editEdgeIndex = Edges[Edges[editEdgeIndex].Twin].Next;
                if (editEdgeIndex == startEdgeIndex)
                {
                    WarningHelper.Warning("Half edge mesh updated vertex in a full circle");
                    return;
                }
            }
        }

        public int[] GetIndices(bool clockwise = true)
        {
            var ans = new int[Edges.Length];
            if (clockwise)
            {
                for (int i = 0; i < Edges.Length; i++)
                {
                    ans[i] = Edges[i].Vertex;
                }
            }
            else
            {
                // Swaps each face's second and third index, which reverses winding; for example,
                // stored (0,2,1) becomes (0,1,2).
                for (int i = 0; i < Edges.Length; i += 3)
                {
                    ans[i] = Edges[i].Vertex;
                    ans[i + 1] = Edges[i + 2].Vertex;
                    ans[i + 2] = Edges[i + 1].Vertex;
                }
            }
            return ans;
        }
    }
}
