/*
 * One crop display stage: sprite sheet, frame animation, horizontal flag and 3D offset.
 */
using Microsoft.Xna.Framework;
using DorleZa.Shared.Graphics;

namespace Calratec.Data;

public struct CropDisplayStage
{
    public SpriteSheet Sprite;
    public FrameAnimation Animation;
    public bool Horizontal;
    public Vector3 Offset3D;
}
