/*
 * Fills the tiles inside a rectangle with a ground type and a structure type; either of the two
 * may be null.
 */
using Microsoft.Xna.Framework;
using Shared.Models;

namespace ObteRa.MessageModels;

public class WorldTilesFillRectangleMessage
{
    public Rectangle TileBounds;
    public WorldTile.GroundType? Ground;
    public WorldTile.StructureType? Structure;
}
