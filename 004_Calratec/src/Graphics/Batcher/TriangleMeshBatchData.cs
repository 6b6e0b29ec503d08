using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Batcher;

/// <summary>
/// One mesh pushed into an entity batch: the mesh in model space, where it goes (World) and how
/// its normals turn (NormalMatrix), its three maps, and the frame of the albedo map it shows
/// (Transform: offset in X and Y, scale in Z and W; null keeps the mesh's own coordinates).
/// </summary>
public class TriangleMeshBatchData : ITriangleMeshBatchData
{
    public IndexedMesh mesh { get; set; }
    public Matrix World = Matrix.Identity;
    public Matrix NormalMatrix = Matrix.Identity;
    public Texture2D AlbedoTex;
    public Texture2D MetalTex;
    public Texture2D NormalTex;
    public Vector4? Transform;
    public Vector4 TintColor = Vector4.One;
    public float Emissiveness;
    public bool UseNormalMap;
    public float Highlight;
    public Vector4 FlashColor;
}
