/*
 * Message listing farmland tile positions; the list isn't required, so it can be null.
 */
namespace ObteRa.MessageModels.Crops
{
    public struct DryFarmlandMessage
    {
        public List<Point> TilePositions;
    }
}
