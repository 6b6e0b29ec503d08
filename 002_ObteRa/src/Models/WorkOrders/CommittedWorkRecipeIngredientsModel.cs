using Shared.Models.Items;

namespace ObteRa.Models.WorkOrders;

/// <summary>
/// The items committed for a work recipe
/// </summary>
public struct CommittedWorkRecipeIngredientsModel
{
    public required ItemAmount[] ItemIngredients;
    public required ResourceAmount[] ResourceAmounts;
    /// <summary>
    /// Money stays zero when the recipe commits no money.
    /// </summary>
    public int Money;


}
