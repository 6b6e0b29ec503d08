/*
 * Asks what a trading post building can offer, with flags for checking internal items and internal
 * resources.
 */
namespace ObteRa.MessageModels.TradeRoutes;

public class GetAvailableStuffForTradingPostRequest
{
    public Guid TradingPostBuildingId;
    public bool CheckInternalItems;
    public bool CheckInternalResources;
}
