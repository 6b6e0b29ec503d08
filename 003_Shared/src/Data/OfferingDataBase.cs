using Shared.Models.Gods;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

/// <summary>
/// Offerings to the gods keyed by id; lookups fall back to a placeholder worth nothing.
/// </summary>
public static class OfferingDataBase
{
    public static readonly Dictionary<string, Offering> OfferingDataMap = new();

    public static readonly Offering MissingData = new() { Id = "error:id_not_found" };

    /// <summary>
    /// The last entry for an id wins; an earlier one is reported.
    /// </summary>
    public static void AddOfferings(List<Offering> offerings)
    {
        foreach (var data in offerings)
        {
            if (OfferingDataMap.ContainsKey(data.Id))
                ServerWarningHelper.Warning($"Detected duplicate offering id '{data.Id}'.");
            OfferingDataMap[data.Id] = data;
        }
    }

    public static Offering GetOfferingOrMissing(string? id)
    {
        return id != null && OfferingDataMap.TryGetValue(id, out var data) ? data : MissingData;
    }
}
