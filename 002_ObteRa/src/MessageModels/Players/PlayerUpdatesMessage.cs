/*
 * Batches many player update messages into one, stamped with the time of the update.
 */
namespace ObteRa.MessageModels.Players;

public class PlayerUpdatesMessage
{
    public List<PlayerUpdateMessage> Messages = new();
    public TimeSpan UpdateTime;
}
