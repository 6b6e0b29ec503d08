/*
 * Holds a triangle mesh as a vertex list (Verts, with Uvs parallel to it), a flat Faces list and
 * Surfaces that group faces with an outline hull, and keeps GPU vertex and index buffers plus CPU
 * copies of their data in step with those lists. Factory methods build a mesh from a framework
 * Model, from plain lists or from a fixed icosahedron table; CreateFromModel ends by generating
 * simple buffers and then converting to per-surface tangent-frame vertices. Editing methods
 * (AddFace, RemoveFace, RemoveVertex, MergeVertices, UpdateSurface) change the index lists first
 * and then rebuild buffers through UpdateIndexBuffer, UpdateVertexBuffer or GenerateBuffers.
 * UpdateVertexBuffer and UpdateIndexBuffer discard the cached batchable vertices, and the index
 * rebuild also discards the hull line buffer, which DrawHulls recreates on demand. The declaration
 * of VertexBuffer decides which CPU array is kept current, which rebuild branch runs and what
 * GetBatchableVertices reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DorleZa.Shared.GraphicsModels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VertexPositionColorNormal = DorleZa.Shared.GraphicsModels.VertexPositionColorNormal;

namespace DorleZa.Shared.Models;

public class IndexedMesh {
    /// <summary>
    /// Set to true by UpdateVertexBuffer, UpdateIndexBuffer and Clone; nothing in this class sets
    /// it back to false.
    /// </summary>
    public bool Dirty;

    public VertexBuffer VertexBuffer = null;
    public IndexBuffer IndexBuffer = null;
    /// <summary>
    /// Line-list indices for surface outlines, built lazily by DrawHulls and disposed and set to
    /// null when face indices or a surface change, so the next hull draw rebuilds it.
    /// </summary>
    public IndexBuffer HullIndexBuffer;

    /// <summary>
    /// Faces, surface hulls and Uvs all index into this list, so removing or merging entries must
    /// renumber all of them together.
    /// </summary>
    public List<Vector3> Verts = null;
    public List<IndexedSurface> Surfaces = null;
    public List<IndexedFace> Faces = null;
    /// <summary>
    /// Parallel to Verts by index; may be null, which makes GenerateBuffers fall back to
    /// position-color vertices and makes ConvertToTbnTexture throw.
    /// </summary>
    public List<Vector2> Uvs;

    //internal buffers for copying
    public VertexPosition[] vertexPosition = null;
    /// <summary>
    /// These arrays mirror the data last written to VertexBuffer; only the one matching the current
    /// declaration is refreshed, and GetBatchableVertices reads vertices from it instead of from
    /// the GPU buffer.
    /// </summary>
    public VertexPositionColor[] vertexPositionColor = null;
    public VertexPositionColorNormal[] vertexPositionColorNormal = null;
    public VertexPositionColorTexture[] vertexPositionColorTexture = null;
    public VertexPositionNormalTexture[] vertexPositionNormalTexture = null;
    public VertexTbnTexture[] vertexTbnTexture = null;

    /// <summary>
    /// 32-bit copies come from every Faces-based index rebuild, 16-bit copies only from
    /// CreateFromLists; GetBatchableVertices picks one by the IndexBuffer element size.
    /// </summary>
    public int[] indexBuffer32 = null;
    public short[] indexBuffer16 = null;

    /// <summary>
    /// Cache for GetBatchableVertices; set back to null by UpdateVertexBuffer, UpdateIndexBuffer
    /// and UpdateSurface.
    /// </summary>
    public VertexPositionNormalTexture[] batchableVertexPositions = null;

    /// <summary>
    /// Lets Dispose return early on a second call instead of disposing the buffers again.
    /// </summary>
    private bool _disposedValue;

    /// <summary>
    /// Draws one triangle per entry in Faces through every pass of the effect's current technique,
    /// so Faces and IndexBuffer must describe the same triangles; the editing methods keep this by
    /// rebuilding the index buffer from Faces.
    /// </summary>
    public void Draw(GraphicsDevice graphics, Effect effect) {
        graphics.SetVertexBuffer(VertexBuffer);
        graphics.Indices = IndexBuffer;

        foreach (var pass in effect.CurrentTechnique.Passes) {
            pass.Apply();
            graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, Faces.Count);
        }
    }

    /// <summary>
    /// Takes the triangle count from the index buffer itself, so 60 indices give 20 triangles
    /// whatever Faces holds.
    /// </summary>
    public void Draw(GraphicsDevice graphics) {
        graphics.SetVertexBuffer(VertexBuffer);
        graphics.Indices = IndexBuffer;
        graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, IndexBuffer.IndexCount / 3);
    }

    /// <summary>
    /// Each pair of neighbouring hull entries becomes one line segment, so a hull [4, 7, 9, 4]
    /// yields the indices 4,7,7,9,9,4 and three lines. The buffer is created on the first call and
    /// reused until UpdateIndexBuffer or UpdateSurface drops it.
    /// </summary>
    public void DrawHulls(GraphicsDevice graphics, Effect effect) {
        if (HullIndexBuffer is null) {
            List<int> edgeList = new List<int>();

            foreach (IndexedSurface surface in Surfaces) {
                for (int i = 0;i < surface.Hull.Length - 1;i++) {
                    edgeList.Add(surface.Hull[i]);
                    edgeList.Add(surface.Hull[i + 1]);
                }
            }
            // Created on the device of VertexBuffer, so the vertex buffer must exist before the
            // first hull draw.
            HullIndexBuffer = new IndexBuffer(VertexBuffer.GraphicsDevice, IndexElementSize.ThirtyTwoBits, edgeList.Count, BufferUsage.WriteOnly);
            HullIndexBuffer.SetData(edgeList.ToArray());
        }

        graphics.SetVertexBuffer(VertexBuffer);
        graphics.Indices = HullIndexBuffer;

        foreach (var pass in effect.CurrentTechnique.Passes) {
            pass.Apply();
            // Two indices per line, so IndexCount / 2 lines.
            graphics.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0, HullIndexBuffer.IndexCount / 2);
        }
    }

    /// <summary>
    /// Rewrites the existing vertex buffer from Verts (and Uvs where the format has texture
    /// coordinates) in the format it already has, keeping the matching CPU array in step; colors
    /// are opaque white. Branches that use Uvs need one entry per vertex. If the declaration
    /// matches no branch, the buffer is left as it is, but surfaces are still updated and the flags
    /// below still reset.
    /// </summary>
    public void UpdateVertexBuffer() {
        if (VertexBuffer.VertexDeclaration == VertexPositionColor.VertexDeclaration) {
            VertexPositionColor[] verts = new VertexPositionColor[Verts.Count];
            for (int i = 0;i < Verts.Count;i++) {
                verts[i] = new VertexPositionColor(Verts[i], new Color(1f,1f,1f,1f));
            }
            VertexBuffer.SetData(verts);
            vertexPositionColor = verts;
        }
        else if (VertexBuffer.VertexDeclaration == VertexPositionColorNormal.VertexDeclaration) {
            VertexPositionColorNormal[] verts = new VertexPositionColorNormal[Verts.Count];
            for (int i = 0;i < Verts.Count;i++) {
                verts[i] = new VertexPositionColorNormal(Verts[i], new Vector4(1f, 1f, 1f, 1f), Vector3.One);
            }
            VertexBuffer.SetData(verts);
            vertexPositionColorNormal = verts;
        }
        else if (VertexBuffer.VertexDeclaration == VertexPositionColorTexture.VertexDeclaration) {
            VertexPositionColorTexture[] verts = new VertexPositionColorTexture[Verts.Count];
            for (int i = 0;i < Verts.Count;i++) {
                verts[i] = new VertexPositionColorTexture(Verts[i], new Color(1f, 1f, 1f, 1f), Uvs[i]);
            }
            VertexBuffer.SetData(verts);
            vertexPositionColorTexture = verts;
        }
        else if (VertexBuffer.VertexDeclaration == VertexPositionNormalTexture.VertexDeclaration) {
            Vector3[] normals = new Vector3[Verts.Count];
            //recalculate normals
            foreach (IndexedFace face in Faces) {
                normals[face.I1] = face.Normal;
                normals[face.I2] = face.Normal;
                normals[face.I3] = face.Normal;
            }
            VertexPositionNormalTexture[] verts = new VertexPositionNormalTexture[Verts.Count];
            for (int i = 0; i < Verts.Count; i++) {
                verts[i] = new VertexPositionNormalTexture(Verts[i], normals[i], Uvs[i]);
            }
            VertexBuffer.SetData(verts);
            vertexPositionNormalTexture = verts;
        }
        else if (VertexBuffer.VertexDeclaration == VertexTbnTexture.VertexDeclaration) {
            Vector3[] bitangents = new Vector3[Verts.Count];
            Vector3[] tangents = new Vector3[Verts.Count];
            Vector3[] normals = new Vector3[Verts.Count];
            //recalculate normals
            foreach (IndexedFace face in Faces) {
                Vector3 normal = face.Normal;
                Vector3 tangent;
                Vector3 bitangent;
                // When |n·Y| is at least 0.999 the normal is nearly vertical and a cross product
                // with Y would be near zero, so X is used instead. For n = (0,1,0): tangent = Y ×
                // X = (0,0,-1), bitangent = n × tangent = (-1,0,0), which the sign check below
                // flips to (1,0,0).
                if (Math.Abs(Vector3.Dot(normal,Vector3.UnitY)) >= 0.999) {
                    tangent = Vector3.Cross(normal, Vector3.UnitX);
                    bitangent = Vector3.Cross(normal, tangent);
                }
                else {
                    // For n = (0,0,1): bitangent = Y × n = (1,0,0) and tangent = n × bitangent =
                    // (0,1,0); both already pass the sign checks.
                    bitangent = Vector3.Cross(Vector3.UnitY, normal);
                    tangent = Vector3.Cross(normal,bitangent);
                }
                bitangent.Normalize();
                tangent.Normalize();

                // Gives the bitangent a non-negative X component and the tangent a non-negative Y
                // component, fixing their sign for a given normal.
                if (Vector3.Dot(bitangent,Vector3.UnitX) < 0) {
                    bitangent *= -1;
                }
                if(Vector3.Dot(tangent,Vector3.UnitY) < 0) {
                    tangent *= -1;
                }

                // As with plain normals, the last face that references a vertex decides its whole
                // frame.
                normals[face.I1] = normal;
                normals[face.I2] = normal;
                normals[face.I3] = normal;
                tangents[face.I1] = tangent;
                tangents[face.I2] = tangent;
                tangents[face.I3] = tangent;
                bitangents[face.I1] = bitangent;
                bitangents[face.I2] = bitangent;
                bitangents[face.I3] = bitangent;
            }
            VertexTbnTexture[] verts = new VertexTbnTexture[Verts.Count];
            for (int i = 0; i < Verts.Count; i++) {
                verts[i] = new VertexTbnTexture(Verts[i], bitangents[i], tangents[i], normals[i], Uvs[i]);
            }
            VertexBuffer.SetData(verts);
            vertexTbnTexture = verts;
        }
        // Each surface is asked to update its vertices after the buffer rewrite.
        foreach (IndexedSurface surface in Surfaces) {
            surface.UpdateVertices();
        }
        // Clearing the cache makes GetBatchableVertices rebuild from the new CPU array.
        Dirty = true;
        batchableVertexPositions = null;
    }

    /// <summary>
    /// Formats that already carry a normal are left alone; anything else is converted to
    /// tangent-frame vertices, which throws when the mesh has no UVs.
    /// </summary>
    public void EnsureHasNormals() {
        var decl = VertexBuffer.VertexDeclaration;
        if (decl != VertexPositionColorNormal.VertexDeclaration &&
            decl != VertexPositionNormalTexture.VertexDeclaration &&
            decl != VertexTbnTexture.VertexDeclaration) {
            ConvertToTbnTexture();
        }
    }

    /// <summary>
    /// Splits vertices per surface: inside one surface each old vertex maps to one new vertex, but
    /// a vertex shared by two surfaces becomes two, each carrying the flat frame of its own
    /// surface's first face. If surfaces A and B share old vertex 5, A might map it to new index 0
    /// and B to a later index such as 7, which gives hard edges between surfaces. Verts, Uvs, face
    /// indices, hulls, both GPU buffers and their CPU copies are replaced.
    /// </summary>
    public void ConvertToTbnTexture() {
        // The UV check comes before the early return, so even a mesh already in this format throws
        // when Uvs is null or empty.
        if (Uvs == null || Uvs.Count == 0) {
            throw new Exception("Needs texture mapping to convert to position normal texture vertices");
        }
        if (VertexBuffer.VertexDeclaration == VertexTbnTexture.VertexDeclaration) { return; }
        var graphicsDevice = VertexBuffer.GraphicsDevice;
        List<Vector3> oldVerts = new List<Vector3>();
        List<Vector2> newUvs = new List<Vector2>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector3> tangents = new List<Vector3>();
        List<Vector3> bitangents = new List<Vector3>();
        int breakPointCount = 0;
        foreach (IndexedSurface surface in Surfaces) {
            // A fresh old-to-new index map per surface is what gives each surface its own vertex
            // copies.
            Dictionary<int, int> dict = new Dictionary<int, int>();
            // The whole surface takes its frame from its first face, so every surface needs at
            // least one face and is treated as flat.
            IndexedFace firstFace = surface.Faces[0];
            Vector3 normal = firstFace.Normal;
            Vector3 tangent;
            Vector3 bitangent;
            if (Math.Abs(Vector3.Dot(normal, Vector3.UnitY)) >= 0.999f) {
                tangent = Vector3.Cross(normal, Vector3.UnitX);
                bitangent = Vector3.Cross(normal, tangent);
            }
            else {
                bitangent = Vector3.Cross(Vector3.UnitY, normal);
                tangent = Vector3.Cross(normal, bitangent);
            }
            bitangent.Normalize();
            tangent.Normalize();

            if (Vector3.Dot(bitangent, Vector3.UnitX) < 0) {
                bitangent *= -1;
            }
            if (Vector3.Dot(tangent, Vector3.UnitY) < 0) {
                tangent *= -1;
            }
            // Hull vertices are numbered first, and the hull array is rewritten in place with the
            // new indices.
            for (int i = 0; i < surface.Hull.Length; i++) {
                int vertId = surface.Hull[i];
                int id;
                if (!dict.TryGetValue(vertId, out id)) {
                    //if does not have a hull yet, isnert into hash table and into new tbn buffer;
                    id = breakPointCount;
                    dict.Add(vertId, breakPointCount);
                    breakPointCount++;
                    normals.Add(normal);
                    bitangents.Add(bitangent);
                    tangents.Add(tangent);
                    newUvs.Add(Uvs[vertId]);
                    oldVerts.Add(Verts[vertId]);
                }
                surface.Hull[i] = id;
            }
            // Any face corner not already on the hull then gets a new vertex, taking its position
            // and UV from the old index.
            foreach (var face in surface.Faces) {
                int vertId = face.I1;
                int id;
                if (!dict.TryGetValue(vertId, out id)) {
                    //if does not have a face yet, isnert into hash table and into new tbn buffer;
                    dict.Add(vertId, breakPointCount);
                    breakPointCount++;
                    normals.Add(normal);
                    tangents.Add(tangent);
                    bitangents.Add(bitangent);
                    newUvs.Add(Uvs[vertId]);
                    oldVerts.Add(Verts[vertId]);
                }
                vertId = face.I2;
                if (!dict.TryGetValue(vertId, out id)) {
                    //if does not have a face yet, isnert into hash table and into new tbn buffer;
                    dict.Add(vertId, breakPointCount);
                    breakPointCount++;
                    normals.Add(normal);
                    tangents.Add(tangent);
                    bitangents.Add(bitangent);
                    newUvs.Add(Uvs[vertId]);
                    oldVerts.Add(Verts[vertId]);
                }

                vertId = face.I3;
                if (!dict.TryGetValue(vertId, out id)) {
                    //if does not have a face yet, isnert into hash table and into new tbn buffer;
                    dict.Add(vertId, breakPointCount);
                    breakPointCount++;
                    normals.Add(normal);
                    tangents.Add(tangent);
                    bitangents.Add(bitangent);
                    newUvs.Add(Uvs[vertId]);
                    oldVerts.Add(Verts[vertId]);
                }
            }

            // Every corner is in the map by now; the index buffer below is built from Faces, so it
            // relies on Faces holding these same face objects.
            foreach (var face in surface.Faces) {
                face.I1 = dict[face.I1];
                face.I2 = dict[face.I2];
                face.I3 = dict[face.I3];
            }
        }
        // Entry i of each parallel list belongs to new vertex i.
        var allVertTbn = new VertexTbnTexture[oldVerts.Count];
        for (int i = 0; i < oldVerts.Count; i++) {
            allVertTbn[i] = new VertexTbnTexture(
                oldVerts[i], 
                bitangents[i], 
                tangents[i], 
                normals[i],
                newUvs[i]
            );
        }

        // The buffer is replaced because both vertex count and format change; the device was read
        // from it beforehand.
        VertexBuffer.Dispose();
        VertexBuffer = new VertexBuffer(graphicsDevice, VertexTbnTexture.VertexDeclaration, oldVerts.Count, BufferUsage.WriteOnly);
        VertexBuffer.SetData(allVertTbn);
        vertexTbnTexture = allVertTbn;
        var indexes = new List<int>();
        foreach (var face in Faces) {
            indexes.Add(face.I1);
            indexes.Add(face.I2);
            indexes.Add(face.I3);
        }

        IndexBuffer.Dispose();
        IndexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.ThirtyTwoBits, indexes.Count, BufferUsage.WriteOnly);
        IndexBuffer.SetData(indexes.ToArray());
        indexBuffer32 = indexes.ToArray();
        
        // Verts and Uvs are swapped last, since every lookup above uses old indices.
        Verts = oldVerts;
        Uvs = newUvs;
        //normals are set by face, so no need so.
    }

    /// <summary>
    /// Drops each face for which HasIndices is true for the three ids, then rebuilds Faces only
    /// from faces still held by surfaces, so a face in Faces but in no surface is dropped too.
    /// Vertices are kept, so only the index buffer is rebuilt.
    /// </summary>
    public void RemoveFace(int id1, int id2, int id3, GraphicsDevice graphics) {
        List<IndexedFace> newFaces = new();
        for(int i = 0;i < Surfaces.Count; i++) {
            var surface = Surfaces[i];
            IndexedFace removedFace = null;
            List<IndexedFace> newSurfaceFaces = new();
            foreach (var face in surface.Faces) {
                if (face.HasIndices(id1, id2, id3)) {
                    removedFace = face;
                    continue;
                }
                newSurfaceFaces.Add(face);
                newFaces.Add(face);
            }
            if (removedFace is not null) {
                // A surface with no faces left is removed, and i is stepped back so the loop
                // visits the surface that moved into slot i.
                if (newSurfaceFaces.Count == 0) {
                    //delete the entire surface
                    Surfaces.RemoveAt(i);
                    i--;
                    surface.Dispose();
                } else {
                    // The copy stops before the last hull entry, so hull [2, 5, 8, 2] with id2 = 5
                    // becomes [2, 8].
                    List<int> newHull = new List<int>();
                    for (int j = 0; j < surface.Hull.Length - 1; j++) {
                        if (surface.Hull[j] == id1 || surface.Hull[j] == id2 || surface.Hull[j] == id3) { continue; }
                        newHull.Add(surface.Hull[j]);
                    }

                    var newSurface = new IndexedSurface(newSurfaceFaces, newHull, this);
                    Surfaces[i] = newSurface;
                    // The replaced surface is disposed after its successor takes the same slot.
                    surface.Dispose();
                }
            }
        }
        Faces = newFaces;
        UpdateIndexBuffer(graphics);
    }

    /// <summary>
    /// Builds three 32-bit indices per face in Faces order and keeps a CPU copy for
    /// GetBatchableVertices. The hull line buffer is dropped since hulls may change along with
    /// faces; DrawHulls rebuilds it when next needed.
    /// </summary>
    public void UpdateIndexBuffer(GraphicsDevice graphics) {
        HullIndexBuffer?.Dispose();
        HullIndexBuffer = null;

        var indexes = new List<int>();
        foreach (var face in Faces) {
            indexes.Add(face.I1);
            indexes.Add(face.I2);
            indexes.Add(face.I3);
        }

        IndexBuffer = new IndexBuffer(graphics, IndexElementSize.ThirtyTwoBits, indexes.Count, BufferUsage.WriteOnly);
        IndexBuffer.SetData(indexes.ToArray());
        indexBuffer32 = indexes.ToArray();
        Dirty = true;
        batchableVertexPositions = null;
    }

    /// <summary>
    /// Disposes the GPU buffers and each surface, then empties and nulls Faces and Surfaces; Verts,
    /// Uvs and the CPU arrays stay in place.
    /// </summary>
    public void Dispose() {
        if (_disposedValue) return;
        _disposedValue = true;
        VertexBuffer.Dispose();
        IndexBuffer.Dispose();
        HullIndexBuffer?.Dispose();

        if (Faces is not null) {
            Faces.Clear();
            Faces = null;
        }
        if (Surfaces is not null) {
            foreach (IndexedSurface surface in Surfaces) {
                surface.Dispose();
            }
            Surfaces.Clear();
            Surfaces = null;
        }
    }

    /// <summary>
    /// Take the buffer data for the buffers and put that in.
    /// Meant for faster converting to points/polygon lists, 
    /// not meant to saved or used in graphical representation.
    /// </summary>
    /// <param name="graphicsDevice"></param>
    public void GenerateBuffers(GraphicsDevice graphicsDevice) {
        // Picks position-color-texture vertices when Uvs exists and position-color otherwise, so
        // any normal or tangent-frame format is replaced; colors are opaque white.
        if (Uvs != null) {
            VertexPositionColorTexture[] verts = new VertexPositionColorTexture[Verts.Count];
            for (int i = 0; i < Verts.Count; i++) {
                verts[i] = new VertexPositionColorTexture(Verts[i], new Color(1f, 1f, 1f, 1f), Uvs[i]);
            }
            VertexBuffer?.Dispose();
            VertexBuffer = new VertexBuffer(graphicsDevice, VertexPositionColorTexture.VertexDeclaration, verts.Length, BufferUsage.WriteOnly);
            VertexBuffer.SetData(verts);
            vertexPositionColorTexture = verts;
        }
        else {
            VertexPositionColor[] verts = new VertexPositionColor[Verts.Count];
            for (int i = 0; i < Verts.Count; i++) {
                verts[i] = new VertexPositionColor(Verts[i], new Color(1f, 1f, 1f, 1f));
            }
            VertexBuffer?.Dispose();
            VertexBuffer = new VertexBuffer(graphicsDevice, VertexPositionColor.VertexDeclaration, verts.Length, BufferUsage.WriteOnly);
            VertexBuffer.SetData(verts);
            vertexPositionColor = verts;
        }

        // Indices are rebuilt from Faces as well, always 32-bit.
        List<int> indexList = new List<int>();
        foreach (IndexedFace face in Faces) {
            indexList.Add(face.I1);
            indexList.Add(face.I2);
            indexList.Add(face.I3);
        }
        IndexBuffer?.Dispose();
        IndexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.ThirtyTwoBits, indexList.Count, BufferUsage.WriteOnly);
        IndexBuffer.SetData(indexList.ToArray());
        indexBuffer32 = indexList.ToArray();
    }

    /// <summary>
    /// Deletes vertex id and every face touching it, then renumbers: surviving face and hull
    /// indices above id drop by one so they still point at the same positions after Verts.RemoveAt
    /// shifts the list. With id = 3, face (2, 4, 5) becomes (2, 3, 4) and face (1, 3, 6) is
    /// removed. Both buffers are rewritten at the end.
    /// </summary>
    public void RemoveVertex(int id, GraphicsDevice graphics) {
        List<IndexedFace> newFaces = new();
        for (int i = 0; i < Surfaces.Count; i++) {
            var surface = Surfaces[i];
            bool removed = false;
            List<IndexedFace> newSurfaceFaces = new();
            foreach (var face in surface.Faces) {
                if (face.I1 == id || face.I2 == id || face.I3 == id) {
                    removed = true;
                    continue;
                }
                newSurfaceFaces.Add(face);
                newFaces.Add(face);
                // Decrements act in place on the kept face objects only; removed faces keep their
                // old indices.
                if (face.I1 > id) {
                    face.I1--;
                }
                if (face.I2 > id) {
                    face.I2--;
                }
                if (face.I3 > id) {
                    face.I3--;
                }
            }
            if (removed) {
                if (newSurfaceFaces.Count == 0) {
                    //delete the entire surface
                    Surfaces.RemoveAt(i);
                    i--;
                    surface.Dispose();
                } else {
                    // This copy also skips the last hull entry and renumbers while copying;
                    // surfaces that lost no face are renumbered in place below over the whole
                    // hull.
                    List<int> newHull = new List<int>();
                    for (int j = 0; j < surface.Hull.Length - 1; j++) {
                        if (surface.Hull[j] == id) { continue; }
                        if (surface.Hull[j] > id) {
                            newHull.Add(surface.Hull[j] - 1);
                        }
                        else {
                            newHull.Add(surface.Hull[j]);
                        }
                    }

                    var newSurface = new IndexedSurface(newSurfaceFaces, newHull, this);
                    Surfaces[i] = newSurface;
                    surface.Dispose();
                }
            }
            else {
                for (int j = 0; j < surface.Hull.Length; j++) {
                    if (surface.Hull[j] > id) {
                        surface.Hull[j]--;
                    }
                }
            }
        }
        Faces = newFaces;
        //offset and remove vertex
        Verts.RemoveAt(id);
        // Copying first leaves any other mesh holding the same list, such as a clone, unchanged; a
        // UV list no longer than id is left as it is.
        if (Uvs is not null && id < Uvs.Count) {
            Uvs = new List<Vector2>(Uvs);
            Uvs.RemoveAt(id);
        }
        // Vertex data is rewritten before indices, both from the updated lists.
        UpdateVertexBuffer();
        UpdateIndexBuffer(graphics);
    }

    /// <summary>
    /// Vertices are not added here, so the three ids must already index Verts. The triangle becomes
    /// its own one-face surface whose hull is its three corners.
    /// </summary>
    public void AddFace(int id1, int id2, int id3, GraphicsDevice graphics) {
        var face = new IndexedFace(id1, id2, id3, this);
        var surface = new IndexedSurface(new List<IndexedFace>() { face }, new List<int>() { id1, id2, id3 }, this);
        Faces.Add(face);
        Surfaces.Add(surface);
        UpdateIndexBuffer(graphics);
    }

    /// <param name="direction">Has nothing to do with vertex normals</param>
    public static IndexedMesh CreateFromModel(GraphicsDevice graphics,Model model, Vector3 scale = default, Vector3 direction = default) {
        // A zero vector counts as not given, so an explicit zero scale or direction is replaced by
        // One or UnitX.
        if (scale == default) {
            scale = Vector3.One;
        }
        if (direction == default) {
            direction = Vector3.UnitX;
        }
        // Every vertex is scaled and then transformed by this matrix, built from direction and Up.
        var lookAt = Helpers.MatrixHelper.CreateLookAt(direction, Vector3.Up);
        var mesh = new IndexedMesh();
        List<Vector3> verts = new();
        List<Vector2> uvs = new();
        mesh.Verts = verts;
        mesh.Uvs = uvs;
        List<IndexedFace> faces = new();
        mesh.Faces = faces;

        foreach (ModelMesh modelMesh in model.Meshes) {
            foreach (ModelMeshPart modelMeshPart in modelMesh.MeshParts) {
                // Part-local indices start at 0, so they are shifted by the vertices already
                // collected; if the first part has 100 vertices, index 0 of the second part
                // becomes 100.
                int offset = verts.Count;
                VertexPositionTexture[] vertexPositions = new VertexPositionTexture[modelMeshPart.VertexBuffer.VertexCount];
                // Parts whose declaration has a normal element are read as position-normal-texture
                // and the normals dropped; others are read straight into position-texture. Only
                // position and UV reach the mesh.
                if (modelMeshPart.VertexBuffer.VertexDeclaration.GetVertexElements().Any(v => v.VertexElementUsage == VertexElementUsage.Normal)) {
                    var vertNormalTexs = new VertexPositionNormalTexture[modelMeshPart.VertexBuffer.VertexCount];
                    modelMeshPart.VertexBuffer.GetData(vertNormalTexs);
                    for (int i = 0; i < vertNormalTexs.Length; i++) {
                        vertexPositions[i] = new VertexPositionTexture() {
                            Position = vertNormalTexs[i].Position,
                            TextureCoordinate = vertNormalTexs[i].TextureCoordinate,
                        };
                    }
                }
                else {
                    modelMeshPart.VertexBuffer.GetData(vertexPositions);
                }
                // Indices are read as 16-bit unsigned values, and every three make one face, so
                // the count must be a multiple of three.
                ushort[] indexBuffer = new ushort[modelMeshPart.IndexBuffer.IndexCount];
                modelMeshPart.IndexBuffer.GetData(indexBuffer);
                    
                foreach (VertexPositionTexture v in vertexPositions) {
                    var vd = v.Position;
                    vd *= scale;
                    vd = Vector3.Transform(vd, lookAt);
                    
                    verts.Add(vd);
                    uvs.Add(v.TextureCoordinate);
                }
                for(int i = 0; i < indexBuffer.Length;i+=3) {
                    var face = new IndexedFace(offset + indexBuffer[i], offset + indexBuffer[i + 1], offset + indexBuffer[i + 2], mesh);
                    faces.Add(face);
                
                }
            }
        }
        // The helper returns grouped face lists and hulls paired by position i.
        var surfaces = Helpers.FacesToSurfacesHelper.FindSurfaces(faces);
        mesh.Surfaces = new List<IndexedSurface>(surfaces.surfaces.Count);
        for (int i = 0; i < surfaces.surfaces.Count;i++) {
            var surface = new IndexedSurface(surfaces.surfaces[i], surfaces.hulls[i], mesh);
            mesh.Surfaces.Add(surface);
        }

        // GenerateBuffers must run first: ConvertToTbnTexture takes the device from VertexBuffer
        // and disposes both buffers GenerateBuffers made.
        mesh.GenerateBuffers(graphics);
        mesh.ConvertToTbnTexture();

        return mesh;
    }

    /// <summary>
    /// Keeps the oldSurface object in Surfaces but gives it newSurface's faces and hulls. Its old
    /// faces leave Faces; the new ones, reparented to this mesh, are appended at the end.
    /// GenerateBuffers then rebuilds both buffers, so the vertex format drops back to
    /// position-color or position-color-texture.
    /// </summary>
    public void UpdateSurface(IndexedSurface oldSurface,IndexedSurface newSurface) {
        Faces.RemoveAll(face=> oldSurface.Faces.Contains(face));
        oldSurface.Faces = newSurface.Faces;
        foreach(var face in oldSurface.Faces) {
            face.Parent = this;
            Faces.Add(face);
        }
        oldSurface.Hull = newSurface.Hull;
        oldSurface.TangentSpaceHull = newSurface.TangentSpaceHull;
               
        // Every surface is updated, not only the changed one.
        foreach (var surface in Surfaces) {
            surface.UpdateVertices();
        }
        HullIndexBuffer?.Dispose();
        HullIndexBuffer = null;
        batchableVertexPositions = null;
        GenerateBuffers(VertexBuffer.GraphicsDevice);
    }

    /// <summary>
    /// Merges vertices with exactly equal positions, keeping the first occurrence and its UV. For
    /// Verts [A, B, A, C], newVerts is [A, B, C] and hash is [0, 1, 0, 2], so face (2, 3, 1)
    /// becomes (0, 2, 1). Faces and hulls are renumbered in place.
    /// </summary>
    public void MergeVertices() {
        Dictionary<Vector3, int> dict = new Dictionary<Vector3,int>();
        int[] hash = new int[Verts.Count];
        List<Vector3> newVerts = new List<Vector3>();
        // A null or empty Uvs is kept as it is, since there is nothing to carry over.
        List<Vector2> newUvs = Uvs is { Count: > 0 } ? new List<Vector2>() : null;
        int id = 0;
        for (int i = 0; i < Verts.Count;i++) {
            var vert = Verts[i];
            int vertId;
            if(!dict.TryGetValue(vert, out vertId)) {
                vertId = id;
                id++;
                dict[vert] = vertId;
                newVerts.Add(vert);
                newUvs?.Add(Uvs[i]);
            }
            hash[i] = vertId;
        }
        foreach(var face in Faces) {
            face.I1 = hash[face.I1];
            face.I2 = hash[face.I2];
            face.I3 = hash[face.I3];
        }
        foreach(var surface in Surfaces) {
            for(int i = 0;i<surface.Hull.Length;i++) {
                surface.Hull[i] = hash[surface.Hull[i]];
            }
        }
        Verts = newVerts;
        Uvs = newUvs ?? Uvs;
        // Indices are rebuilt first; UpdateVertexBuffer then derives per-vertex normals from the
        // already renumbered faces.
        UpdateIndexBuffer(IndexBuffer.GraphicsDevice);
        UpdateVertexBuffer();
    }

    /// <summary>
    /// Copies positions, faces, surfaces and hull arrays into a new mesh but shares the Uvs list.
    /// newTargetSurface is the copy of targetSurface, matched by reference, or null when
    /// targetSurface is null or not in Surfaces. GenerateBuffers gives the clone a position-color
    /// or position-color-texture format whatever the source used.
    /// </summary>
    public IndexedMesh Clone(GraphicsDevice graphics, IndexedSurface targetSurface, [NotNullIfNotNull("targetSurface")] out IndexedSurface newTargetSurface) {
        var cloneMesh = new IndexedMesh() {
            Verts = new List<Vector3>(Verts),
            Uvs = this.Uvs,
            Faces = new List<IndexedFace>(Faces.Count),
            Surfaces = new List<IndexedSurface>(Surfaces.Count),
            Dirty = true,
            batchableVertexPositions = null
        };
        newTargetSurface = null;
        
        foreach (var surface in Surfaces) {
            List<IndexedFace> newFaces = new();
            foreach(var face in surface.Faces) {
                var newFace = new IndexedFace(face.I1, face.I2, face.I3, cloneMesh);
                newFaces.Add(newFace);
                cloneMesh.Faces.Add(newFace);
            }
            var newSurface = new IndexedSurface(newFaces, surface.Hull.ToArray(), cloneMesh);
            cloneMesh.Surfaces.Add(newSurface);
            if(surface == targetSurface) {
                newTargetSurface = newSurface;
            }
        }
        cloneMesh.GenerateBuffers(graphics);
        return cloneMesh;
    }
    public IndexedMesh Clone(GraphicsDevice graphics) {
        // Clones without tracking any surface.
        return Clone(graphics, null, out var _);
    }
    /// <summary>
    /// Fills Verts, the position-color array and Faces from a fixed table of 12 vertices and 20
    /// triangles.
    /// </summary>
    public static IndexedMesh CreateIcosahedron(GraphicsDevice graphics) {
        var mesh = new IndexedMesh();
        var  verts = new VertexPositionColor[]{
               new VertexPositionColor(new Vector3( -0.262865f, 0.000000f, 0.425325f), Color.Red),
               new VertexPositionColor(new Vector3( 0.262865f, 0.000000f, 0.425325f), Color.Orange),
               new VertexPositionColor(new Vector3( -0.262865f, 0.000000f, -0.425325f), Color.Yellow),
               new VertexPositionColor(new Vector3( 0.262865f, 0.000000f, -0.425325f), Color.Green),
               new VertexPositionColor(new Vector3( 0.000000f, 0.425325f, 0.262865f), Color.Blue),
               new VertexPositionColor(new Vector3( 0.000000f, 0.425325f, -0.262865f), Color.Indigo),
               new VertexPositionColor(new Vector3(0.000000f, -0.425325f, 0.262865f), Color.Purple),
               new VertexPositionColor(new Vector3( 0.000000f, -0.425325f, -0.262865f), Color.White),
               new VertexPositionColor(new Vector3( 0.425325f, 0.262865f, 0.000000f), Color.Cyan),
               new VertexPositionColor(new Vector3( -0.425325f, 0.262865f, 0.000000f), Color.Black),
               new VertexPositionColor(new Vector3( 0.425325f, -0.262865f, 0.000000f), Color.DodgerBlue),
               new VertexPositionColor(new Vector3( -0.425325f, -0.262865f, 0.000000f), Color.Crimson),
             };
        mesh.Verts = new(verts.Select(v => v.Position));
        mesh.vertexPositionColor = verts;

        short[] indexes = new short[]{
               0,  6,  1,
               0, 11,  6,
               1,  4,  0,
               1,  8,  4,
               1, 10,  8,
               2,  5,  3,
               2,  9,  5,
               2, 11,  9,
               3,  7,  2,
               3, 10,  7,
               4,  8,  5,
               4,  9,  0,
               5,  8,  3,
               5,  9,  4,
               6, 10,  1,
               6, 11,  7,
               7, 10,  6,
               7, 11,  2,
               8, 10,  3,
               9, 11,  0
        };
        List<IndexedFace> faces = new();
        mesh.Faces = faces;
        for (int i = 0; i < indexes.Length; i+=3) {
            var face = new IndexedFace(indexes[i], indexes[i + 1], indexes[i + 2], mesh);
            faces.Add(face);
        }
        return mesh;
    }
    /// <summary>
    /// Builds position-only vertices and 16-bit indices, keeping CPU copies in vertexPosition and
    /// indexBuffer16 for GetBatchableVertices. The face loop reads indexes[i + 2], so
    /// indexList.Count must be a multiple of three.
    /// </summary>
    public static IndexedMesh CreateFromLists(GraphicsDevice graphics,List<Vector3> verts, List<int> indexList) {
        var mesh = new IndexedMesh();
        var points = new VertexPosition[verts.Count];
        for (int i = 0; i < points.Length;i++) {
            points[i] = new VertexPosition(verts[i]);
        }
        mesh.Verts = verts.ToList();
        mesh.VertexBuffer = new VertexBuffer(graphics, VertexPosition.VertexDeclaration, points.Length, BufferUsage.WriteOnly);
        mesh.VertexBuffer.SetData(points);
        mesh.vertexPosition = points;

        short[] indexes = new short[indexList.Count];
        for(int i = 0;i < indexes.Length;i++) {
            // The cast keeps only 16 bits, so an index above 32767 does not come through
            // unchanged.
            indexes[i] = (short)indexList[i];
        }
        mesh.IndexBuffer = new IndexBuffer(graphics, IndexElementSize.SixteenBits, indexes.Length, BufferUsage.WriteOnly);
        mesh.IndexBuffer.SetData(indexes);
        mesh.indexBuffer16 = indexes;

        List<IndexedFace> faces = new();
        mesh.Faces = faces;
        for (int i = 0; i < indexes.Length; i += 3) {
            var face = new IndexedFace(indexes[i], indexes[i + 1], indexes[i + 2], mesh);
            faces.Add(face);
        }
        return mesh;
    }

    /// <summary>
    /// This code works well for things that can be batched together.
    /// However, things like the tilemap will have too many verts.
    /// TilemapsTileset.png:
    /// 839.9 fps with batchables
    /// 1162.7 fps without batchables
    /// test_texture.png:
    /// 1097.2 fps batchables
    /// 877.3 fps non-batchable
    /// </summary>
    /// <returns></returns>
    public VertexPositionNormalTexture[] GetBatchableVertices() {
        // Expands the indexed mesh into a flat array with one vertex per index, so 20 triangles
        // give 60 vertices. Position, normal and UV come from the CPU array that matches the
        // vertex declaration; fields that format lacks stay zero. The result is cached until the
        // next vertex or index rebuild.
        if (batchableVertexPositions is not null) {
            return batchableVertexPositions;
        }
        var declaration = VertexBuffer.VertexDeclaration;
        // The 16-bit branch reads indexBuffer16 and the other reads indexBuffer32; the per-vertex
        // copying is the same in both.
        if (IndexBuffer.IndexElementSize == IndexElementSize.SixteenBits) {
            var batchableVerts = new VertexPositionNormalTexture[indexBuffer16.Length];
            for (int i = 0; i < indexBuffer16.Length;i++)
            {
                short id = indexBuffer16[i];
                batchableVerts[i].Normal = Vector3.Zero;
                batchableVerts[i].TextureCoordinate = Vector2.Zero;
                if (declaration == VertexPosition.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPosition[id].Position;
                } else if(declaration == VertexPositionColor.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionColor[id].Position;
                }
                else if (declaration == VertexPositionColorNormal.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionColorNormal[id].Position;
                    batchableVerts[i].Normal = vertexPositionColorNormal[id].Normal;
                }
                else if (declaration == VertexPositionColorTexture.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionColorTexture[id].Position;
                    batchableVerts[i].TextureCoordinate = vertexPositionColorTexture[id].TextureCoordinate;
                }
                else if (declaration == VertexPositionNormalTexture.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionNormalTexture[id].Position;
                    batchableVerts[i].Normal = vertexPositionNormalTexture[id].Normal;
                    batchableVerts[i].TextureCoordinate = vertexPositionNormalTexture[id].TextureCoordinate;
                }
                else if (declaration == VertexTbnTexture.VertexDeclaration) {
                    batchableVerts[i].Position = vertexTbnTexture[id].Position;
                    batchableVerts[i].Normal = vertexTbnTexture[id].Normal;
                    batchableVerts[i].TextureCoordinate = vertexTbnTexture[id].Texcoord;
                }
                else {
                    // An unsupported format returns an empty array, which is not cached.
                    return new VertexPositionNormalTexture[] { };
                }
            }
            batchableVertexPositions = batchableVerts;
        }
        else {
            var batchableVerts = new VertexPositionNormalTexture[indexBuffer32.Length];
            for (int i = 0; i < indexBuffer32.Length; i++) {
                int id = indexBuffer32[i];
                batchableVerts[i].Normal = Vector3.Zero;
                batchableVerts[i].TextureCoordinate = Vector2.Zero;
                if (declaration == VertexPosition.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPosition[id].Position;
                } else if(declaration == VertexPositionColor.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionColor[id].Position;
                }
                else if (declaration == VertexPositionColorNormal.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionColorNormal[id].Position;
                    batchableVerts[i].Normal = vertexPositionColorNormal[id].Normal;
                }
                else if (declaration == VertexPositionColorTexture.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionColorTexture[id].Position;
                    batchableVerts[i].TextureCoordinate = vertexPositionColorTexture[id].TextureCoordinate;
                }
                else if (declaration == VertexPositionNormalTexture.VertexDeclaration) {
                    batchableVerts[i].Position = vertexPositionNormalTexture[id].Position;
                    batchableVerts[i].Normal = vertexPositionNormalTexture[id].Normal;
                    batchableVerts[i].TextureCoordinate = vertexPositionNormalTexture[id].TextureCoordinate;
                }
                else if (declaration == VertexTbnTexture.VertexDeclaration) {
                    batchableVerts[i].Position = vertexTbnTexture[id].Position;
                    batchableVerts[i].Normal = vertexTbnTexture[id].Normal;
                    batchableVerts[i].TextureCoordinate = vertexTbnTexture[id].Texcoord;
                }
                else {
                    return new VertexPositionNormalTexture[] { };
                }
            }
            batchableVertexPositions = batchableVerts;
        }
        return batchableVertexPositions;
    }
}
