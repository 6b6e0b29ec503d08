/*
 * Names, by its Guid, the trade route to cancel.
 */
namespace ObteRa.MessageModels.TradeRoutes;

public class CancelTradeRouteMessage
{
    public Guid TradeRouteId;
}
