/*
 * Names, by id, the trade route that was removed.
 */
namespace ObteRa.MessageModels.TradeRoutes;

public class TradeRouteRemovedMessage
{
    public Guid TradeRouteId;
}
