/*
 * Message setting an entity's 3D position by its id.
 */
namespace ObteRa.MessageModels.Entities
{
    public struct UpdateEntityPositionMessage
    {
        public required Guid EntityId;
        public required Vector3 Position;
    }
}
