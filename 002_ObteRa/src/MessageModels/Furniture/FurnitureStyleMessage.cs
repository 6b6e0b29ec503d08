/*
 * Like the style-change message, but it carries a frame number where that message carries a style.
 */
namespace ObteRa.MessageModels.Furniture
{
    public struct FurnitureStyleMessage
    {
        public required Guid EntityId;
        public required int Rotation;
        public required int Alternate;
        public required int Frame;
    }
}
