/*
 * Stores decoration definitions by id and offers three lookups that differ only in how a miss is
 * reported: null, a shared placeholder, or false with a warning.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using Shared.Data.Decorations;

namespace Shared.Data;

public static class DecorationsDataBase
{
    public static readonly Dictionary<string, DecorationData> DecorationDataMap = new();
    public static readonly DecorationData MissingDecorationData = new DecorationData()
    {
        Id = "error",
    };
    
    public static void AddData(List<DecorationData> decorations)
    {
        foreach (DecorationData decoration in decorations)
        {
            // Duplicates are dropped silently; the first decoration loaded for an id stays.
            DecorationDataMap.TryAdd(decoration.Id, decoration);
        }
    }
    
    public static DecorationData? GetDecorationOrNull(string? id)
    {
        if (id != null && DecorationDataMap.TryGetValue(id, out DecorationData? data))
        {
            return data;
        }

        return null;
    }

    public static DecorationData GetDecorationOrMissing(string? id)
    {
        if (id == null)
        {
            return MissingDecorationData;
        }
        
        // GetValueOrDefault yields the placeholder for an unknown id; null is handled above since
        // the dictionary would throw on a null key.
        return DecorationDataMap.GetValueOrDefault(id, MissingDecorationData);
    }
    
    public static bool TryGetDecoration(string id, [MaybeNullWhen(false)] out DecorationData decoration)
    {
        if (DecorationDataMap.TryGetValue(id, out decoration))
        {
            return true;
        }
        
        // Only this lookup logs a warning on a miss.
        WarningHelper.Warning($"Couldn't find Decoration with ID: {id}");
        decoration = null;
        return false;
    }
}
