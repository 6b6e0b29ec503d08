/*
 * Message naming a player's grave to remove by its entity id.
 */
namespace ObteRa.MessageModels.PlayerCharacters
{
    public struct RemovePlayersGraveMessage
    {
        public required Guid GraveEntityId;
    }
}
