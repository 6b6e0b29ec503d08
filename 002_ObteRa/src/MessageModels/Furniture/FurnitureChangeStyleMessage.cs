/*
 * Message setting a furniture entity's rotation, alternate and style; each field is required.
 */
namespace ObteRa.MessageModels.Furniture
{
    public struct FurnitureChangeStyleMessage
    {
        public required Guid EntityId;
        public required int Rotation;
        public required int Alternate;
        public required int Style;
    }
}
