/*
 * Field deltas for one stat modifier. Stat adds these onto running totals, so a Multiplier of 0.1
 * here raises that stat's Multiplier from 1 to 1.1.
 */
namespace Shared.Models.Stats;

public struct StatModificationData
{
    public float Additive;
    public float AdditiveMultiplier; // If AdditiveMultiplier == 0, additive amount counts as is
    public float BaseMultiplier; // If BaseMultiplier == 0, base stat amount counts as is

    public float BonusMultiplier;
    public float Multiplier;

    public void Add(StatModificationData data)
    {
        Additive += data.Additive;
        AdditiveMultiplier += data.AdditiveMultiplier;
        BaseMultiplier += data.BaseMultiplier;
        BonusMultiplier += data.BonusMultiplier;
        Multiplier += data.Multiplier;
    }

    public bool IsEmpty() =>
        Additive == 0f &&
        AdditiveMultiplier == 0f &&
        BaseMultiplier == 0f &&
        BonusMultiplier == 0f &&
        Multiplier == 0f;

    /// <summary>
    /// Scales every field, as used for stack counts: scaling Additive 3 and Multiplier 0.1 by 2
    /// gives 6 and 0.2; scaling by 0 yields a value for which IsEmpty is true.
    /// </summary>
    public static StatModificationData operator *(StatModificationData a, float b)
    {
        return new StatModificationData()
        {
            Additive = a.Additive * b,
            AdditiveMultiplier = a.AdditiveMultiplier * b,
            BaseMultiplier = a.BaseMultiplier * b,
            BonusMultiplier = a.BonusMultiplier * b,
            Multiplier = a.Multiplier * b,
        };
    }
}
