using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players are told of resource storages.
/// </summary>
public static class InternalResourceStorageServerService
{
    public static void Send_StorageChanged(UpdateInternalResourceStorageChangedMessage message)
    {
        BaseServer.Instance.SendHostMessage("internal-resource-storage-update-one", message, SyncStrategy.SendToAll);
    }
}
