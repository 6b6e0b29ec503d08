using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.Helpers;
using Shared.Data;
using Shared.Data.DataModels;
using Tests.Shared;

namespace Tests.Calratec.UI;

[Collection(SharedDataCollection.Name)]
public class RecipeFilterTests
{
    private static WorkRecipeModel RecipeMaking(string craftedId) =>
        WorkRecipeDataBase.DataMap.Values.First(recipe => recipe.Output.CraftedId == craftedId);

    [Fact]
    public void TheJobWindowsCategoriesSortARecipeByTheItemItMakesAndPassNoOtherOutput()
    {
        WorkRecipeFilter[] categories =
        [
            ItemWorkRecipeFilterHelper.WeaponItemFilter, ItemWorkRecipeFilterHelper.ArmorItemFilter,
            ItemWorkRecipeFilterHelper.ToolItemFilter, ItemWorkRecipeFilterHelper.NonEquipableFilter,
        ];
        string[] Categories(WorkRecipeModel recipe) =>
            categories.Where(filter => filter.SatisfiesFilter(recipe)).Select(filter => filter.Name.Id).ToArray();

        Assert.Equal(["Job_Recipes_Category_Weapons"], Categories(RecipeMaking("weapon:copper:sword")));
        Assert.Equal(["Job_Recipes_Category_Misc"], Categories(RecipeMaking("material:copper_bar")));
        Assert.Equal(["Job_Recipes_Category_Armor"], Categories(RecipeMaking("armor:copper:chest")));

        // A recipe that makes no item is in no item category, while the first tab passes everything.
        var unlock = WorkRecipeDataBase.DataMap.Values.First(recipe => recipe.Output.Type == WorkOrderType.RewardUnlock);
        Assert.Empty(Categories(unlock));
        Assert.True(WorkRecipeFilterHelper.AllPassFilter.SatisfiesFilter(unlock));
    }
}
