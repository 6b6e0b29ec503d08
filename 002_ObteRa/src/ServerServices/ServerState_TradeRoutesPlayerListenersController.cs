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

    public static void AddListener(Guid tradeRouteId, ConnectedPeer peer)
    {
        ServerRunState.TradeRoutesPlayerListeners.TryAdd(tradeRouteId, []);
        ServerRunState.TradeRoutesPlayerListeners[tradeRouteId].Add(peer);
    }

    /// <summary>
    /// The player listens to no route any more.
    /// </summary>
    public static void RemoveListener(ConnectedPeer peer)
    {
        foreach (var listeners in ServerRunState.TradeRoutesPlayerListeners.Values)
        {
            listeners.Remove(peer);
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
