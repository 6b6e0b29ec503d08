/*
 * Integer tiers from 0 to 6; Exceptional, Cheat and Quest all equal 6, so the number alone cannot
 * tell them apart.
 */
namespace Shared.Models.Items;

public static class ItemTier
{
    public const int Trash = 0;
    public const int Common = 1;
    public const int Uncommon = 2;
    public const int Rare = 3;
    public const int Epic = 4;
    public const int Legendary = 5;
    public const int Exceptional = 6;
    public const int Cheat = 6;
    public const int Quest = 6;
}
