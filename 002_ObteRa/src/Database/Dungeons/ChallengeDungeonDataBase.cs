/*
 * Holds loaded challenge dungeon data in a static map keyed by Id. AddData keeps the first entry
 * for a repeated Id and reports a warning for the rest. TryGetData reports a miss to the caller,
 * while GetDataOrDefault reports a warning and substitutes a fixed placeholder.
 */
using System.Diagnostics.CodeAnalysis;
using ObteRa.Data.Dungeons;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database.Dungeons;

public static class ChallengeDungeonDataBase
{
    public static readonly Dictionary<string, ChallengeDungeonData> DataMap = new();
    /// <summary>
    /// Placeholder returned for unknown ids, with difficulty 1 and empty config and loot table ids.
    /// Every miss gets this one shared instance.
    /// </summary>
    private static readonly ChallengeDungeonData DefaultConfigData = new()
    {
        Id = "challenge_dungeon:error",
        ChallengeDungeonConfig = "",
        Difficulty = 1,
        LootTableId = "",
    };

    public static void AddData(IEnumerable<ChallengeDungeonData> data)
    {
        foreach (var config in data)
        {
            if(!DataMap.TryAdd(config.Id, config))
            {
                ServerWarningHelper.Warning($"ChallengeDungeonDataBase id {config.Id} was added to database several times.");
            }
        }
    }

    public static bool TryGetData(string? id, [MaybeNullWhen(false)] out ChallengeDungeonData data)
    {
        if (id == null)
        {
            data = null;
            return false;
        }
        
        return DataMap.TryGetValue(id, out data);
    }
    
    /// <summary>
    /// Unlike TryGetData, this method needs a non-null id, because Dictionary.TryGetValue throws
    /// ArgumentNullException on a null key.
    /// </summary>
    public static ChallengeDungeonData GetDataOrDefault(string id)
    {
        if (DataMap.TryGetValue(id, out var config))
        {
            return config;
        }

        ServerWarningHelper.Warning($"ChallengeDungeonDataBase: Can't find config with id " + id);
        return DefaultConfigData;
    }
}
