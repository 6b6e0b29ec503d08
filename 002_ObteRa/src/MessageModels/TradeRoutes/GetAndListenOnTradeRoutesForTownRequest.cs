/*
 * Asks for a town's trade routes and for listening to them; a flag asks for the listener to be
 * reset.
 */
namespace ObteRa.MessageModels.TradeRoutes;

public class GetAndListenOnTradeRoutesForTownRequest
{
    public Guid TownId;
    public bool ResetListener;
}
