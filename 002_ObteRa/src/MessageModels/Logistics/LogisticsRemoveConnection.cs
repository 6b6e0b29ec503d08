/*
 * Message data naming the logistics connection to remove by its id.
 */
namespace ObteRa.MessageModels.Logistics;

public class LogisticsRemoveConnection
{
    public Guid ConnectionId;
}
