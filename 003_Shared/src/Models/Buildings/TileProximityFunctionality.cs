/*
 * Holds tile bounds, a ground type, an optional second ground type and a count format string.
 */
using Microsoft.Xna.Framework;

namespace Shared.Models.Buildings;

public struct TileProximityFunctionality
{
    public Rectangle TileBounds;
    public WorldTile.GroundType TileTypeId;
    public WorldTile.GroundType? TileTypeId2;
    public string CountFormatString;
}
