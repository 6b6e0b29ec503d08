/*
 * Provides the network entry points for trade routes. Three request methods ask the server for a
 * town's routes, a trading post's available goods and route setup arguments, with callback replies
 * and a default timeout of 3. The listeners forward removals, changes and new routes to the static
 * TradeRoutesController. Two send methods cancel one route or stop listening to all of them.
 */
using System;
using Calratec.GameModels.Controllers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.TradeRoutes;

namespace Calratec.GameModels.Services;

public static class TradeRoutesService
{
    public static GetResponseHandler GetAndListenOnTradeRoutesForTown(GetAndListenOnTradeRoutesForTownRequest msg, Action<GetAndListenOnTradeRoutesForTownResponse> onResponse, Action<byte>? onError = null, float timeOut = 3)
    {
        return NetworkManager.Get<GetAndListenOnTradeRoutesForTownResponse>("trade-routes-get-trade-routes-for-town", msg, onResponse, timeOut, onError);
    }

    public static GetResponseHandler GetAvailableStuffForTradingPost(GetAvailableStuffForTradingPostRequest msg, Action<GetAvailableStuffForTradingPostResponse> onResponse, Action<byte>? onError = null, float timeOut = 3)
    {
        return NetworkManager.Get<GetAvailableStuffForTradingPostResponse>("trade-routes-get-available-stuff-for-trading-post", msg, onResponse, timeOut, onError);
    }

    public static GetResponseHandler GetSetTradeRouteArgs(GetSetTradeRouteArgsRequest msg, Action<GetSetTradeRouteArgsResponse> onResponse, Action<byte>? onError = null, float timeOut = 3)
    {
        return NetworkManager.Get<GetSetTradeRouteArgsResponse>("trade-routes-get-set-trade-route-args", msg, onResponse, timeOut, onError);
    }

    public static void Send_StopListeningOnTradeRoutes()
    {
        // Sends an empty payload and then clears the local active routes at once, without waiting
        // for a reply, so the local clear does not depend on the send's outcome.
        NetworkManager.SendMessage("trade-routes-stop-listening-to-all", string.Empty);
        TradeRoutesController.RemoveAllActiveTradeRoutes();
    }

    [EventBus("trade-routes-removed", isClientListener: true)]
    static void OnReceive_TradeRouteRemoved(TradeRouteRemovedMessage msg)
    {
        TradeRoutesController.Sync_TradeRouteRemoved(msg.TradeRouteId);
    }

    [EventBus("trade-route-changed", isClientListener: true)]
    static void OnReceive_TradeRouteChanged(UpdateTradeRouteMessage msg)
    {
        TradeRoutesController.Sync_ActiveTradeRouteChanged(msg);
    }

    public static void Send_CancelTradeRoute(CancelTradeRouteMessage msg)
    {
        NetworkManager.SendMessage("trade-route-cancel", msg);
    }

    /// <summary>
    /// A new route arrives as a whole model, a change arrives as an UpdateTradeRouteMessage, and a
    /// removal carries only an id.
    /// </summary>
    [EventBus("trade-routes-server-new", isClientListener: true)]
    static void OnReceive_NewTradeRouteCreatedAndListenerAdded(NewTradeRouteCreatedAndListenerAdded msg)
    {   
        TradeRoutesController.Sync_NewTradeRouteCreatedAndListenerAdded(msg.Model);
    }
}
