using DorleZa.Shared.Helpers;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using ObteRa.SimulationModels;
using Shared.Models.Items;
using Shared.Models.TradeRoutes;

namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's trade routes: made and taken away here. Nothing is sent to the players from
/// here (TradeRoutesServerManager does that).
/// </summary>
public static class TradeRoutesSController
{
    /// <summary>
    /// Adds a new route between the two trading posts' towns, carried by the citizen, to the game
    /// state; it starts Initializing. Null when the posts have no town or the id is taken.
    /// </summary>
    public static TradeRouteSimulationModel? TryCreateNewTradeRoute(Guid newId, BuildingInstanceModel homeTradingPost,
        BuildingInstanceModel destinationTradingPost, ItemAmount[] sendItemRatios, ItemAmount[] receiveItemRatios,
        ResourceAmount[] sendResourceRatios, ResourceAmount[] receiveResourceRatios, CitizenModel citizen, int unitAmount,
        bool isRepeating, int homeReserveUnitAmount, int destinationReserveUnitAmount)
    {
        if (homeTradingPost.TownId is not { } homeTownId || destinationTradingPost.TownId is not { } destinationTownId)
        {
            return null;
        }

        var tradeRoute = new TradeRouteSimulationModel
        {
            TradeRouteInstance = new TradeRouteInstance
            {
                Id = newId,
                HomeTownId = homeTownId,
                HomeTradingPostId = homeTradingPost.Id,
                DestinationTownId = destinationTownId,
                DestinationTradingPostId = destinationTradingPost.Id,
                SendItemRatios = sendItemRatios,
                ReceiveItemRatios = receiveItemRatios,
                SendResourceRatios = sendResourceRatios,
                ReceiveResourceRatios = receiveResourceRatios,
                IsRepeating = isRepeating,
                UnitAmount = unitAmount,
                CitizenId = citizen.Id,
                RepeatingHomeReserveUnitAmount = homeReserveUnitAmount,
                RepeatingDestinationReserveUnitAmount = destinationReserveUnitAmount,
            },
            Status = TradeRouteStatus.Initializing,
        };

        if (!ServerGameState.TradeRoutes.TryAdd(newId, tradeRoute))
        {
            ServerWarningHelper.Warning($"Failed to add new trade route to the game state. ID: {newId}");
            return null;
        }

        return tradeRoute;
    }

    public static void RemoveTradeRoute(Guid tradeRouteId)
    {
        if (!ServerGameState.TradeRoutes.Remove(tradeRouteId))
        {
            ServerWarningHelper.Warning($"Tried removing trade route with id {tradeRouteId} but it didn't exist in the server game state.");
        }
    }
}
