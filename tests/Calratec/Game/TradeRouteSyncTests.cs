/*
 * Drives the client's event bus with the three trade-route messages the server sends: new, changed
 * and removed. It checks that GameState.ActiveTradeRoutes follows them and that
 * TradeRoutesController raises TradeRoutesChanged once per change. The steps must run in this
 * order, because each message acts on the route the previous one stored. The listener is a static
 * event, so it is attached before the first message and detached in finally.
 */
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using ObteRa.EventBus;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.SimulationModels;
using Shared.Models.TradeRoutes;

namespace Tests.Calratec.Game;

public class TradeRouteSyncTests
{
    [Fact]
    public void TheServersTradeRouteMessagesKeepTheClientsRoutesAndTellTheTradingPostWindow()
    {
        // The client's network bus, subscribed as the engine subscribes it.
        var bus = new EventBusManager();
        // Registers the handlers found in the client assembly that holds GameState, as the engine
        // does, so the message names sent below reach them.
        bus.Subscribe(typeof(GameState).Assembly);
        var id = Guid.NewGuid();
        var model = new TradeRouteSimulationModel
        {
            TradeRouteInstance = new TradeRouteInstance
            {
                Id = id, HomeTownId = Guid.NewGuid(), HomeTradingPostId = Guid.NewGuid(),
                DestinationTownId = Guid.NewGuid(), DestinationTradingPostId = Guid.NewGuid(),
                SendItemRatios = [], ReceiveItemRatios = [], SendResourceRatios = [], ReceiveResourceRatios = [],
                UnitAmount = 2, CitizenId = Guid.NewGuid(),
            },
            Status = TradeRouteStatus.WaitingToLoadAtHome,
        };
        var told = new List<GameStateActiveTradeRoutesChangedArgs>();
        TradeRoutesController.GameStateActiveTradeRoutesChanged listener = told.Add;
        TradeRoutesController.TradeRoutesChanged += listener;
        try
        {
            bus.SendEvent("trade-routes-server-new", new NewTradeRouteCreatedAndListenerAdded { Model = model });
            // Same, not Equal: the first event's TradeRoute must be the very instance stored in
            // ActiveTradeRoutes.
            Assert.Same(GameState.ActiveTradeRoutes[id], told.Single().TradeRoute);

            bus.SendEvent("trade-route-changed", new UpdateTradeRouteMessage { TradeRouteId = id, Status = TradeRouteStatus.TravellingToDestination, Timer = 4f });
            Assert.Equal(TradeRouteStatus.TravellingToDestination, GameState.ActiveTradeRoutes[id].Status);
            Assert.Equal(4f, told[1].TradeRoute.Timer);

            bus.SendEvent("trade-routes-removed", new TradeRouteRemovedMessage { TradeRouteId = id });
            Assert.False(GameState.ActiveTradeRoutes.ContainsKey(id));
            // The third event marks the removal with a null route.
            Assert.Null(told[2].TradeRoute);

            // An update for a route the client does not hold makes none.
            bus.SendEvent("trade-route-changed", new UpdateTradeRouteMessage { TradeRouteId = id });
            Assert.False(GameState.ActiveTradeRoutes.ContainsKey(id));
            Assert.Equal(3, told.Count);
        }
        finally
        {
            // Detached even when an assert fails, since the static event would otherwise keep
            // adding to this list during later tests.
            TradeRoutesController.TradeRoutesChanged -= listener;
        }
    }
}
