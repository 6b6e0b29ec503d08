using Shared.Data.DataModels;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

/// <summary>
/// Raids keyed by id.
/// </summary>
public static class RaidDataBase
{
    public static readonly Dictionary<string, RaidData> DataMap = new();

    /// <summary>
    /// The last entry for an id wins; an earlier one is reported.
    /// </summary>
    public static void AddData(List<RaidData> raids)
    {
        foreach (var data in raids)
        {
            if (DataMap.ContainsKey(data.Id))
                ServerWarningHelper.Warning($"Detected duplicate raid id '{data.Id}'.");
            DataMap[data.Id] = data;
        }
    }

    public static RaidData? GetRaidOrNull(string? id)
    {
        return id != null && DataMap.TryGetValue(id, out var data) ? data : null;
    }
}
