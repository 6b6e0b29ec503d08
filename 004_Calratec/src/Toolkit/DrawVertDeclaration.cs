using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Toolkit;

public static class DrawVertDeclaration
{
    public static readonly VertexDeclaration Declaration;
    public static readonly int Size;
}
