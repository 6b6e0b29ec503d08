using ObteRa.EventBus;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players ask of trade routes (to see a town's, set one up, cancel one, see what a
/// trading post can trade), and what the players that listen to trade routes are told of them.
/// </summary>
public static class TradeRoutesServerService
{
    /// <summary>
    /// Tells the players that listen to the route; sent before its listeners are dropped.
    /// </summary>
    public static void Send_TradeRouteRemoved(TradeRouteRemovedMessage message)
    {
        SendToListeners(message.TradeRouteId, "trade-routes-removed", message);
    }

    public static void Send_NewTradeRouteCreatedAndListenerAdded(NewTradeRouteCreatedAndListenerAdded message, ConnectedPeer peer)
    {
        BaseServer.Instance.SendHostMessageToPeer("trade-routes-server-new", message, peer);
    }

    /// <summary>
    /// Tells the players that listen to the route where it is at.
    /// </summary>
    public static void Send_TradeRouteChanged(TradeRouteSimulationModel tradeRoute)
    {
        SendToListeners(tradeRoute.TradeRouteInstance.Id, "trade-route-changed", new UpdateTradeRouteMessage
        {
            TradeRouteId = tradeRoute.TradeRouteInstance.Id, Status = tradeRoute.Status, CancelStatus = tradeRoute.CancelStatus, Timer = tradeRoute.Timer,
            CalculatedRouteTime = tradeRoute.CalculatedRouteTime, FulfilledUnits = tradeRoute.FulfilledUnits,
            AssociatedInventoryId = tradeRoute.AssociatedInventoryId, AssociatedResourceStorageId = tradeRoute.AssociatedResourceStorageId,
        });
    }

    private static void SendToListeners(Guid tradeRouteId, string key, object message)
    {
        foreach (var peer in ServerRunState.TradeRoutesPlayerListeners.GetValueOrDefault(tradeRouteId) ?? [])
        {
            BaseServer.Instance.SendHostMessageToPeer(key, message, peer);
        }
    }

    /// <summary>
    /// The routes from and to a town's trading posts; the player listens to them from now on (to
    /// them alone, when it asks for a reset).
    /// </summary>
    [EventBus("trade-routes-get-trade-routes-for-town")]
    public static void OnReceive_GetAndListenOnTradeRoutesForTown(GetAndListenOnTradeRoutesForTownRequest request, EventBusArgs args)
    {
        if (request.ResetListener)
        {
            ServerState_TradeRoutesPlayerListenersController.RemoveListener(args.Peer);
        }

        var routes = ServerGameState.TradeRoutes.Values.Where(route => new[] { route.TradeRouteInstance.HomeTradingPostId, route.TradeRouteInstance.DestinationTradingPostId }
            .Any(postId => ServerGameState.Buildings.GetValueOrDefault(postId)?.InstanceModel.TownId == request.TownId)).ToList();
        foreach (var route in routes)
        {
            ServerState_TradeRoutesPlayerListenersController.AddListener(route.TradeRouteInstance.Id, args.Peer);
        }

        BaseServer.Instance.SendGetResponseMessage(args, new GetAndListenOnTradeRoutesForTownResponse { TradeRoutes = routes });
    }

    /// <summary>
    /// A player sets a new trade route up; it is answered how that went, and listens to the route.
    /// </summary>
    [EventBus("trade-routes-get-set-trade-route-args")]
    public static void OnReceive_GetSetTradeRouteArgs(GetSetTradeRouteArgsRequest request, EventBusArgs args)
    {
        var (result, route) = TradeRoutesServerManager.TryCreateNewTradeRoute(request.Args);
        if (route != null)
        {
            ServerState_TradeRoutesPlayerListenersController.AddListener(route.TradeRouteInstance.Id, args.Peer);
        }

        BaseServer.Instance.SendGetResponseMessage(args, new GetSetTradeRouteArgsResponse { Result = result, Model = route });
    }

    /// <summary>
    /// What the trading post can trade along its requesting connections, with what it holds itself
    /// when asked.
    /// </summary>
    [EventBus("trade-routes-get-available-stuff-for-trading-post")]
    public static void OnReceive_GetAvailableStuffForTradingPost(GetAvailableStuffForTradingPostRequest request, EventBusArgs args)
    {
        if (!ServerGameState.TryGetBuilding(request.TradingPostBuildingId, out var post))
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        var (items, resources) = LogisticsServerManager_Requesting.GetAvailableStuff(post.InstanceModel, request.CheckInternalItems, request.CheckInternalResources);
        BaseServer.Instance.SendGetResponseMessage(args, new GetAvailableStuffForTradingPostResponse { AvailableItemIds = items, AvailableResources = resources });
    }

    [EventBus("trade-route-cancel")]
    public static void OnReceive_CancelTradeRoute(CancelTradeRouteMessage message)
    {
        TradeRoutesServerManager.UserCancelTradeRoute(message.TradeRouteId);
        if (ServerGameState.TradeRoutes.TryGetValue(message.TradeRouteId, out var tradeRoute))
        {
            Send_TradeRouteChanged(tradeRoute);
        }
    }

    [EventBus("trade-routes-stop-listening-to-all")]
    public static void OnReceive_StopListeningToAll(string message, EventBusArgs args)
    {
        ServerState_TradeRoutesPlayerListenersController.RemoveListener(args.Peer);
    }
}
