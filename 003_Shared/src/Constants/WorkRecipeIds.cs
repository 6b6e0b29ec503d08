/*
 * Recipe ids in the form "recipe:<product>:dolium", so all five name dolium recipes that differ
 * only in their product.
 */
namespace Shared.Constants;

public static class WorkRecipeIds
{
    public const string BeerDoliumRecipe = "recipe:beer:dolium";
    public const string OliveOilDoliumRecipe = "recipe:olive_oil:dolium";
    public const string GarumDoliumRecipe = "recipe:garum:dolium";
    public const string WineDoliumRecipe = "recipe:wine:dolium";
    public const string MeadDoliumRecipe = "recipe:mead:dolium";
}
