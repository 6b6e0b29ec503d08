/*
 * Pairs a texture with its active and inactive frame rectangles, plus a flag set when no key
 * binding exists.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Helpers;

public struct InputSpriteDisplayData
{
    public Texture2D Texture;
    public (Rectangle activeFrame, Rectangle inactiveFrame) Frames;
    public bool NoKeybindingSet;
}
