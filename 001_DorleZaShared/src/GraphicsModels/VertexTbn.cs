/*
 * Vertex layout that carries a position plus a full tangent, binormal and normal frame for each
 * vertex.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.GraphicsModels;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VertexTbn : IVertexType
{
    public Vector3 Position;
    public Vector3 Tangent;
    public Vector3 Binormal;
    public Vector3 Normal;

    public VertexTbn(Vector3 position, Vector3 tangent, Vector3 binormal, Vector3 normal)
    {
        Position = position;
        Tangent = tangent;
        Binormal = binormal;
        Normal = normal;
    }

    VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;

    /// <summary>
    /// Four Vector3 elements of 12 bytes each at offsets 0, 12, 24 and 36, 48 bytes per vertex; the
    /// order must follow the fields because of the sequential packed layout.
    /// </summary>
    public static readonly VertexDeclaration VertexDeclaration = new(new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
        new VertexElement(24, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
        new VertexElement(36, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0));
}
