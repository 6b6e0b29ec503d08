using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A cell of a tile layer whose tile is animated, with the rotation and mirroring that its flip
/// bits ask for, worked out the way TileSet.Render does.
/// </summary>
public readonly struct AnimatedTile
{
    /// <summary>
    /// The cell's index in the layer, row by row.
    /// </summary>
    public readonly int Tile;
    public readonly float Rotation;
    public readonly SpriteEffects Effects;

    public AnimatedTile(int tile, uint flips)
    {
        Tile = tile;
        float angle = 0;
        var effects = SpriteEffects.None;
        if ((flips & 0x20000000u) != 0)
        {
            angle = -MathF.PI / 2;
            effects = SpriteEffects.FlipHorizontally;
        }

        if ((flips & 0x80000000u) != 0)
        {
            angle *= 3;
            effects ^= SpriteEffects.FlipHorizontally;
        }

        if ((flips & 0x40000000u) != 0)
        {
            angle *= 3;
            effects ^= SpriteEffects.FlipVertically;
        }

        Rotation = angle;
        Effects = effects;
    }
}
