using Shared.Models.Items;

namespace Shared.Data;

/// <summary>
/// A player crafting recipe: the ingredients it uses up and the item (and how many) it makes,
/// optionally only at a crafting station.
/// </summary>
public class ItemRecipe
{
    public required string Id;
    public required string CraftedItemId;
    public int CraftedAmount = 1;
    public ItemAmount[] ItemsAmounts = [];
    public string? RequiredCraftingStation;
}
