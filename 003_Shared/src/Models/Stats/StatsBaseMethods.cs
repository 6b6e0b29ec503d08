using System;
using System.Collections.Generic;

namespace Shared.Models.Stats;

public static class StatsBaseMethods
{
    /// <summary>
    /// A stat missing from calculatedStats is created first, with its database default, and then
    /// given the new base value.
    /// </summary>
    internal static void SetBaseStats(Dictionary<string, Stat> calculatedStats, Dictionary<string, float> baseValueStats, Dictionary<string, float> stats)
    {
        foreach (var (stat, value) in stats)
        {
            if (!calculatedStats.TryGetValue(stat, out var currentStat))
            {
                currentStat = new Stat(stat);
                calculatedStats[stat] = currentStat;
            }

            currentStat.SetBaseValue(value);
            baseValueStats[stat] = value;
        }
    }

    /// <summary>
    /// Gets the calculated value of a <paramref name="statId"/>. This includes bonuses and multipliers.
    /// This should be the method used when we want the result of an action.
    /// DO NOT USE for showing in the UI.
    /// </summary>
    internal static float Get(Dictionary<string, Stat> calculatedStats, string statId)
    {
        // Reading a missing stat creates it with its default value and stores it, so Get changes
        // the dictionary.
        if (!calculatedStats.TryGetValue(statId, out var stat))
        {
            stat = new Stat(statId);
            calculatedStats[statId] = stat;
        }

        return stat.CalculatedValue;
    }

    /// <summary>
    /// Unlike Get, a missing stat is neither created nor stored; it reports 0 and false.
    /// </summary>
    public static bool TryGet(Dictionary<string, Stat> calculatedStats, string statId, out float statValue)
    {
        if (calculatedStats.TryGetValue(statId, out var value))
        {
            statValue = value.CalculatedValue;
            return true;
        }

        statValue = 0f;
        return false;
    }

    internal static void ResetModifiers(Dictionary<string, Stat> calculatedStats)
    {
        // Removes every modifier but keeps base values.
        foreach (var (_, stat) in calculatedStats)
        {
            stat.Reset();
        }
    }

    /// <summary>
    /// This gives equipment stats.
    /// </summary>
    /// <param name="modifierId">The GUID of the item that is applied, so that we can have for example AdventurerTier1Boots and AdventurerTier1Helmet give different but same-type stat bonuses on two separate items</param>
    /// <param name="calculatedStats">Dictionary to modify</param>
    /// <param name="stats">Stats that should be copied</param>
    /// <param name="stackAmount">Number of item/auras that are on us.</param>
    /// <param name="type">The ModifierType of this modification</param>
    internal static void AddStatModifiers(Dictionary<string, Stat> calculatedStats, Guid modifierId, Dictionary<string, StatModificationData> stats, int stackAmount, StatModifierType type)
    {
        foreach (var (statId, stat) in stats)
        {
            if (!calculatedStats.TryGetValue(statId, out var value))
            {
                value = new Stat(statId);
                calculatedStats[statId] = value;
            }

            // Multiplies by stackAmount here, so passing the same Guid again with a new stack
            // count replaces the old contribution instead of adding to it.
            value.SetStatModifier(modifierId, new StatModifier { ModificationData = stat * stackAmount, Type = type });
        }
    }

    public static void CopyModifiers(Dictionary<string, Stat> targetStats, Dictionary<string, Stat> secondStats)
    {
        foreach (var (statId, stat) in secondStats)
        {
            if (!targetStats.TryGetValue(statId, out var value))
            {
                value = new Stat(statId);
                targetStats[statId] = value;
            }     

            // Modifiers are added over the target's existing ones; the same Guid replaces and
            // other Guids stay.
            value.SetStatModifiers(stat.Modifiers);
        }
    }

    public static void AddModifier(Dictionary<string, Stat> targetStats, Guid modifierId, string statId, StatModifier modifier)
    {
        if (!targetStats.TryGetValue(statId, out var value))
        {
            value = new Stat(statId);
            targetStats[statId] = value;
        }     

        value.SetStatModifier(modifierId, modifier);
    }
}
