/*
 * Two maps from a string id to an integer count: the available items and the available resources.
 */
namespace ObteRa.MessageModels.TradeRoutes;

public class GetAvailableStuffForTradingPostResponse
{
    public Dictionary<string, int> AvailableItemIds = new();
    public Dictionary<string, int> AvailableResources = new();
}
