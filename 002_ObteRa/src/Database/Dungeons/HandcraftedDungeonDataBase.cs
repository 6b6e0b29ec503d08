/*
 * Holds handcrafted dungeon data keyed by Id. AddData leaves the first entry for a repeated Id in
 * place and reports a warning for the rest. TryGetData returns false for a null or unknown id, and
 * GetDataOrDefault returns a placeholder dungeon after a warning.
 */
using System.Diagnostics.CodeAnalysis;
using ObteRa.Data.Dungeons;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database.Dungeons;

public static class HandcraftedDungeonDataBase
{
    public static readonly Dictionary<string, HandcraftedDungeonData> Data = new();
    /// <summary>
    /// Placeholder with difficulty 1, empty loot table and room ids, and display name "Error".
    /// Callers get this shared instance for any unknown id.
    /// </summary>
    private static readonly HandcraftedDungeonData DefaultConfigData = new()
    {
        Id = "handcrafted_dungeon:error",
        Difficulty = 1,
        LootTableId = "",
        DungeonRoomId = "",
        DisplayName = "Error"
    };

    public static void AddData(IEnumerable<HandcraftedDungeonData> data)
    {
        foreach (var config in data)
        {
            if(!Data.TryAdd(config.Id, config))
            {
                ServerWarningHelper.Warning($"HandcraftedDungeonDataBase id {config.Id} was added to database several times.");
            }
        }
    }
    
    public static bool TryGetData(string? id, [MaybeNullWhen(false)] out HandcraftedDungeonData configData)
    {
        if (id == null)
        {
            configData = null;
            return false;
        }
        
        return Data.TryGetValue(id, out configData);
    }

    /// <summary>
    /// This method requires a non-null id, because Dictionary.TryGetValue throws on a null key.
    /// </summary>
    public static HandcraftedDungeonData GetDataOrDefault(string id)
    {
        if (Data.TryGetValue(id, out var config))
        {
            return config;
        }
        
        ServerWarningHelper.Warning($"HandcraftedDungeonDataBase: Can't find data with id " + id);
        return DefaultConfigData;
    }
}
