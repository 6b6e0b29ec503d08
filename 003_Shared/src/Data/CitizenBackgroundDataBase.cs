/*
 * Defines the per-background item collections and keeps them in a static map by id, resolving a
 * null or unknown id to null or to an empty placeholder.
 */
using Shared.Models.Items;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

public class CitizenBackgroundData
{
    public required string Id;
    public required HashSet<string> HateItemIds;
    public required Dictionary<string, float> SpecialGoodItemIdsAndValues;
}

public class CitizenBackgroundDataBase
{
    public static readonly Dictionary<string, CitizenBackgroundData> CitizenBackgroundDataMap = new();
    /// <summary>
    /// Placeholder with empty collections, so code using GetCitizenBackgroundOrMissing can iterate
    /// its items without null checks.
    /// </summary>
    public static readonly CitizenBackgroundData MissingData = new ()
    {
        Id = "missing_citizen_background",
        HateItemIds = [],
        SpecialGoodItemIdsAndValues = []
    };

    public static void AddCitizenBackgroundData(List<CitizenBackgroundData> citizenBackgroundData)
    {
        foreach (CitizenBackgroundData data in citizenBackgroundData)
        {
            string id = data.Id;
            // A duplicate id logs a warning and then replaces the earlier entry, so the last
            // definition loaded wins.
            if (CitizenBackgroundDataMap.ContainsKey(id))
            {
                ServerWarningHelper.Warning($"Detected duplicate citizen background id '{id}'.");
            }
            CitizenBackgroundDataMap[id] = data;
        }
    }

    public static CitizenBackgroundData GetCitizenBackgroundOrMissing(string? id)
    {
        if (id != null && CitizenBackgroundDataMap.TryGetValue(id, out CitizenBackgroundData? data))
        {
            return data;
        }

        return MissingData;
    }
    
    /// <summary>
    /// Unlike the method above, signals a missing background with null so callers can tell it apart
    /// from the placeholder.
    /// </summary>
    public static CitizenBackgroundData? GetCitizenBackgroundOrNull(string? id)
    {
        if (id != null && CitizenBackgroundDataMap.TryGetValue(id, out CitizenBackgroundData? data))
        {
            return data;
        }

        return null;
    }
}
