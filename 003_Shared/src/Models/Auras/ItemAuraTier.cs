namespace Shared.Models.Auras;

/// <summary>
/// Quality tiers of item auras, ordered from worst to best.
/// </summary>
public enum ItemAuraTier
{
    VeryBad,
    Bad,
    Normal,
    Good,
    Great,
    Master,

    // The same six tiers under the names that the recipe and drop tables use.
    Weak = VeryBad, Refined = Bad, Superior = Good, Exquisite = Great, Best = Master,
    Common = Good, Uncommon = Great, Rare = Master,
    Damaged = Bad, Tier2 = Normal, Tier3 = Great, Maximum = Master,
}
