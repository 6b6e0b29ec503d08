/*
 * Sends trade route args, with a flag that tells a new route from an existing one.
 */
using Shared.Models.TradeRoutes;

namespace ObteRa.MessageModels.TradeRoutes;

public class GetSetTradeRouteArgsRequest
{
    public TradeRouteArgs Args;
    public bool IsNewTradeRoute;
}
