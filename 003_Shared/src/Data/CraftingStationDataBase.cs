/*
 * Registers crafting stations by id with names rewritten to keys built from the id, and resolves
 * any id to a station, falling back to a shared placeholder.
 */
using Shared.Models.Crafting;
using DorleZa.Shared.Helpers;
using Shared.Text;

namespace Shared.Data;

public static class CraftingStationDataBase
{
    public const string SuffixName = "*crafting_station:name";
    public static readonly Dictionary<string, CraftingStationData> DataMap = new();

    public static readonly CraftingStationData
        MissingCraftingStationData = new() { Id = "missing-crafting-station", Name = "Unknown", IconId = "sam" };

    public static void AddCraftingStations(List<CraftingStationData> newCraftingStations)
    {
        foreach (CraftingStationData data in newCraftingStations)
        {
            string id = data.Id;
            data.Name = data.Id + SuffixName;
            // A duplicate id keeps the first station; the later one is warned about and discarded.
            if (!DataMap.TryAdd(id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate crafting station id '{id}'.");
            }
        }
    }

    /// <summary>
    /// Returns the placeholder rather than null, so callers always get an object with a name and
    /// icon.
    /// </summary>
    public static CraftingStationData GetCraftingStationOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out CraftingStationData? data))
        {
            return data;
        }

        return MissingCraftingStationData;
    }
}
