/*
 * Message telling whether the world of a given boss fight is locked.
 */
namespace ObteRa.MessageModels.Bosses
{
    public struct BossWorldLockMessage
    {
        public required Guid BossFightId;
        public required bool Locked;
    }
}
