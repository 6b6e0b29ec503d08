/*
 * Builds once, in a static constructor, the vertex layout MonoGame needs to draw ImGui vertex
 * buffers, and exposes it together with its byte size.
 */
using ImGuiNET;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Toolkit;

/// <summary>
/// ImGui's vertex (position, texture coordinate, packed colour) as a MonoGame vertex declaration.
/// </summary>
public static class DrawVertDeclaration
{
    public static readonly VertexDeclaration Declaration;
    public static readonly int Size;

    static unsafe DrawVertDeclaration()
    {
        // Taking the size from the native struct keeps the stride equal to ImDrawVert; sizeof on
        // it needs the unsafe context.
        Size = sizeof(ImDrawVert);
        // Offsets follow the struct: two position floats at 0 take 8 bytes, two texture floats at
        // 8 end at 16, and a four-byte colour at 16 makes 20.
        Declaration = new VertexDeclaration(
            Size,
            new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.Position, 0),
            new VertexElement(8, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(16, VertexElementFormat.Color, VertexElementUsage.Color, 0));
    }
}
