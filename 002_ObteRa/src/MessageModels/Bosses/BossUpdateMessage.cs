/*
 * Message carrying a boss fight's current and maximum health and its 2D position.
 */
namespace ObteRa.MessageModels.Bosses
{
    public struct BossUpdateMessage
    {
        public required Guid BossFightId;
        public required float CurrentHealth;
        public required float MaxHealth;
        public required Vector2 Position;
    }
}
