using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// Tells everyone of a world flag's new value.
/// </summary>
public static class WorldFlagsServerService
{
    public static void Send_WorldFlagChanged(WorldFlagChangedMessage msg)
    {
        BaseServer.Instance.SendHostMessage("world-flag-changed", msg, SyncStrategy.SendToAll);
    }
}
