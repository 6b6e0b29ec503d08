using Microsoft.Xna.Framework;
using DorleZa.Shared.Graphics;

namespace Shared.Combat.Projectiles;

// Do not set sprite to be a fully transparent white (rgba 1,1,1,0)
public struct Drawable
{
    public SpriteSheet Sprite;
    public int Frame;
    public Vector4 Color;
    public float SortOffset;
    public Vector3 Offset;
    public bool Vertical; //Is the sprite vertical (upright)
    public bool DoNotRotateSprite;
}
