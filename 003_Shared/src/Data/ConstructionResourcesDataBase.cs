/*
 * Stores construction resource definitions by id, rewriting their name and description to keys
 * built from the id, and resolves ids to the resource, null or a shared placeholder.
 */
using Shared.Models.Construction;
using DorleZa.Shared.Helpers;

namespace Shared.Data;

public static class ConstructionResourcesDataBase
{
    public const string SuffixName = "*resource:name";
    public const string SuffixDescription = "*resource:description";

    public static readonly Dictionary<string, ConstructionResourceDataModel> DataMap = new();
    public static readonly ConstructionResourceDataModel MissingData = new ()
    {
        Id = "error:id_not_found",

        Name = "Invalid id",
        Description = "Could not find a construction material with this id",
        Icon = "bjorn",

        EntityFrame = 0
    };

    public static void AddConstructionMaterials(List<ConstructionResourceDataModel> constructionMaterialsList)
    {
        foreach (var entry in constructionMaterialsList)
        {
            var data = entry;
            // Both fields are always replaced, e.g. id "wood" gets "wood*resource:name" and
            // "wood*resource:description", unlike constructions where a null description is kept.
            data.Name = data.Id + SuffixName;
            data.Description = data.Id + SuffixDescription;
            // On a duplicate id the first resource stays and the later one is only warned about.
            if (!DataMap.TryAdd(data.Id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate construction material id '{data.Id}'.");
            }
        }
    }

    /// <summary>
    /// Never returns null: a null or unknown id gives MissingData.
    /// </summary>
    public static ConstructionResourceDataModel GetConstructionResourceOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out var data))
        {
            return data;
        }

        return MissingData;
    }
    

    public static ConstructionResourceDataModel? GetConstructionResourceOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out var data))
        {
            return data;
        }

        return null;
    }
}
