/*
 * Picks one sprite sheet frame as a background, with pixel offsets for its top-left and
 * bottom-right corners.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Windows;

public struct CustomBackgroundArgs
{
    public SpriteSheet SpriteSheet;
    public int Frame;
    public Point TopLeftPixelOffset;
    public Point BottomRightPixelOffset;
}
