using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Database;
using ObteRa.EventBus;
using ObteRa.MessageModels;

namespace ObteRa.ServerServices;

/// <summary>
/// The server scripts that a dialogue runs (its RunServerScript command).
/// </summary>
public static class ServerScriptsServerService
{
    /// <summary>
    /// Runs the named script for the player who asks; an unknown script is logged.
    /// </summary>
    [EventBus("server-scripts-run")]
    public static void OnReceive_RunServerScript(RunServerScriptMessage msg)
    {
        if (!ServerScriptsDataBase.ServerScriptsDataMap.TryGetValue(msg.ServerScriptId, out var script))
        {
            ServerWarningHelper.Warning($"No server script '{msg.ServerScriptId}' to run.");
            return;
        }

        script.Action(new ServerScriptDataArgs { CurrentPlayer = ServerGlobals.CurrentPlayer, GuidArg1 = msg.GuidArg1 });
    }
}
