/*
 * Registers spawn tables by Id and computes the TotalWeight of each table while adding it.
 * GetSpawnTableOrNull returns null for a null or unknown id, and a repeated Id is replaced after a
 * warning.
 */
using ObteRa.Models.SpawnSystem;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public static class SpawnTableDataBase
{
    public static readonly Dictionary<string, SpawnTable> SpawnDataMap = new();

    public static void AddSpawnTables(List<SpawnTable> spawnTables)
    {
        foreach (var spawnTable in spawnTables)
        {
            var id = spawnTable.Id;
            if (SpawnDataMap.ContainsKey(id))
                ServerWarningHelper.Warning($"Detected duplicate spawn table id '{id}'.");

            // TotalWeight is reset and rebuilt as the sum of the Probability of every spawn, so
            // any value set in the data is overwritten. For example, probabilities 0.5 and 1.5
            // give 2.
            spawnTable.TotalWeight = 0;
            foreach (var spawn in spawnTable.Spawns)
            {
                spawnTable.TotalWeight += spawn.Probability;
            }
            
            SpawnDataMap[id] = spawnTable;
        }
    }

    public static SpawnTable? GetSpawnTableOrNull(string? id)
    {
        if (id != null && SpawnDataMap.TryGetValue(id, out var itemListData))
        {
            return itemListData;
        }
        return null;
    }
}
