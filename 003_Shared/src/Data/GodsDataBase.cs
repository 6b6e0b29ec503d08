/*
 * Registers gods by id with names rewritten to keys built from the id, and resolves ids to a god,
 * null or a shared placeholder.
 */
using Shared.Models.Gods;
using DorleZa.Shared.Helpers;
using Shared.Text;

namespace Shared.Data;

public static class GodsDataBase
{
    public const string SuffixName = "*god:name";
    public static readonly Dictionary<string, GodData> DataMap = new();

    public static readonly GodData MissingData = new()
    {
        Id = "error:id_not_found",
        IconId = "",
        Name = "Error",
    };

    public static void AddGods(List<GodData> godsList)
    {
        foreach (GodData data in godsList)
        {
            string id = data.Id;
            data.Name = data.Id + SuffixName;
            // A duplicate id keeps the first god and warns about the later one.
            if (!DataMap.TryAdd(id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate god id '{id}'.");
            }
        }
    }

    /// <summary>
    /// Null or unknown ids give MissingData, never null.
    /// </summary>
    public static GodData GetGodOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out GodData? data))
        {
            return data;
        }

        return MissingData;
    }

    /// <summary>
    /// Use this form when a missing god must be detected rather than displayed.
    /// </summary>
    public static GodData? GetGodOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out GodData? data))
        {
            return data;
        }

        return null;
    }

    public static IEnumerable<GodData> GetAllGods(bool includeUnspecified = false)
    {
        // Yields every registered god lazily, in the dictionary's enumeration order.
        foreach (GodData data in DataMap.Values)
        {
            yield return data;
        }
    }
}
