/*
 * Pairs one sprite sheet with an int frame array, storing both references unchecked; neither field
 * can be reassigned afterwards.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.World.AutoTile;

public class AutoTileSingleSplashSet
{
    public readonly SpriteSheet Sprite;
    public readonly int[]       Frames;

    public AutoTileSingleSplashSet( SpriteSheet sprite, int[] frames )
    {
        Sprite  = sprite;
        Frames  = frames;
    }
}
