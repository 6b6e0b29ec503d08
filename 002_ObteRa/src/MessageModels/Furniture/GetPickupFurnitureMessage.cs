/*
 * Pickup request holding one optional entity id plus an array of ids.
 */
namespace ObteRa.MessageModels.Furniture
{
    public struct GetPickupFurnitureMessage
    {
        public required Guid? EntityId;
        public required Guid[] EntityIds;
    }
}
