using Calratec.GameModels;
using Shared.Data;
using Tests.Shared;

namespace Tests.Calratec.Game;

[Collection(SharedDataCollection.Name)]
public class NewGameRecipesTests
{
    /// <summary>
    /// The bag's crafting list shows a new game's recipes by the items they make (torch:2's was a
    /// "Missing item").
    /// </summary>
    [Fact]
    public void EachRecipeANewGameKnowsMakesAnItemOfTheData()
    {
        GameState.SetupNewGameState();

        Assert.Contains("torch:2", GameState.ItemRecipes.Recipes.Select(recipe => recipe.Id));
        Assert.All(GameState.ItemRecipes.Recipes, recipe => Assert.NotNull(ItemDataBase.GetItemDataOrNull(recipe.CraftedItemId)));
    }
}
