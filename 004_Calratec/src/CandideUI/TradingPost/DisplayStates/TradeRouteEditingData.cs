/*
 * Holds both towns, their trading post ids and names, the citizen ids as a set, and a new-route
 * flag; every field is required, so initialisers must set all eight.
 */
namespace Calratec.CandideUI.TradingPost.DisplayStates;

public struct TradeRouteEditingData
{
    public required Guid HomeTownId;
    public required Guid HomeTownTradingPostId;
    public required string HomeTownName;
    public required Guid DestinationTownId;
    public required Guid DestinationTownTradingPostId;
    public required string DestinationTownName;
    public required HashSet<Guid> CitizenIds;
    public required bool IsNewTradeRoute;
}
