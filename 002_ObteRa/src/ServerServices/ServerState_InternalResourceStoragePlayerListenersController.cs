using ObteRa.Server.Network;

namespace ObteRa.ServerServices;

/// <summary>
/// The players that listen to a resource storage, and hear of its changes.
/// </summary>
public static class ServerState_InternalResourceStoragePlayerListenersController
{
    public static void AddListener(Guid storageId, ConnectedPeer peer)
    {
        ServerRunState.InternalResourceStoragesPlayerListeners.TryAdd(storageId, []);
        ServerRunState.InternalResourceStoragesPlayerListeners[storageId].Add(peer);
    }

    public static void RemoveListener(Guid storageId, ConnectedPeer peer)
    {
        ServerRunState.InternalResourceStoragesPlayerListeners.GetValueOrDefault(storageId)?.Remove(peer);
    }

    /// <summary>
    /// The storage is gone: nobody listens to it any more.
    /// </summary>
    public static void RemoveStorage(Guid storageId)
    {
        ServerRunState.InternalResourceStoragesPlayerListeners.Remove(storageId);
    }
}
