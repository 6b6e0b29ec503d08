using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

/// <summary>
/// Plain data for drawing one frame of a sprite sheet: colour, sort and position offsets,
/// orientation, mirroring and emissiveness.
/// </summary>
public struct Drawable
{
    public SpriteSheet Sprite;
    public int Frame;
    public Vector4 Color;
    public float SortOffset;
    public Vector3 Offset;
    public bool Vertical;
    public bool FlipAlongX;
    public float Emissiveness;
}
