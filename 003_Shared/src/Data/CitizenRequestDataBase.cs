/*
 * Stores citizen request definitions by id and offers a lookup that warns on a miss plus a random
 * pick among the requests of one tier.
 */
using System.Diagnostics.CodeAnalysis;
using Shared.Models.Citizens;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

public class CitizenRequestDataBase
{
    public static readonly Dictionary<string, CitizenRequestData> DataMap = new();
    
    public static void AddCitizenRequestData(List<CitizenRequestData> citizenRequests)
    {
        foreach (CitizenRequestData requestData in citizenRequests)
        {
            string id = requestData.Id;
            // A duplicate id keeps the first definition and only logs a warning.
            if (!DataMap.TryAdd(id, requestData))
            {
                ServerWarningHelper.Warning($"Detected duplicate citizen request data id '{id}'.");
            }
        }
    }

    /// <summary>
    /// Logs a warning on a miss; id must not be null, as Dictionary throws on a null key.
    /// </summary>
    public static bool TryGetCitizenRequestData(string id, [MaybeNullWhen(false)] out CitizenRequestData requestData)
    {
        if (DataMap.TryGetValue(id, out requestData))
        {
            return true;
        }
        
        WarningHelper.Warning($"Couldn't find Citizen request data with ID: {id}");
        requestData = null;
        return false;
    }

    /// <summary>
    /// Gets a random request for a given progression tier
    /// </summary>
    public static string? GetRandomRequestForTier(int progressionTier, Random random)
    {
        List<string> ids = new List<string>();
        foreach (CitizenRequestData data in DataMap.Values)
        {
            if (data.Tier == progressionTier)
            {
                ids.Add(data.Id);
            }
        }

        if (ids.Count == 0)
        {
            return null;
        }

        // Next's upper bound is exclusive, so with 3 matching ids the index is 0, 1 or 2; the
        // empty case returns null above because index 0 of an empty list would throw.
        return ids[random.Next(0, ids.Count)];
    }
}
