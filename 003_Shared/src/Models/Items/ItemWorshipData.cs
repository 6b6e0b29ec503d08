/*
 * Links an item to a god id with a worship value, tier, multiplier and loot flag.
 */
namespace Shared.Models.Items;

public struct ItemWorshipData
{
    public string AssociatedGodId;
    public float Value;
    public float WorshipTier;
    public float ValueMultiplier;
    public bool IsValuableLoot;
}
