/*
 * Keeps one stat's CalculatedValue in step with its base value and its Guid-keyed modifiers: each
 * method here that changes either runs a full recalculation. Bounds and the starting base value
 * come from the stat's database entry.
 */
using System;
using System.Collections.Generic;
using Shared.Data;

namespace Shared.Models.Stats;

public class Stat
{
    public readonly string StatId;
    public float BaseValue;
    public float Additive;
    public float AdditiveMultiplier;
    public float BaseMultiplier;
    public float BonusMultiplier;
    public float Multiplier;
    public float CalculatedValue;
    public float MinValue;
    public float MaxValue;
    
    public readonly Dictionary<Guid, StatModifier> Modifiers = new ();

    public Stat(string statId)
    {
        var stat = EntityStatsDataBase.GetStatOrMissing(statId);
        StatId = stat.Id;
        MinValue = stat.MinValue;
        MaxValue = stat.MaxValue;
        if (MinValue > MaxValue)
        {
            throw new CandideStatsException($"{nameof(MinValue)} {MinValue} is larger than {nameof(MaxValue)} {MaxValue}");
        }

        SetBaseValue(stat.DefaultValue);
    }

    public void SetBaseValue(float val)
    {
        BaseValue = val;
        Recalculate();
    }

    public void SetStatModifier(Guid id, StatModifier modifier)
    {
        // An existing Guid is replaced, not stacked, so one source keeps one modifier on this
        // stat.
        Modifiers[id] = modifier;
        Recalculate();
    }

    public void SetStatModifiers(Dictionary<Guid, StatModifier> modifiers)
    {
        foreach (var (guid, modifier) in modifiers)
        {
            Modifiers[guid] = modifier;
        }
        Recalculate();
    }

    public void RemoveStatModifier(Guid id)
    {
        Modifiers.Remove(id);
        Recalculate();
    }
    
    public void Reset() {
        Modifiers.Clear();
        Recalculate();
    }

    private void Recalculate()
    {
        // Totals start at their neutral values, so with no modifiers the result is BaseValue; each
        // modifier's fields add onto them.
        Additive = 0;
        AdditiveMultiplier = 1;
        BaseMultiplier = 0;
        BonusMultiplier = 1;
        Multiplier = 1;
        foreach (var modifier in Modifiers.Values)
        {
            Additive += modifier.ModificationData.Additive;
            AdditiveMultiplier += modifier.ModificationData.AdditiveMultiplier;
            BaseMultiplier += modifier.ModificationData.BaseMultiplier;
            BonusMultiplier += modifier.ModificationData.BonusMultiplier;
            Multiplier += modifier.ModificationData.Multiplier;
        }

        // Example: BaseValue 10 and one modifier with Additive 5 and BaseMultiplier 0.5 give (10 +
        // (5 * 1 + 10 * 0.5) * 1) * 1 = 20.
        var floatValue = (BaseValue + (Additive * AdditiveMultiplier + BaseValue * BaseMultiplier) * BonusMultiplier) * Multiplier;
        // The result is clamped into MinValue..MaxValue, which the constructor checked are in
        // order.
        CalculatedValue = MathF.Max(MathF.Min(MaxValue, floatValue), MinValue);
    }
}
