/*
 * Checks the job window's recipe categories and its recipes column. The first test runs four item
 * filters over recipes chosen by what they make. It expects each item recipe to land in exactly
 * one category, named by its localisation id. It expects an unlock recipe in none, while the
 * all-pass filter still accepts it. The second test sets the middle column's state before and
 * after its job gets a citizen. It checks that row 1 of the column's grid then holds only the
 * recipes control. The job context and the texture are reset in finally.
 */
using System.Runtime.CompilerServices;
using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.JobUiNew;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls;
using Calratec.GameModels;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer.Models;
using DorleZa.Shared;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.Calratec.UI;

[Collection(SharedDataCollection.Name)]
public class RecipeFilterTests
{
    /// <summary>
    /// First throws if no recipe makes the given item.
    /// </summary>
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
        // Returns the names of the filters that pass the recipe, in the order of the categories
        // array.
        string[] Categories(WorkRecipeModel recipe) =>
            categories.Where(filter => filter.SatisfiesFilter(recipe)).Select(filter => filter.Name.Id).ToArray();

        Assert.Equal(["Job_Recipes_Category_Weapons"], Categories(RecipeMaking("weapon:copper:sword")));
        // A copper bar is no weapon, armour or tool, so only the non-equipable filter takes it,
        // under the Misc name.
        Assert.Equal(["Job_Recipes_Category_Misc"], Categories(RecipeMaking("material:copper_bar")));
        Assert.Equal(["Job_Recipes_Category_Armor"], Categories(RecipeMaking("armor:copper:chest")));

        // A recipe that makes no item is in no item category, while the first tab passes everything.
        var unlock = WorkRecipeDataBase.DataMap.Values.First(recipe => recipe.Output.Type == WorkOrderType.RewardUnlock);
        Assert.Empty(Categories(unlock));
        Assert.True(WorkRecipeFilterHelper.AllPassFilter.SatisfiesFilter(unlock));
    }

    /// <summary>
    /// The job window's middle column shows its recipes once its job has a citizen: the empty
    /// control that stood for none is taken out of their row (it stayed over them).
    /// </summary>
    [Fact]
    public void TheJobWindowsRecipesShowOnceItsJobHasACitizen()
    {
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        FontManager.Initialize();
        // The column is built with a local player character whose model is empty.
        GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = new PlayerCharacterModel() };
        JobUiContext.Activate(Guid.NewGuid());
        try
        {
            var middle = new JobMiddleUserControl();
            var recipes = new JobRecipesState { Recipes = [], Filters = [WorkRecipeFilterHelper.AllPassFilter] };
            // The first call has no citizen yet, so the control that stands for none is put in
            // place.
            middle.SetState(recipes, null, null);
            JobUiContext.State.CitizenId = Guid.NewGuid();
            // The same state is set again once the job context has a citizen id.
            middle.SetState(recipes, null, null);
            // Single throws unless the column has exactly one child, a CandideGrid.
            var row1 = ((CandideGrid)middle.ChildrenEnumerable.Single()).ChildrenEnumerable.Where(child => child.GridRow == 1);
            // Assert.Single also fails if the empty control is still in row 1 beside the recipes.
            Assert.IsType<MiddleRecipesUserControl>(Assert.Single(row1));
        }
        finally
        {
            JobUiContext.Deactivate();
            Content.DefaultTexture = null;
        }
    }
}
