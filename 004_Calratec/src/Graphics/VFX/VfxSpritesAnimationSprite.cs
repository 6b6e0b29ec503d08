using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.VFX;

/// <summary>
/// One sprite of an effect frame: a frame of one of the animation's sheets, placed at Offset from
/// the animation, turned by Angle degrees.
/// </summary>
public class VfxSpritesAnimationSprite
{
    public int SpriteSheetIndex;
    public int Frame;
    public Vector3 Offset;
    public float Angle;
    public float Scale = 1f;
    public float Opacity = 1f;
    public bool Flip;
    public bool Is3D;
    public bool IsHorizontalPlane;
}
