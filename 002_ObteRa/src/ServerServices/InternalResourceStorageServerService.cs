using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Server;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players are told of resource storages.
/// </summary>
public static class InternalResourceStorageServerService
{
    /// <summary>
    /// Tells the players that listen to the storage.
    /// </summary>
    public static void Send_StorageChanged(UpdateInternalResourceStorageChangedMessage message)
    {
        foreach (var peer in ServerRunState.InternalResourceStoragesPlayerListeners.GetValueOrDefault(message.StorageId) ?? [])
        {
            BaseServer.Instance.SendHostMessageToPeer("internal-resource-storage-update-one", message, peer);
        }
    }
}
