/*
 * Registry of building types keyed by id, with a shared placeholder returned for unknown ids.
 * Registration rewrites each type's display name to a key built from its id plus a fixed suffix.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using Shared.Text;

namespace ObteRa.Database;

public static class BuildingTypeDataBase
{
    public static readonly Dictionary<string, BuildingTypeData> DataMap = new();

    public static readonly BuildingTypeData MissingData = new()
    {
        Id = "error:id_not_found",
        Name = "Error",
    };

    public const string SuffixName = "*building_type:name";

    public static void AddBuildingTypes(List<BuildingTypeData> buildingTypes)
    {
        foreach (var buildingTypeData in buildingTypes)
        {
            var itemId = buildingTypeData.Id;

            // Overwrites any supplied name, so id "farm" becomes "farm*building_type:name". This
            // happens before TryAdd, so a rejected duplicate is renamed too.
            buildingTypeData.Name = buildingTypeData.Id + SuffixName;

            // Keeps the first type for a duplicate id and only warns.
            if (!DataMap.TryAdd(itemId, buildingTypeData))
            {
                ServerWarningHelper.Warning($"Detected duplicate building type id '{itemId}'.");
            }
        }
    }

    public static BuildingTypeData GetBuildingTypeOrMissing(string? id)
    {
        return id is not null && DataMap.TryGetValue(id, out var BuildingTypeData) ? BuildingTypeData : MissingData;
    }

    public static BuildingTypeData? GetBuildingTypeOrNull(string? id)
    {
        return id is not null && DataMap.TryGetValue(id, out var BuildingTypeData) ? BuildingTypeData : null;
    }
}
