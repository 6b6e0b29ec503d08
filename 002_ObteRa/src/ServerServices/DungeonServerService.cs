using ObteRa.MessageModels.Dungeons;
using ObteRa.Server;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// Tells everyone of a dungeon made active (with its entrance room's world) and of a dungeon
/// location's new state.
/// </summary>
public static class DungeonServerService
{
    public static void Send_ActiveDungeon(ActiveDungeonMessage msg)
    {
        BaseServer.Instance.SendHostMessage("update-active-dungeon", msg, SyncStrategy.SendToAll);
    }

    public static void Send_DungeonLocationToEveryone(DungeonLocationMessage msg)
    {
        BaseServer.Instance.SendHostMessage("update-dungeon-location", msg, SyncStrategy.SendToAll);
    }
}
