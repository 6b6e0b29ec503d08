/*
 * Tests that ClientTradeRoute copies ids and fulfilled units from the server model, that it
 * refuses cancelling only a repeating route waiting to load at home, and that an update message
 * changes both status and count.
 */
using Calratec.GameModels.Models.TradeRoutes;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.SimulationModels;
using Shared.Models.TradeRoutes;

namespace Tests.Calratec.Game;

public class ClientTradeRouteTests
{
    /// <summary>
    /// Builds a route with fresh ids, empty ratios, three units and two fulfilled. Only the repeat
    /// flag and the status vary between tests.
    /// </summary>
    private static TradeRouteSimulationModel Route(bool repeating, TradeRouteStatus status) => new()
    {
        TradeRouteInstance = new TradeRouteInstance
        {
            Id = Guid.NewGuid(), HomeTownId = Guid.NewGuid(), HomeTradingPostId = Guid.NewGuid(),
            DestinationTownId = Guid.NewGuid(), DestinationTradingPostId = Guid.NewGuid(),
            SendItemRatios = [], ReceiveItemRatios = [], SendResourceRatios = [], ReceiveResourceRatios = [],
            UnitAmount = 3, CitizenId = Guid.NewGuid(), IsRepeating = repeating,
        },
        Status = status,
        FulfilledUnits = 2,
    };

    [Fact]
    public void ARepeatingRouteCannotBeCancelledWhileItWaitsToLoadUntilTheServerMovesItOn()
    {
        var model = Route(true, TradeRouteStatus.WaitingToLoadAtHome);
        var route = new ClientTradeRoute(model);
        Assert.Equal(model.TradeRouteInstance.HomeTradingPostId, route.HomeTradingPostId);
        Assert.Equal(2, route.FulfilledUnits);
        Assert.False(route.IsCancellable());

        // Moving to TravellingToDestination with 3 fulfilled units must update the count and make
        // the repeating route cancellable.
        route.UpdateFromMessage(new UpdateTradeRouteMessage { TradeRouteId = route.Id, Status = TradeRouteStatus.TravellingToDestination, FulfilledUnits = 3 });

        Assert.Equal(3, route.FulfilledUnits);
        Assert.True(route.IsCancellable());
    }

    [Fact]
    public void AOneOffRouteCanBeCancelledWhileItWaits()
    {
        Assert.True(new ClientTradeRoute(Route(false, TradeRouteStatus.WaitingToLoadAtHome)).IsCancellable());
    }
}
