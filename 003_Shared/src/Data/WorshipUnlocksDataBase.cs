/*
 * Stores worship unlocks by id. AddWorshipUnlocks replaces each Name with a text key built from
 * the id and keeps the first of any duplicate ids, warning on the rest. The lookups return null,
 * or false with a warning, on a miss. GetWorshipUnlocksForGod filters the stored unlocks by GodId.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using Shared.Models.Gods;
using Shared.Text;

namespace Shared.Data;

public static class WorshipUnlocksDataBase
{
    public const string SuffixName = "*worship_unlock:name";

    public static readonly Dictionary<string, WorshipUnlock> DataMap = new();

    public static void AddWorshipUnlocks(List<WorshipUnlock> worshipUnlocks)
    {
        foreach(WorshipUnlock worship in worshipUnlocks)
        {
            string id = worship.Id;
            // Overwrites any existing Name. For example, "mars_unlock:town_defence" becomes the
            // key "mars_unlock:town_defence*worship_unlock:name".
            worship.Name = (StringId)(worship.Id + SuffixName);

            if (!DataMap.TryAdd(id, worship))
            {
                ServerWarningHelper.Warning($"Detected duplicate worship unlock id '{id}'.");
            }
        }
    }

    public static WorshipUnlock? GetWorshipUnlockOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out WorshipUnlock? worshipUnlock))
        {
            return worshipUnlock;
        }

        return null;
    }

    /// <summary>
    /// Scans every entry lazily each time it is enumerated. Adding to DataMap during that
    /// enumeration makes the enumerator throw InvalidOperationException.
    /// </summary>
    public static IEnumerable<WorshipUnlock> GetWorshipUnlocksForGod(string godId)
    {
        foreach (WorshipUnlock worshipUnlock in DataMap.Values)
        {
            if (worshipUnlock.GodId != godId) continue;
            yield return worshipUnlock;
        }
    }

    /// <summary>
    /// Unlike GetWorshipUnlockOrNull, this does not accept a null id, and a miss is logged as a
    /// warning.
    /// </summary>
    public static bool TryGetWorshipUnlock(string id, [MaybeNullWhen(false)] out WorshipUnlock worshipUnlock)
    {
        if (!DataMap.TryGetValue(id, out worshipUnlock))
        {
            WarningHelper.Warning($"Couldn't find WorshipUnlock with ID: {id}");
            worshipUnlock = null;
            return false;
        }

        return true;
    }
}
