/*
 * Vertex layout with a position and a normal only, for GPU vertex buffers.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.GraphicsModels;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VertexPositionNormal : IVertexType
{
    public Vector3 Position;
    public Vector3 Normal;

    public VertexPositionNormal(Vector3 position, Vector3 normal)
    {
        Position = position;
        Normal = normal;
    }

    VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;

    /// <summary>
    /// Two Vector3 elements at offsets 0 and 12, 24 bytes per vertex, matching the packed field
    /// order.
    /// </summary>
    public static readonly VertexDeclaration VertexDeclaration = new(new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0));
}
