/*
 * Registry of per-biome entity spawn tables keyed by biome id. Each biome entry maps difficulty
 * levels to a table with day and night parts. Each part names a spawn table that is checked
 * against SpawnTableDataBase when added, so spawn tables should be registered first to avoid false
 * warnings.
 */
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public class BiomeEntitySpawnTable
{
    public required string BiomeId;
    /// <summary>
    /// Keyed by difficulty level as an int.
    /// </summary>
    public Dictionary<int, TimeSpawnTable> DifficultyToSpawnTables = new();
}

public class DifficultySpawnTable
{
    public float SpawnCapMultiplier = 1f;
    public required float EliteChance;
    public required float SpawnChanceMultiplier;
    public required float TimeBetweenSpawnsMultiplier;

    public required string SpawnTableId;
}

public static class BiomeSpawnTableDataBase
{
    public static readonly Dictionary<string, BiomeEntitySpawnTable> SpawnDataMap = new();

    public static void AddSpawnTable(BiomeEntitySpawnTable data)
    {
        var biomeId = data.BiomeId;

        if (SpawnDataMap.ContainsKey(biomeId))
        {
            ServerWarningHelper.Warning($"Detected duplicate biome spawn table id '{biomeId}'.");
        }

        // A duplicate biome id is overwritten by the newer table after the warning.
        SpawnDataMap[biomeId] = data;

        foreach (var spawnTable in data.DifficultyToSpawnTables.Values)
        {
            // A missing reference only warns and the table stays registered; a null day or night
            // part is skipped.
            if (spawnTable.Day != null && !SpawnTableDataBase.SpawnDataMap.ContainsKey(spawnTable.Day.SpawnTableId))
            {
                ServerWarningHelper.Warning($"Biome {biomeId} could not find spawn table '{spawnTable.Day.SpawnTableId}'.");
            }

            if (spawnTable.Night != null && !SpawnTableDataBase.SpawnDataMap.ContainsKey(spawnTable.Night.SpawnTableId))
            {
                ServerWarningHelper.Warning($"Biome {biomeId} could not find spawn table '{spawnTable.Night.SpawnTableId}'.");
            }
        }
    }

    public static BiomeEntitySpawnTable? GetSpawnTableOrNull(string? biomeId)
    {
        if (biomeId is not null && SpawnDataMap.TryGetValue(biomeId, out var biomeEntitySpawnTable))
        {
            return biomeEntitySpawnTable;
        }

        return null;
    }
}
