/*
 * Recipe filter whose base SatisfiesFilter accepts every recipe, plus a shared all-recipes
 * instance; SatisfiesFilter is virtual, so subclasses can narrow it.
 */
namespace Calratec.CalratecUI.Helpers;

public static class WorkRecipeFilterHelper
{
    public static readonly WorkRecipeFilter AllPassFilter = new()
    {
        Name = "Job_Recipes_Category_All",
        IconId = "ui:yes",
    };
}

public class WorkRecipeFilter
{
    public required string IconId;
    public required Shared.Text.StringId Name;

    public virtual bool SatisfiesFilter(Shared.Data.DataModels.WorkRecipeModel workRecipe)
    {
        return true;
    }
}
