/*
 * Stores server script data by Id in one static map that has no lookup helper, so readers use
 * ServerScriptsDataMap directly. A repeated Id reports a warning, and the later entry replaces the
 * earlier one.
 */
using ObteRa.Data.DataModels;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public static class ServerScriptsDataBase
{
    public static readonly Dictionary<string, ServerScriptData> ServerScriptsDataMap = new();

    public static void AddServerScripts(List<ServerScriptData> serverScripts)
    {
        foreach (var serverScriptData in serverScripts)
        {
            var id = serverScriptData.Id;
            if (ServerScriptsDataMap.ContainsKey(id))
                ServerWarningHelper.Warning($"Detected duplicate server script id '{id}'.");
            ServerScriptsDataMap[id] = serverScriptData;
        }
    }
}
