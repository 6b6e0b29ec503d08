/*
 * Holds four integer values, one for each corner of a tile.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.World.AutoTile
{
    public class AutoTile8TileRule
    {
        public int TopLeft;
        public int TopRight;
        public int BottomLeft;
        public int BottomRight;
    }
}
