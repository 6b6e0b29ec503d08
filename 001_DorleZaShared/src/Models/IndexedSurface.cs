using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

/// <summary>
/// A flat patch of an IndexedMesh: its faces and the outline of its corners as indices into the
/// mesh's Verts. Like Surface, the outline is closed by repeating its first index, and the frame
/// (tangent, bitangent, normal) comes from the first face.
/// </summary>
public sealed class IndexedSurface
{
    public readonly IndexedMesh Parent;
    public List<IndexedFace> Faces;
    public int[] Hull;
    public Vector2[] TangentSpaceHull;

    // In model space.
    public Vector3 Tangent, Bitangent, Normal;
    // In world space, set by CalculateWorldSpace.
    public Vector3 WsTangentNormalized, WsBitangentNormalized, WsNormalNormalized;

    /// <summary>
    /// A hull that is not closed yet gets its first index repeated at the end; an empty hull stays
    /// empty.
    /// </summary>
    public IndexedSurface(List<IndexedFace> faces, IEnumerable<int> hull, IndexedMesh parent)
    {
        Parent = parent;
        Faces = faces;
        var hullList = hull.ToList();
        if (hullList.Count > 0 && hullList[0] != hullList[^1])
            hullList.Add(hullList[0]);
        Hull = hullList.ToArray();
        TangentSpaceHull = new Vector2[Hull.Length];
        UpdateVertices();
    }

    /// <summary>
    /// Re-reads the mesh vertices: the face normals, the frame and the outline in tangent space.
    /// </summary>
    public void UpdateVertices()
    {
        foreach (var face in Faces)
        {
            face.UpdateVertices();
        }

        if (Faces.Count > 0)
        {
            var first = Faces[0];
            Normal = first.Normal;
            Tangent = Vector3.Normalize(first.V2 - first.V1);
            Bitangent = Vector3.Normalize(Vector3.Cross(Tangent, Normal));
        }

        if (TangentSpaceHull.Length != Hull.Length)
            TangentSpaceHull = new Vector2[Hull.Length];
        for (var i = 0; i < Hull.Length; i++)
        {
            var v = Parent.Verts[Hull[i]];
            TangentSpaceHull[i] = new Vector2(Vector3.Dot(Tangent, v), Vector3.Dot(Bitangent, v));
        }
    }

    /// <summary>
    /// The outline's corner positions in model space, the closing repeat included.
    /// </summary>
    public List<Vector3> GetHull()
    {
        return Hull.Select(i => Parent.Verts[i]).ToList();
    }

    /// <summary>
    /// Same as Surface.CalculateWorldSpace: the frame turned by the model's rotation, unit length.
    /// </summary>
    public void CalculateWorldSpace(ref Matrix modelToWorld)
    {
        var m = modelToWorld;
        m.Translation = Vector3.Zero;
        WsTangentNormalized = Vector3.Normalize(Vector3.Transform(Tangent, m));
        WsBitangentNormalized = Vector3.Normalize(Vector3.Transform(Bitangent, m));
        WsNormalNormalized = Vector3.Normalize(Vector3.TransformNormal(Normal, modelToWorld));
    }

    /// <summary>
    /// Lets go of the faces; the surface holds no device resources.
    /// </summary>
    public void Dispose()
    {
        Faces = new List<IndexedFace>();
    }
}
