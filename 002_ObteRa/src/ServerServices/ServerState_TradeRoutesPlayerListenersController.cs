using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// The players that listen to a trade route, and hear of its changes.
/// </summary>
public static class ServerState_TradeRoutesPlayerListenersController
{
    /// <summary>
    /// The players listen to the route from now on, and each is sent the route.
    /// </summary>
    public static void RegisterPlayerTradeRoutesListeners(Guid tradeRouteId, IEnumerable<ConnectedPeer> players)
    {
        if (!ServerGameState.TryGetTradeRoute(tradeRouteId, out var tradeRoute))
        {
            return;
        }

        var listeners = ServerRunState.TradeRoutesPlayerListeners.GetValueOrDefault(tradeRouteId) ?? new();
        ServerRunState.TradeRoutesPlayerListeners[tradeRouteId] = listeners;
        foreach (var peer in players.ToArray())
        {
            if (listeners.Add(peer))
            {
                TradeRoutesServerService.Send_NewTradeRouteCreatedAndListenerAdded(new() { Model = tradeRoute }, peer);
            }
        }
    }

    /// <summary>
    /// The route is gone: nobody listens to it any more.
    /// </summary>
    public static void RemoveTradeRoute(Guid tradeRouteId)
    {
        ServerRunState.TradeRoutesPlayerListeners.Remove(tradeRouteId);
    }
}
