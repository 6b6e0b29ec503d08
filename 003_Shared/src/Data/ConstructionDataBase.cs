/*
 * Holds construction definitions in two static maps: one by id, and one from the id named in
 * UpgradeForId to every construction that upgrades it. AddConstructions checks each model's areas,
 * rewrites its text fields to keys built from the id and fills both maps, while Clear empties both
 * so a reload starts fresh. Lookups resolve an id to the model, null or a shared placeholder, and
 * GetConstructionsWithBaseId groups models sharing the id text before the first colon.
 */
using Shared.Models.Construction;
using DorleZa.Shared.Helpers;
using Shared.Text;

namespace Shared.Data;

public static class ConstructionDataBase
{
    public const string SuffixName = "*construction:name";
    public const string SuffixDescription = "*construction:description";
    
    public static readonly Dictionary<string, ConstructionModel> DataMap = new();
    /// <summary>
    /// Filled only by AddConstructions; the lists here are handed out directly by the upgrade
    /// getters.
    /// </summary>
    public static readonly Dictionary<string, List<ConstructionModel>> UpgradeMap = new();

    public static readonly ConstructionModel MissingData = new ()
    {
        Id = "error:id_not_found",

        Name = "Invalid id",
        Description = "Could not find a construction with this id",
        IconId = "sam",

        UpgradeLevel = 0,
        RequiredConstructionProgress = 0,
        ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
        
        ConstructionSpaceInfo = new ()
        {
            Areas = [new ConstructionTileArea()
            {
                TileBounds = new (0, 0, 3, 3),
            }],
        },
    };

    public static void Clear()
    {
        DataMap.Clear();
        UpgradeMap.Clear();
    }

    public static void AddConstructions(List<ConstructionModel> constructionList)
    {
        foreach (ConstructionModel data in constructionList)
        {
            string id = data.Id;
            // A duplicate id warns and, if it passes the checks below, replaces the earlier entry.
            if (DataMap.ContainsKey(id))
            {
                ServerWarningHelper.Warning($"Detected duplicate construction id '{id}'.");
            }

            // Thrown before the model is stored, so a construction with no areas, or no structural
            // area, stops loading at that entry while those before it remain registered.
            if (data.ConstructionSpaceInfo.Areas.Length == 0)
            {
                throw new Exception($"Construction {id} is missing an area.");
            }
            
            bool hasMain = false;
            foreach (var area in data.ConstructionSpaceInfo.Areas)
            {
                if (!area.IsNotStructure)
                {
                    hasMain = true;
                    break;
                }
            } 
            
            if (!hasMain)
            {
                throw new Exception($"Construction {id} does not have a main area.");
            }
            
            // Name is always rewritten; Description only when one was loaded, so a null
            // description stays null.
            data.Name = data.Id + SuffixName;
            if (data.Description.HasValue)
            {
                data.Description = data.Id + SuffixDescription;
            }

            DataMap[id] = data;

            // A blank or whitespace UpgradeForId means the construction upgrades nothing and goes
            // into DataMap only.
            if (!string.IsNullOrWhiteSpace(data.UpgradeForId))
            {
                if (UpgradeMap.TryGetValue(data.UpgradeForId, out var list))
                {
                    list.Add(data);
                }
                else
                {
                    // The first upgrade for a target creates its list; later ones append in load
                    // order.
                    UpgradeMap[data.UpgradeForId] = [data];
                }
            }
        }
    }

    public static ConstructionModel GetConstructionOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out ConstructionModel? data))
        {
            return data;
        }

        return MissingData;
    }
    
    public static ConstructionModel? GetConstructionOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out ConstructionModel? data))
        {
            return data;
        }

        return null;
    }

    /// <summary>
    /// Gets all constructions whose ID begins with the same segment. For example, if <c>sortByUpgradeLevel</c> is <c>true</c>, then input ID <c>'bridge'</c> would return IDs <c>['bridge', 'bridge:1', 'bridge:2', 'bridge:3']</c> in that order
    /// </summary>
    /// <param name="baseId">The string ID to search on</param>
    /// <param name="sortByUpgradeLevel">If returned constructions should be sorted by their upgrade level</param>
    public static ConstructionModel[] GetConstructionsWithBaseId(string baseId, bool sortByUpgradeLevel)
    {
        List<ConstructionModel> constructionModels = new();
        foreach (ConstructionModel constructionModel in DataMap.Values)
        {
            // Text before the first colon, e.g. "bridge:2" gives "bridge"; an id without a colon
            // is compared whole.
            string id = constructionModel.Id.Split(':')[0];
            if (id == baseId)
            {
                constructionModels.Add(constructionModel);
            }
        }

        if (constructionModels.Count == 0)
        {
            return [];
        }
        
        if (!sortByUpgradeLevel)
        {
            return constructionModels.ToArray();
        }

        ConstructionModel[] sorted = new ConstructionModel[constructionModels.Count];
        // Selection sort: each pass takes the lowest UpgradeLevel left and removes it, so i
        // advances inside the body. Levels [2, 0, 1] come out as 0, 1, 2; with strict < a tie
        // keeps whichever comes first in the remaining list.
        for (int i = 0; i < sorted.Length;)
        {
            // find the lowest upgrade level id
            ConstructionModel best = constructionModels[0];
            foreach (ConstructionModel constructionModel in constructionModels)
            {
                if (constructionModel.UpgradeLevel < best.UpgradeLevel)
                {
                    best = constructionModel;
                }
            }

            sorted[i++] = best;
            constructionModels.Remove(best);
        }

        return sorted;
    }

    public static List<ConstructionModel> GetUpgradesForBuilding(string buildingId)
    {
        if (UpgradeMap.TryGetValue(buildingId, out var list))
        {
            // Returns the stored list itself, so changes by the caller alter the map; a miss gives
            // a new empty list each call.
            return list;
        }

        return new List<ConstructionModel>();
    }
    
    /// <summary>
    /// Reads the same UpgradeMap as GetUpgradesForBuilding, so building and decoration ids share
    /// one key space.
    /// </summary>
    public static List<ConstructionModel> GetUpgradesForDecoration(string decorationId)
    {
        if (UpgradeMap.TryGetValue(decorationId, out var list))
        {
            return list;
        }

        return new List<ConstructionModel>();
    }
}
