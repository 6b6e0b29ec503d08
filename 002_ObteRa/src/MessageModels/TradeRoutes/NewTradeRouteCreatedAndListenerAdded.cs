/*
 * Carries the simulation model of a trade route that was just created.
 */
using ObteRa.SimulationModels;

namespace ObteRa.MessageModels.TradeRoutes;

public class NewTradeRouteCreatedAndListenerAdded
{
    public TradeRouteSimulationModel Model;
}
