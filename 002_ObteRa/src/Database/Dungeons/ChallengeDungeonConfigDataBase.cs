/*
 * Keeps loaded challenge dungeon configs in one static map keyed by Id. AddData uses TryAdd, so
 * the first config with an Id stays and each later one only reports a warning; TryGetConfigData
 * reads configs back.
 */
using System.Diagnostics.CodeAnalysis;
using ObteRa.Data.Dungeons;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database.Dungeons;

public static class ChallengeDungeonConfigDataBase
{
    public static readonly Dictionary<string, ChallengeDungeonConfig> DataMap = new();

    public static void AddData(IEnumerable<ChallengeDungeonConfig> data)
    {
        foreach (var config in data)
        {
            if(!DataMap.TryAdd(config.Id, config))
            {
                ServerWarningHelper.Warning($"ChallengeDungeonConfigDataBase id {config.Id} was added to database several times.");
            }
        }
    }
    
    public static bool TryGetConfigData(string? id, [MaybeNullWhen(false)] out ChallengeDungeonConfig configData)
    {
        // A null id returns false here, because a null key would make Dictionary.TryGetValue
        // throw.
        if (id == null)
        {
            configData = null;
            return false;
        }
        
        return DataMap.TryGetValue(id, out configData);
    }
}
