/*
 * Message listing crop tile positions; the list isn't required, so it can be null.
 */
namespace ObteRa.MessageModels.Crops
{
    public struct WaterCropsMessage
    {
        public List<Point> TilePositions;
    }
}
