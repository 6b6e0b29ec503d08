
/*
 * Placement request giving the furniture id, 3D position, rotation, alternate, style and the
 * entity id to place it with.
 */
namespace ObteRa.MessageModels.Furniture
{
    public struct GetPlaceFurnitureMessage
    {
        public required string FurnitureId;
        public required Vector3 Position;
        public required int Rotation;
        public required int Alternate;
        public required int Style;
        public required Guid EntityId;
    }
}
