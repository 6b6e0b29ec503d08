using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

/// <summary>
/// A frame of a sprite sheet to draw this frame: either at Position (the foot of the sprite, game
/// space) moved by MeshOffset, or placed by Matrix (render space, the entity plane) when one is
/// given. A zero Color leaves the texture untinted; no FlashColor adds nothing.
/// </summary>
public struct ImmediateSpriteArgs(SpriteSheet spriteSheet)
{
    public SpriteSheet SpriteSheet = spriteSheet;
    public int Frame;
    public Vector3 Position;
    public Vector3 MeshOffset;
    public Matrix? Matrix;
    public Vector4 Color;
    public Vector4? FlashColor;
    public bool Flip;
    public bool NoShadow;
}
