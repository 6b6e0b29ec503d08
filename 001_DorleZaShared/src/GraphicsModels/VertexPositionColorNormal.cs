/*
 * Vertex layout with a position, a packed color and a normal, for GPU vertex buffers.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.GraphicsModels;

/// <summary>
/// Pack = 1 keeps the fields back to back so the byte offsets in VertexDeclaration match the
/// struct: 12 bytes of position, 4 bytes of color, 12 bytes of normal, 28 bytes per vertex.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct VertexPositionColorNormal : IVertexType
{
    public Vector3 Position;
    public Color Color;
    public Vector3 Normal;

    public VertexPositionColorNormal(Vector3 position, Color color, Vector3 normal)
    {
        Position = position;
        Color = color;
        Normal = normal;
    }

    /// <summary>
    /// Converts a Vector4 color with components from 0 to 1 into the packed Color.
    /// </summary>
    public VertexPositionColorNormal(Vector3 position, Vector4 color, Vector3 normal) : this(position, new Color(color), normal)
    {
    }

    VertexDeclaration IVertexType.VertexDeclaration => VertexDeclaration;

    public static readonly VertexDeclaration VertexDeclaration = new(new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
        new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
        new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0));
}
