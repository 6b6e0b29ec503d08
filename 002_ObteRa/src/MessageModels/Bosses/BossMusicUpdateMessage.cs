/*
 * Message carrying a boss fight id and a music parameter that may be null.
 */
namespace ObteRa.MessageModels.Bosses
{
    public struct BossMusicUpdateMessage
    {
        public required Guid BossFightId;
        public required int? Parameter;
    }
}
