namespace ObteRa.ServerServices;

/// <summary>
/// The players that listen to a resource storage, and hear of its changes.
/// </summary>
public static class ServerState_InternalResourceStoragePlayerListenersController
{
    /// <summary>
    /// The storage is gone: nobody listens to it any more.
    /// </summary>
    public static void RemoveStorage(Guid storageId)
    {
        ServerRunState.InternalResourceStoragesPlayerListeners.Remove(storageId);
    }
}
