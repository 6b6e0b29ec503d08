/*
 * Stores work recipes in a static map keyed by id. AddRecipes turns any non-null name and
 * description into id-based text keys and warns on duplicate ids. Lookups return null or the
 * shared MissingData, and neither logs a warning.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Shared.Data.DataModels;
using Shared.Text;

namespace Shared.Data;

public static class WorkRecipeDataBase
{
    public const string SuffixName = "*work_recipe:name";
    public const string SuffixDescription = "*work_recipe:description";


    public static readonly Dictionary<string, WorkRecipeModel> DataMap = new Dictionary<string, WorkRecipeModel>();
    public static readonly WorkRecipeModel MissingData = new WorkRecipeModel
    {
        Id = "error:id_not_found",
        Name = "Invalid id",
        Icon = "error",
    };


    public static void AddRecipes(List<WorkRecipeModel> recipes)
    {
        foreach (WorkRecipeModel data in recipes)
        {
            var id = data.Id;
            
            // Null texts stay null, while id "plank" with a name gets the name
            // "plank*work_recipe:name".
            if (data.Name != null)
                data.Name = data.Id + SuffixName;
                
            if (data.Description != null)
                data.Description = data.Id + SuffixDescription;
                
            // When an id is duplicated, the first recipe stays and the later one is discarded.
            if (!DataMap.TryAdd(id, data))
            {
                ServerWarningHelper.Warning($"Detected duplicate recipes for recipe id '{id}'.");
            }
        }
    }
    
    public static WorkRecipeModel GetRecipeOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out WorkRecipeModel? settings))
            return settings;

        // Unlike the shop, skill and spell fallbacks, this logs no warning, and every caller
        // receives this same shared instance.
        return MissingData;
    }
    
    public static WorkRecipeModel? GetRecipeOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out WorkRecipeModel? settings))
            return settings;

        return null;
    }
}
