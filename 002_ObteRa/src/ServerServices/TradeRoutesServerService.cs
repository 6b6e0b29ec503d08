using ObteRa.MessageModels.TradeRoutes;
using ObteRa.Server;
using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players that listen to trade routes are told of them.
/// </summary>
public static class TradeRoutesServerService
{
    /// <summary>
    /// Tells the players that listen to the route; sent before its listeners are dropped.
    /// </summary>
    public static void Send_TradeRouteRemoved(TradeRouteRemovedMessage message)
    {
        if (ServerRunState.TradeRoutesPlayerListeners.TryGetValue(message.TradeRouteId, out var players))
        {
            foreach (var peer in players)
            {
                BaseServer.Instance.SendHostMessageToPeer("trade-routes-removed", message, peer);
            }
        }
    }

    public static void Send_NewTradeRouteCreatedAndListenerAdded(NewTradeRouteCreatedAndListenerAdded message, ConnectedPeer peer)
    {
        BaseServer.Instance.SendHostMessageToPeer("trade-routes-server-new", message, peer);
    }
}
