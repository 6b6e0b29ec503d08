/*
 * Bundles one sprite sheet, a cliff height and five int frame arrays for a wall's top and side
 * pieces into a single object whose fields are fixed once the constructor has run.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.World.AutoTile;

public class AutoTileSimpleWallSet
{
    public readonly SpriteSheet  Sprite;
    public readonly int          CliffHeight;
    public readonly int[]        TopFrames;
    public readonly int[]        SideLeftFrames;
    public readonly int[]        SideMidFrames;
    public readonly int[]        SideRightFrames;
    public readonly int[]        SidePillarMidFrames;

    /// <summary>
    /// Stores each argument as given, with no null or length checks and no copying; readonly fixes
    /// only the array references, so whoever holds an array can still change its elements.
    /// </summary>
    public AutoTileSimpleWallSet( SpriteSheet sprite, int cliffHeight, int[] topFrames, int[] sideLeftFrames, int[] sideMidFrames, int[] sideRightFrames, int[] sidePillarMidFrames )
    {
        Sprite              = sprite;
        CliffHeight          = cliffHeight;
        TopFrames             = topFrames;
        SideLeftFrames         = sideLeftFrames;
        SideMidFrames           = sideMidFrames;
        SideRightFrames       = sideRightFrames;
        SidePillarMidFrames   = sidePillarMidFrames;
    }
}
