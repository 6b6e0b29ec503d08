using Shared.Data;
using Shared.Models.Items;

namespace Calratec.GameModels.Models.Items;

/// <summary>
/// The item recipes the local player knows, in the order they were added.
/// </summary>
public class ItemRecipes
{
    public readonly List<ItemRecipe> Recipes = new();

    public void Add(string recipeId)
    {
        Recipes.Add(ItemRecipeDataBase.GetItemRecipeOrMissing(recipeId));
    }
}
