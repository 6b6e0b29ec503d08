/*
 * Vertex layout like VertexTbn with a texture coordinate added after the normal.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.GraphicsModels;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VertexTbnTexture : IVertexType
{
    public Vector3 Position;
    public Vector3 Tangent;
    public Vector3 Binormal;
    public Vector3 Normal;
    public Vector2 Texcoord;

    public VertexTbnTexture(Vector3 position, Vector3 tangent, Vector3 binormal, Vector3 normal, Vector2 texcoord)
    {
        Position = position;
        Tangent = tangent;
        Binormal = binormal;
        Normal = normal;
        Texcoord = texcoord;
    }

    VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;

    /// <summary>
    /// Offsets follow the packed fields: four Vector3 at 0, 12, 24 and 36 and the Vector2 at 48,
    /// for a stride of 56 bytes. Adding or reordering a field means updating these offsets to
    /// match.
    /// </summary>
    public static readonly VertexDeclaration VertexDeclaration = new(new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
        new VertexElement(24, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
        new VertexElement(36, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
        new VertexElement(48, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0));
}
