/*
 * Keeps stat descriptions by id, with a batch add that rewrites name and description to keys built
 * from the id and a single add that stores the description unchanged. Lookups fall back to a
 * shared placeholder, and the entity-type stats and all ids can be enumerated.
 */
using System.Diagnostics.CodeAnalysis;
using Shared.Models.Auras;
using Shared.Models.Entities;
using Shared.Models.Stats;
using DorleZa.Shared.Helpers;
using Shared.Text;

namespace Shared.Data;

public static class EntityStatsDataBase
{
    public const string SuffixName = "*stats:name";
    public const string SuffixDescription = "*stats:description";
    
    public static readonly Dictionary<string, StatDescription> DataMap = new();

    public static readonly StatDescription MissingData = new()
    {
        Id = "id_not_found",
        Name = "Error",
        Description = "",
        Flags = StatFlags.All,
        Icon = "sam",
        StringFormat = "0.0",
        DefaultValue = 0,
        IsPercentage = false,
    };

    public static void AddStatDefinitions(List<StatDescription> stats)
    {
        foreach (StatDescription entry in stats)
        {
            StatDescription data = entry;
            string id = data.Id;
            data.Name = data.Id + SuffixName;
            data.Description = data.Id + SuffixDescription;
            // Duplicates keep the first definition; the later one is skipped with a warning.
            if (!DataMap.TryAdd(id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate stat id '{id}'. Skipping");
            }
        }
    }

    /// <summary>
    /// Does not touch Name or Description, so the caller must supply their final values.
    /// </summary>
    public static void AddStatDefinition(StatDescription data)
    {
        string id = data.Id;
        if (!DataMap.TryAdd(id, data))
        {
            ServerWarningHelper.Warning($"Detected duplicate stat id '{id}'. Skipping");
        }
    }

    public static StatDescription GetStatOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out StatDescription data))
        {
            return data;
        }

        return MissingData;
    }

    /// <summary>
    /// Lazy: filtering runs while the caller iterates, so adding stats during that loop makes the
    /// dictionary enumerator throw.
    /// </summary>
    public static IEnumerable<StatDescription> GetEntityStatDefinitions()
    {
        foreach ((string id, var data) in DataMap)
        {
            if (data.StatType != StatType.Entity)
            {
                continue;
            }

            yield return data;
        }
    }

    public static IEnumerable<string> GetStatIds()
    {
        // The live key collection, so it reflects stats added later.
        return DataMap.Keys;
    }
}
