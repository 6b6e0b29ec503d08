/*
 * Crop messages: full crop data at a tile, and a smaller update carrying the new stage and whether
 * a player harvested the crop.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Crops;

public class CropDataMessage
{
    public required Point TilePosition;
    public required string CropId;
    public required int Stage;
    public required bool IsWild;
    public required bool IsWatered;
    public required Vector2 PixelOffset;
}

public class CropUpdateMessage
{
    public required Point TilePosition;
    public required int Stage;
    public required bool HarvestedByPlayer;
}
