/*
 * DoBetweenServerUpdates sets the server's debug-pause flag, busy-waits until its update finishes,
 * runs the action, then clears the flag. RunOnServer and RunOnClient only queue actions on the
 * debug systems.
 */
namespace Calratec.DebugTools;

using ObteRa.Server;
using ObteRa.ServerSystems;

using GameModels.Systems;

public static class DebugTool
{
    public static void DoBetweenServerUpdates(Action action)
    {
        //We need to Pause and Wait until we get Updating == false;
        BaseServer.Instance.DebugPaused = true;
        while (BaseServer.Instance.Updating) { };

        action();

        BaseServer.Instance.DebugPaused = false;
    }

    public static void RunOnServer(Action action)
    {
        ServerDebugSystem.Queue(action);
    }

    public static void RunOnClient(Action action)
    {
        DebugSystem.Queue(action);
    }
}
