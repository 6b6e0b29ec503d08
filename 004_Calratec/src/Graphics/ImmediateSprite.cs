using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared.Models;

namespace Calratec.Graphics;

public struct ImmediateSprite
{
    public Vector3 Position;
    public Texture2D Texture;
    public Texture2D NormalMap;
    public Texture2D MetalMap;
    public Vector2 SpriteSheetOffset;
    public Rectangle Frame;
    public float Depth;
    public EntityMesh? Mesh; // If mesh is not null, kind of dirty code. But it works for now.
    public Vector3 MeshOffset;
    public bool Old;
    public bool Flip;
    public Vector4 Color;
    public Vector4 FlashColor;
    public float Highlight;
    public float Angle;
    public bool HasMatrix;
    public Matrix Matrix;
    
    public bool CalculateNormalMatrix; // If true, use the normal matrix when calculating the normal map, for correct normals.
    public bool UsePositionBasedUv;

    /// <summary>
    /// Skips shadows/occlusion code for this mesh.
    /// </summary>
    public bool NoShadows;
    
    /// <summary>
    /// Draw only the shadow from the mesh.
    /// </summary>
    public bool OnlyShadows;
}
