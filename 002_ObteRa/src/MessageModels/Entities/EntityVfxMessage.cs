/*
 * Message pairing an entity id with a one-byte visual effect code.
 */
namespace ObteRa.MessageModels.Entities
{
    public struct EntityVfxMessage
    {
        public required Guid EntityId;
        public required byte Vfx;
    }
}
