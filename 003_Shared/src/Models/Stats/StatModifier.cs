/*
 * Pairs a modifier's type with its field deltas. The * operator scales only the deltas and keeps
 * Type; since the struct is passed by value, the caller's original is unchanged.
 */
namespace Shared.Models.Stats;

public struct StatModifier
{
    public StatModifierType Type;

    public StatModificationData ModificationData;

    public static StatModifier operator *(StatModifier a, float b)
    {
        a.ModificationData = new StatModificationData()
        {
            Additive = a.ModificationData.Additive * b,
            AdditiveMultiplier = a.ModificationData.AdditiveMultiplier * b,
            BaseMultiplier = a.ModificationData.BaseMultiplier * b,
            BonusMultiplier = a.ModificationData.BonusMultiplier * b,
            Multiplier = a.ModificationData.Multiplier * b,
        };
        return a;
    }
}
