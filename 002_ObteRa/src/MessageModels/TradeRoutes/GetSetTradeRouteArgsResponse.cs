/*
 * Returns a TradeRouteResult and, possibly null, the resulting trade route simulation model.
 */
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;

namespace ObteRa.MessageModels.TradeRoutes;

public class GetSetTradeRouteArgsResponse
{
    public TradeRouteResult Result;
    public TradeRouteSimulationModel? Model;
}
