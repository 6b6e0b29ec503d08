/*
 * Message naming a dungeon's location by id to mark it discovered.
 */
namespace ObteRa.MessageModels.Dungeons
{
    public struct DiscoverDungeonMessage
    {
        public required Guid LocationId;
    }
}
