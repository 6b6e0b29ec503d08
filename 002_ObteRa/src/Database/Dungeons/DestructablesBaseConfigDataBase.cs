/*
 * Stores destructable base configs by Id, keeping the first of any repeated Id and reporting a
 * warning for later ones. Callers choose between TryGetConfigData, which reports a miss with
 * false, and GetConfigDataOrDefault, which reports a warning and returns a fixed error entry.
 */
using System.Diagnostics.CodeAnalysis;
using ObteRa.Data.Dungeons;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database.Dungeons;

public static class DestructablesBaseConfigDataBase
{
    public static readonly Dictionary<string, DestructablesBaseConfig> Data = new();
    /// <summary>
    /// Error entry with only its Id set. The same instance comes back for every unknown id.
    /// </summary>
    private static readonly DestructablesBaseConfig DefaultConfigData = new()
    {
        Id = "destructables:error",
    };

    public static void AddData(IEnumerable<DestructablesBaseConfig> data)
    {
        foreach (var config in data)
        {
            if(!Data.TryAdd(config.Id, config))
            {
                ServerWarningHelper.Warning($"DestructablesBaseConfigDataBase id {config.Id} was added to database several times.");
            }
        }
    }

    public static bool TryGetConfigData(string? id, [MaybeNullWhen(false)] out DestructablesBaseConfig configData)
    {
        if (id == null)
        {
            configData = null;
            return false;
        }
        
        return Data.TryGetValue(id, out configData);
    }

    /// <summary>
    /// The id must not be null. Unlike TryGetConfigData, this method has no guard, and
    /// Dictionary.TryGetValue throws ArgumentNullException.
    /// </summary>
    public static DestructablesBaseConfig GetConfigDataOrDefault(string id)
    {
        if (Data.TryGetValue(id, out var config))
        {
            return config;
        }
        
        ServerWarningHelper.Warning($"DestructablesBaseConfigDataBase: Can't find config with id " + id);
        return DefaultConfigData;
    }
}
