/*
 * Holds one citizen's stats as a dictionary of Stat objects plus a saved map of base values, and
 * routes reads and modifier changes through StatsBaseMethods. The public SetBaseStats sets base
 * values, adds a per-stat variance and records the result, and after a load OnLoad feeds the
 * recorded values back in. Hunger and happiness modifiers are filed under fixed ids from
 * CitizenHelper, building modifiers are copied over, and auras are added by instance id. The two
 * Tick methods turn the efficiency and expertise stats into per-tick work values.
 */
using System;
using DorleZa.Shared.Serialization.Attributes;
using Shared.Models.Stats;
using System.Collections.Generic;
using System.Linq;
using Shared.Helpers;
using Shared.Models.Auras;

namespace Shared.Models.Stats;

public struct CitizenStats
{
    [Unmanaged]
    public Dictionary<string, Stat> Stats;

    // baseValue saved each time it was set. Included in save/load
    private Dictionary<string, float> _baseValues;

    private void SetBaseStats(Dictionary<string, float> stats)
    {
        if (Stats is null)
            Stats = new();

        if (_baseValues is null)
        {
            _baseValues = [];
        }

        StatsBaseMethods.SetBaseStats(Stats, _baseValues, stats);
    }
    
    public void SetBaseStats(
        Dictionary<string, float> stats,
        IEnumerable<(string id, float variance)> baseVariance)
    {
        if (Stats is null)
            Stats = new();

        if (_baseValues is null)
            _baseValues = [];
        
        StatsBaseMethods.SetBaseStats(Stats, _baseValues, stats);

        // A stat still missing after the base values are set is created here, then its base is
        // raised by variance. The sum is written to _baseValues, so OnLoad, which goes through the
        // private overload without variances, restores the varied value instead of adding the
        // variance again.
        foreach (var (id, variance) in baseVariance)
        {
            if (!Stats.TryGetValue(id, out var stat))
            {
                stat = new Stat(id);
                Stats[id] = stat;
            }
        
            float newValue = stat.BaseValue + variance;
            _baseValues[id] = newValue;
            stat.SetBaseValue(newValue);
        }
    }

    // Restores base stats when citizen is loading from a save file
    public void OnLoad()
    {
        SetBaseStats(_baseValues);
    }

    public float Get(string statId)
    {
        return StatsBaseMethods.Get(Stats, statId);
    }
    
    public bool TryGet(string statId, out float statValue)
    {
        return StatsBaseMethods.TryGet(Stats, statId, out statValue);
    }

    public void ResetModifiers()
    {
        StatsBaseMethods.ResetModifiers(Stats);
    }

    public float GetJobProgressTick()
    {
        var efficiencyValue = this.Get("Citizen_Efficiency");
        // Progress grows linearly below 10 and logarithmically above it, and the two meet at 1.0:
        // efficiency 5 gives 0.5, 10 gives 1, 20 gives 2 and 40 gives 3.
        if (efficiencyValue < 10.0f)
            return efficiencyValue / 10.0f;
        return 1.0f + MathF.Log2(this.Get("Citizen_Efficiency") / 10.0f);
    }

    public float GetJobQualityValueTick()
    {
        return this.Get("Citizen_Expertise");
    }

    public void AddBuildingStats(Dictionary<string, Stat> buildingCitizenStats)
    {
        StatsBaseMethods.CopyModifiers(Stats, buildingCitizenStats);
    }

    public void AddHungerStats((string id, StatModifier)[] hungerStatModifiers)
    {
        foreach (var (id, modifier) in hungerStatModifiers)
        {
            StatsBaseMethods.AddModifier(Stats, CitizenHelper.HungerModifiersId, id, modifier);
        }
    }
    
    public void AddHappinessStats((string id, StatModifier)[] happinessStatModifiers)
    {
        foreach (var (id, modifier) in happinessStatModifiers)
        {
            StatsBaseMethods.AddModifier(Stats, CitizenHelper.HappinessModifiersId, id, modifier);
        }
    }
    
    public void AddAuraStats(Guid auraInstanceId, CitizenAuraModel auraModel)
    {
        // Maps the aura's own type to a modifier type; any type not listed falls back to Aura.
        var type = auraModel.Type switch
        {
            CitizenAuraType.Trait => StatModifierType.Traits,
            CitizenAuraType.Loyalty => StatModifierType.Loyalty,
            CitizenAuraType.Food => StatModifierType.Food,
            CitizenAuraType.Gift => StatModifierType.Gift,
            _ => StatModifierType.Aura
        };
        StatsBaseMethods.AddStatModifiers(Stats, auraInstanceId, auraModel.Stats, 1, type);
    }

    /// <summary>
    /// Unlike the overload above, lets the caller choose the modifier type and stack amount.
    /// </summary>
    public void AddAuraStats(
        Guid instanceId,
        Dictionary<string, StatModificationData> stats,
        StatModifierType type,
        int stackAmount = 1)
    {
        StatsBaseMethods.AddStatModifiers(Stats, instanceId, stats, stackAmount, type);
    }
}
