/*
 * Returns the town's trade routes as simulation models; the list starts empty, never null.
 */
using ObteRa.SimulationModels;

namespace ObteRa.MessageModels.TradeRoutes;

public class GetAndListenOnTradeRoutesForTownResponse
{
    public List<TradeRouteSimulationModel> TradeRoutes = new();
}
