using Microsoft.Xna.Framework;
using Shared.Models;

namespace ObteRa.MessageModels;

public class WorldTilesFillRectangleMessage
{
    public Rectangle TileBounds;
    public WorldTile.GroundType? Ground;
    public WorldTile.StructureType? Structure;
    /// <summary>
    /// The item the tiles are placed from, one spent for each; none for a fill that takes no item.
    /// </summary>
    public Guid? ItemInstanceId;
}
