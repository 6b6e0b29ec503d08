/*
 * Internal favour setup record: ShortId and Name are required, alongside optional icon,
 * description, and ids for an unlock, an aura, a flag with two values, and a crafting recipe.
 */
namespace Shared.Data.Favour;

internal struct FavourSetupData
{
    public required string ShortId;
    public required string Name;
    public string Icon;
    public string Description;

    public string UnlocksId;
    public string AuraId;

    public string FlagId;
    public float FlagValue1;
    public float FlagValue2;

    public string PlayerCraftingRecipeId;
}
