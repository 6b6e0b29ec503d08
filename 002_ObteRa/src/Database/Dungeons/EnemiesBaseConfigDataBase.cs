/*
 * Registry of enemy base configs keyed by Id; AddData keeps the first config for each Id and
 * reports a warning on repeats. TryGetConfigData gives false and a null config for a null or
 * unknown id. GetConfigDataOrDefault reports a warning and hands back a placeholder instead.
 */
using System.Diagnostics.CodeAnalysis;
using ObteRa.Data.Dungeons;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database.Dungeons;

public static class EnemiesBaseConfigDataBase
{
    public static readonly Dictionary<string, EnemiesBaseConfig> Data = new();
    /// <summary>
    /// Placeholder that carries only its Id. Every miss gets this one shared object.
    /// </summary>
    private static readonly EnemiesBaseConfig DefaultConfigData = new()
    {
        Id = "enemies:error",
    };

    public static void AddData(IEnumerable<EnemiesBaseConfig> data)
    {
        foreach (var config in data)
        {
            if(!Data.TryAdd(config.Id, config))
            {
                ServerWarningHelper.Warning($"EnemiesBaseConfigDataBase id {config.Id} was added to database several times.");
            }
        }
    }
    
    public static bool TryGetConfigData(string? id, [MaybeNullWhen(false)] out EnemiesBaseConfig configData)
    {
        if (id == null)
        {
            configData = null;
            return false;
        }
        
        return Data.TryGetValue(id, out configData);
    }

    /// <summary>
    /// This method has no null guard, so a null id makes Dictionary.TryGetValue throw
    /// ArgumentNullException.
    /// </summary>
    public static EnemiesBaseConfig GetConfigDataOrDefault(string id)
    {
        if (Data.TryGetValue(id, out var config))
        {
            return config;
        }
        
        ServerWarningHelper.Warning($"EnemiesBaseConfigDataBase: Can't find config with id " + id);
        return DefaultConfigData;
    }
}
