/*
 * Response listing each picked-up item as an id and amount pair.
 */
namespace ObteRa.MessageModels.Furniture
{
    public struct GetPickupFurnitureResponse
    {
        public required List<(string id, int amount)> PickedUp;
    }
}
