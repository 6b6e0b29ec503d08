/*
 * Message giving the tile position of one crop to clear.
 */
namespace ObteRa.MessageModels.Crops
{
    public struct ClearCropMessage
    {
        public required Point TilePosition;
    }
}
