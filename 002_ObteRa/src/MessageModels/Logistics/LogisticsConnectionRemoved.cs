/*
 * Message data naming the removed logistics connection by its id.
 */
namespace ObteRa.MessageModels.Logistics;

public class LogisticsConnectionRemoved
{
    public Guid Id;
}
