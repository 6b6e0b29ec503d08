/*
 * Stores building definitions by id and resolves ids either to null or to a shared placeholder
 * when the id is null or not registered.
 */
using Shared.Models.Buildings;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

public static class BuildingDataBase
{
    public static readonly Dictionary<string, BuildingData> BuildingDataMap = new();
    /// <summary>
    /// Shared placeholder returned by GetBuildingOrMissing, so callers that must draw something get
    /// an object with an exterior map instead of null.
    /// </summary>
    public static readonly BuildingData MissingData = new ()
    {
        Id = "error:id_not_found",
        
        InteriorMap = null,
        ExteriorMap = "maps/buildings/playerhouse_1",
        BuildingTypeId = "missing",
    };

    public static void AddBuildings(List<BuildingData> constructionList)
    {
        foreach (BuildingData data in constructionList)
        {
            string id = data.Id;
            // A duplicate id is warned about but still overwrites the earlier entry, so the last
            // one loaded wins.
            if (BuildingDataMap.ContainsKey(id))
            {
                ServerWarningHelper.Warning($"Detected duplicate building id '{id}'.");
            }
            BuildingDataMap[id] = data;
        }
    }

    public static BuildingData GetBuildingOrMissing(string? id)
    {
        if (id != null && BuildingDataMap.TryGetValue(id, out BuildingData? data))
        {
            return data;
        }

        return MissingData;
    }
    
    public static BuildingData? GetBuildingOrNull(string? id)
    {
        if (id != null && BuildingDataMap.TryGetValue(id, out BuildingData? data))
        {
            return data;
        }

        return null;
    }
}
