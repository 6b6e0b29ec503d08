namespace Shared.Data;

/// <summary>
/// Player crafting recipes keyed by id; lookups fall back to a placeholder that crafts nothing.
/// </summary>
public static class ItemRecipeDataBase
{
    public static readonly Dictionary<string, ItemRecipe> ItemRecipeDataMap = new();

    public static readonly ItemRecipe MissingData = new() { Id = "error:id_not_found", CraftedItemId = "error:id_not_found", CraftedAmount = 0 };

    /// <summary>
    /// The first recipe of an id stays; a repeat is dropped.
    /// </summary>
    public static void AddRecipes(List<ItemRecipe> recipes)
    {
        foreach (var recipe in recipes)
        {
            ItemRecipeDataMap.TryAdd(recipe.Id, recipe);
        }
    }

    public static ItemRecipe GetItemRecipeOrMissing(string? id)
    {
        return id != null && ItemRecipeDataMap.TryGetValue(id, out var data) ? data : MissingData;
    }
}
