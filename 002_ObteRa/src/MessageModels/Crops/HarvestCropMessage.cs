/*
 * Asks for the crop at a tile position to be harvested.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Crops;

public class HarvestCropMessage
{
    public Point TilePosition;
}
