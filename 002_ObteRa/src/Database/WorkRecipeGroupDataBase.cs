/*
 * Defines a recipe group as an Id plus an array of recipe ids, and stores groups in one static
 * map. AddRecipeGroups keeps the first group for a repeated Id and reports a warning for the rest.
 * Lookups return either the shared MissingData group or null for a null or unknown id.
 */
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public class WorkRecipeGroupData
{
    public required string Id;
    public required string[] RecipeIds;
}

public static class WorkRecipeGroupDataBase
{
    public static readonly Dictionary<string, WorkRecipeGroupData> DataMap = new();
        
    /// <summary>
    /// Its empty RecipeIds array lets callers loop over a missing group without a null check. Every
    /// miss returns this same instance, so any change to it is seen by all of them.
    /// </summary>
    public static readonly WorkRecipeGroupData MissingData = new WorkRecipeGroupData()
    {
        Id = "error:id_not_found", RecipeIds = Array.Empty<string>()
    };

    public static void AddRecipeGroups(List<WorkRecipeGroupData> recipes)
    {
        foreach (var recipeGroup in recipes)
        {
            var id = recipeGroup.Id;
            if (!DataMap.TryAdd(id, recipeGroup))
                ServerWarningHelper.Warning($"Detected duplicate recipe groups for recipe group id '{id}'.");
        }
    }
        
    public static WorkRecipeGroupData GetRecipesOrMissing(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out var data))
        {
            return data;
        }
        return MissingData;
    }

    public static WorkRecipeGroupData? GetRecipesOrNull(string? id)
    {
        if (id != null && DataMap.TryGetValue(id, out var data))
        {
            return data;
        }
        return null;
    }
}
