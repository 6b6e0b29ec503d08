/*
 * Message giving a player's grave entity, its position and its world id.
 */
namespace ObteRa.MessageModels.PlayerCharacters
{
    public struct UpdatePlayersGraveMessage
    {
        public required Guid GraveEntityId;
        public required Vector3 Position;
        public required Guid WorldId;
    }
}
