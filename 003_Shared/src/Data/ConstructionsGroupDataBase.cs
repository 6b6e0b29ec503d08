/*
 * Keeps construction group data by id and looks it up, giving null for a null or unknown id.
 */
using Shared.Models.Construction;

namespace Shared.Data;

public static class ConstructionsGroupDataBase
{
    public static readonly Dictionary<string, ConstructionsGroupData> ConstructionsGroupDataMap = new();

    public static void AddData(List<ConstructionsGroupData> groupData)
    {
        foreach (ConstructionsGroupData data in groupData)
        {
            // TryAdd keeps the first group for an id and drops later duplicates without any
            // warning.
            ConstructionsGroupDataMap.TryAdd(data.Id, data);
        }
    }
    
    public static ConstructionsGroupData? GetGroupDataOrNull(string? id)
    {
        if (id != null && ConstructionsGroupDataMap.TryGetValue(id, out ConstructionsGroupData? data))
        {
            return data;
        }

        return null;
    }
}
