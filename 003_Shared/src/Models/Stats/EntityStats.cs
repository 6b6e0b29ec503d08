using System;
using System.Collections.Generic;
using DorleZa.Shared.Serialization.Attributes;
using Shared.Combat;
using Shared.Data;

namespace Shared.Models.Stats;

/// <summary>
/// Value-type struct: copies share the same Stats and _baseValues dictionaries, so a change through
/// one copy shows in all of them.
/// </summary>
public struct EntityStats
{
    // Stat ids under the names that callers take with nameof.
    public const string Armor = StatId.Armor, CritChance = StatId.CritChance, CritDamage = StatId.CritDamage,
        KnockbackResistance = StatId.KnockbackResistance, LightSource = StatId.LightSource, MovementSpeed = StatId.MovementSpeed,
        SiegeDamageTakenModifier = StatId.SiegeDamageTakenModifier;

    [Unmanaged]
    public Dictionary<string, Stat> Stats;
    /// <summary>
    /// Raw base values kept apart from Stats so OnLoad can rebuild every Stat from them after JSON
    /// loading.
    /// </summary>
    private Dictionary<string, float> _baseValues;

    /// <summary>
    /// Set the base stats. This method should be called whenever we set the base stats
    /// and need to guarantee that the values are loaded correctly.
    /// </summary>
    /// <param name="stats">Stats to set base</param>
    public void SetBaseStats(Dictionary<string, float> stats)
    {
        // Both dictionaries are created lazily here, so this is the call that makes a
        // default-constructed struct usable.
        Stats ??= new Dictionary<string, Stat>();
        _baseValues ??= new Dictionary<string, float>();
        StatsBaseMethods.SetBaseStats(Stats, _baseValues, stats);
    }
    
    /// <summary>
    /// Set a specific base stat
    /// </summary>
    /// <param name="key">Id of the stat</param>
    /// <param name="value">New base value</param>
    public void SetBaseStat(string key, float value)
    {
        // Needs SetBaseStats or OnLoad to have run first; on a fresh struct both dictionaries are
        // null and this throws.
        _baseValues[key] = value;
        if (Stats.TryGetValue(key, out var baseStat))
        {
            baseStat.SetBaseValue(value);
            return;
        }
        var newStat = new Stat(key);
        newStat.SetBaseValue(value);
        Stats.Add(key, newStat);
    }

    /// <summary>
    /// Called when this struct has been loaded from a JSON. Should not be called otherwise
    /// </summary>
    public void OnLoad()
    {
        // Passes _baseValues as both the target and the source; SetBaseStats only overwrites
        // values during the loop, so the key set never changes mid-enumeration. A struct loaded
        // without base values (a template's) starts with none.
        SetBaseStats(_baseValues ??= new Dictionary<string, float>());
    }

    /// <inheritdoc cref="StatsBaseMethods.Get"/>
    public float Get(string statId)
    {
        return StatsBaseMethods.Get(Stats, statId);
    }

    /// <inheritdoc cref="StatsBaseMethods.TryGet"/>
    public bool TryGet(string statId, out float statValue)
    {
        return StatsBaseMethods.TryGet(Stats, statId, out statValue);
    }

    /// <summary>
    /// Reset all the stat modifications (equipment, auras etc...)
    /// </summary>
    public void ResetModifiers()
    {
        StatsBaseMethods.ResetModifiers(Stats);
    }

    /// <summary>
    /// Do resist calculations. This method may modify the damage argument
    /// </summary>
    /// <param name="damage">An damage types array containing damage to apply</param>
    /// <param name="armorPiercing">Ignore this percentage of armor, 0==0% 1==100%</param>
    public void DoResistCalculations_Destructive(DamageTypesArray damage, DamageTypesArray resists, float armorPiercing)
    {
        // Armor covers indices 1 to 3 and MagicResistance covers 4 to 8; index 0 gets no flat
        // reduction. This step must run before the percentage resists, which then work on the
        // reduced damage.
        ApplyArmorReduction("Armor", damage, resists, armorPiercing, 1, 4);
        ApplyArmorReduction("MagicResistance", damage, resists, armorPiercing, 4, 9);

        // Percentage resists. Each one scales the damage left after armor, e.g. 10 left at 0.25
        // resist gives 2.5 resisted and 7.5 dealt.
        for (int i = 0; i < 9; i++)
        {
            float resist, reduction;
            resist = i switch
            {
                0 => Get("TrueResistance"),
                1 => Get("SlashingResistance"),
                2 => Get("PiercingResistance"),
                3 => Get("BludgeoningResistance"),
                4 => Get("PyroResistance"),
                5 => Get("ChloroResistance"),
                6 => Get("AquaResistance"),
                7 => Get("CosmoResistance"),
                8 => Get("NecroResistance"),
                _ => 0
            };
            
            // This is to not divide by 0
            if (resist == 0)
                continue;
            
            reduction = damage[i] * resist;
            // Overwrites the armor amount ApplyArmorReduction stored for this index, so afterwards
            // resists holds only the percentage part wherever resist is non-zero.
            resists[i] = reduction;
            damage[i] -= reduction;
        }

        // Totals that end between 0 and 1 are scaled so the sum comes to exactly 1, e.g. 0.25
        // becomes 1 and each type is multiplied by 4.
        var totalDamage = damage.GetTotalDamage();
        
        // If the damage is bigger than 0, but smaller than 1 we scale it up.
        if (totalDamage is  < 1 and > 0)
        {
            for (var i = 0; i < damage.Length; i++)
            {
                var oldDamage = damage[i];
                
                // We scale every damage in the array
                damage[i] *= 1 / totalDamage;
                
                // We update the resist to reflect the reduction in damage.
                resists[i] -= damage[i] - oldDamage;
            }

            // The zero-total fallback below is skipped once a scaled total has been produced.
            return;
        }
        
        // In some weird scenario, the total damage could be 0 after all the calcs
        if (totalDamage == 0f)
        {
            // Find the damage type with the highest amount of resistance
            // This data is to be used for damage numbers to show what 
            // type of resist was used
            var highestMitigatedDamageTypeIndex = 0;
            // On a tie the lowest index wins. When every resist is 0, index 0 receives the forced
            // 1 damage.
            for (var i = 1; i < resists.Length; i++)
            {
                if (resists[i] > resists[highestMitigatedDamageTypeIndex])
                    highestMitigatedDamageTypeIndex = i;
            }

            // Setting the damage to 1
            damage[highestMitigatedDamageTypeIndex] = 1;
            // Keeps resist and damage consistent after 1 point of damage is forced onto the chosen
            // type.
            resists[highestMitigatedDamageTypeIndex] -= 1;
        }
    }

    /// <summary>
    /// Applies armor-based damage reduction for a specified range of damage types in an array.
    /// </summary>
    /// <param name="armorStatId">The stat identifier used to retrieve the armor value.</param>
    /// <param name="damage">An array containing the initial damage values for each damage type in <see cref="DamageType"/>.</param>
    /// <param name="resists">An array where the reduced damage values will be stored after applying armor-based reductions.</param>
    /// <param name="armorPiercing">
    /// The percentage of armor that should be ignored during damage reduction.
    /// A value of 0 means no armor is ignored, and 1 means all armor is ignored.
    /// </param>
    /// <param name="damageTypeStart">
    /// The starting index in the <paramref name="damage"/> and <paramref name="resists"/> arrays to apply armor-based reduction.
    /// Each index corresponds to a damage type as specified by the <see cref="DamageType"/> enum.
    /// </param>
    /// <param name="damageTypeEnd">
    /// The ending index (exclusive) in the <paramref name="damage"/> and <paramref name="resists"/> arrays for damage types to which armor reduction should be applied.
    /// Each index corresponds to a damage type as specified by the <see cref="DamageType"/> enum.
    /// </param>
    /// <remarks>
    /// This method iterates over a specified range of damage types, applying damage reduction based on the armor stat.
    /// The reduction is shared across all applicable damage types within the specified range and subtracted from the corresponding damage values.
    /// Reduced damage is stored in the <paramref name="resists"/> array for each affected type.
    /// </remarks>
    private void ApplyArmorReduction(
        string armorStatId,
        DamageTypesArray damage,
        DamageTypesArray resists,
        float armorPiercing,
        int damageTypeStart,
        int damageTypeEnd)
    {
        // armorPiercing 1 zeroes armor; values above 1 make armor negative, which passes the zero
        // check below.
        var armor = Get(armorStatId);
        armor *= (1 - armorPiercing);

        // No armor, no reduction
        if (armor == 0)
            return;
        
        // For each damage type, if it inflicts any damage, get how many types do
        var appliableDamageTypesCount = 0; 
        for (var i = damageTypeStart; i < damageTypeEnd; i++)
        {
            if (damage[i] <= 0)
                continue;
            
            appliableDamageTypesCount++;
        }

        if (appliableDamageTypesCount <= 0)
            return;
        
        // We split the armor reduction between all the receiving damage types
        // the 0.5 is here for balance, this means armor can at most reduce
        // 50% of damage
        var physicalResist = armor * 0.5f / appliableDamageTypesCount;

        for (var i = damageTypeStart; i < damageTypeEnd; i++)
        {
            // We don't apply the "reduction" to damage types with 0 damage to modify 
            if (damage[i]  <= 0)
                continue;

            // Clamped so a type never goes below zero damage.
            var physicalReduction = MathF.Min(physicalResist, damage[i]);
            resists[i] = physicalReduction;
            damage[i] -= physicalReduction;
        }
    }

    /// <summary>
    /// Get the total resistance recording to the <paramref name="damageSource"/> members.
    /// Any type with 0 damage on source, will get assigned 0 resistance;
    /// No damage is calculated in this method, only resistance
    /// </summary>
    /// <param name="damageSource">A DamageTypesArray with the source damage</param>
    /// <param name="resists">Output of resistance</param>
    public void GetTotalResistance(DamageTypesArray damageSource, in DamageTypesArray resists)
    {
        // Works on the source without changing it and does not account for armorPiercing.
        for (int i = 0; i < 9; i++)
        {
            var resist = i switch
            {
                0 => Get("TrueResistance"),
                1 => Get("SlashingResistance"),
                2 => Get("PiercingResistance"),
                3 => Get("BludgeoningResistance"),
                4 => Get("PyroResistance"),
                5 => Get("ChloroResistance"),
                6 => Get("AquaResistance"),
                7 => Get("CosmoResistance"),
                8 => Get("NecroResistance"),
                _ => 0
            };
            var reduction = damageSource[i] * resist;
            resists[i] = reduction;
        }
        
        // Unlike ApplyArmorReduction, this does not split armor between the damaged types, and it
        // replaces the percentage resist values written above instead of adding to them.
        for (int i = 1; i < 4; i++)
        {
            if (damageSource[i] <= 0f)
                continue;

            var physicalReduction = MathF.Min(Get("Armor") / 2f, damageSource[i]);
            resists[i] = physicalReduction;
        }
        for (int i = 4; i < 9; i++)
        {
            if (damageSource[i] <= 0f)
                continue;

            var physicalReduction = MathF.Min(Get("MagicResistance") / 2f, damageSource[i]);
            resists[i] = physicalReduction;
        }
    }

    /// <inheritdoc cref="StatsBaseMethods.AddStatModifiers"/>
    public void AddEquipmentStats(Guid itemInstanceId, Dictionary<string, StatModificationData> stats)
    {
        StatsBaseMethods.AddStatModifiers(Stats, itemInstanceId, stats, 1, StatModifierType.EquippedItem);
    }

    /// <inheritdoc cref="StatsBaseMethods.AddStatModifiers"/>
    public void AddAuraStats(Guid auraInstanceId, Dictionary<string, StatModificationData> stats,
        int stackAmount = 1, bool isBlessingAura = false)
    {
        StatsBaseMethods.AddStatModifiers(Stats, auraInstanceId, stats, stackAmount,
            isBlessingAura ? StatModifierType.BlessingAura : StatModifierType.Aura);
    }


    /// <summary>
    /// Add to the the <paramref name="weaponDamage"/> the entity bonus in the correct order
    /// The bonuses are: [stat => [Sum => [Multiply => [ModifyMultiplier => [ModifyAdditive]]]]]
    /// </summary>
    /// <param name="weaponDamage">A reference to the type array that will get modified</param>
    /// <param name="statId">Id of the stat that will modify the weaponDamage</param>
    /// <param name="modifierId">Id of the modifier stat that will modify the final result,  keep as string.Empty if not needed</param>
    /// <param name="attackTypeBonusScale">How much this damage source gets modified by bonus. </param>
    private void CalculateDamageBonuses(DamageTypesArray weaponDamage, string statId, string modifierId,
        float attackTypeBonusScale)
    {
        // Count how many real damage types the attack has
        var realDamageTypes = 0;
        // Only the first 9 slots are read; elements past index 8 are neither counted nor changed.
        for (var i = 0; i < 9; i++)
        {
            if (weaponDamage[i] != 0)
                realDamageTypes++;
        }

        // An attack with no damage gets no bonus, which also prevents dividing by zero below.
        if (realDamageTypes == 0)
        {
            return;
        }

        // An empty modifierId leaves this at 1, so no modifier is applied.
        var modifierMultiplier = 1f;
        if (!string.IsNullOrEmpty(modifierId))
            modifierMultiplier *= Get(modifierId);
        
        // The order of applying (DamageType)Bonuses is:
        // [ModifyMultiplier => [ModifyAdditive => [DamageType]]] 
        
        // For every damage type that is > 0 we add the bonuses
        for (var i = 0; i < 9; i++)
        {
            if (weaponDamage[i] == 0) 
                continue;
            
            var multiplier = i switch
            {
                0 => Get("TrueDamageModifier"),
                1 => Get("SlashingDamageModifier"),
                2 => Get("PiercingDamageModifier"),
                3 => Get("BludgeoningDamageModifier"),
                4 => Get("PyroDamageModifier"),
                5 => Get("ChloroDamageModifier"),
                6 => Get("AquaDamageModifier"),
                7 => Get("CosmoDamageModifier"),
                8 => Get("NecroDamageModifier"),
                _ => throw new CandideStatsException($"Unknown damage type {i}")
            };
            
            // We modify the claimed damage with the damage bonus
            weaponDamage[i] += attackTypeBonusScale * (Get(statId) / realDamageTypes);
            weaponDamage[i] *= multiplier;

            // Finally we add the modifier multiplier.
            weaponDamage[i] *= modifierMultiplier;
        }
    }

    /// <summary>
    /// Get a modified <paramref name="weaponDamage"/> in melee damage scenario. The bonuses are:
    /// [ModifyMultiplier => [ModifyAdditive => [Multiply => [Sum]]]]
    /// </summary>
    public void CalculateMeleeDamageTypesArray(DamageTypesArray weaponDamage, float attackTypeBonusScale)
    {
        CalculateDamageBonuses(weaponDamage, "MeleeDamage", "MeleeDamageModifier", attackTypeBonusScale);
    }

    /// <summary>
    /// Get a modified <paramref name="weaponDamage"/> in ranged damage scenario. The bonuses are:
    /// [ModifyMultiplier => [ModifyAdditive => [Multiply => [Sum]]]]
    /// </summary>
    public void CalculateGetCalculatedRangedDamageTypesArray(DamageTypesArray weaponDamage, float attackTypeBonusScale)
    {
        CalculateDamageBonuses(weaponDamage, "RangedDamage", "RangedDamageModifier", attackTypeBonusScale);
    }

    /// <summary>
    /// Get a modified <paramref name="weaponDamage"/> in magic damage scenario. The bonuses are:
    /// [ModifyMultiplier => [ModifyAdditive => [Multiply => [Sum]]]]
    /// </summary>
    public void CalculateMagicDamageTypesArray(DamageTypesArray weaponDamage, float attackTypeBonusScale)
    {
        CalculateDamageBonuses(weaponDamage, "MagicDamage", "MagicDamageModifier", attackTypeBonusScale);
    }

    /// <summary>
    /// Get a modified <paramref name="weaponDamage"/> in throwing damage scenario. The bonuses are:
    /// [ModifyMultiplier => [ModifyAdditive => [Multiply => [Sum]]]]
    /// </summary>
    public void CalculateThrowingDamageTypesArray(DamageTypesArray weaponDamage, float attackTypeBonusScale)
    {
        CalculateDamageBonuses(weaponDamage, "ThrowingDamage", "ThrowingDamageModifier", attackTypeBonusScale);
    }

    /// <summary>
    /// Get a modified <paramref name="weaponDamage"/> in shield attack damage scenario. The bonuses are:
    /// [ModifyMultiplier => [ModifyAdditive => [Multiply => [Sum]]]]
    /// </summary>
    public void CalculateShieldDamageTypesArray(DamageTypesArray weaponDamage, float attackTypeBonusScale)
    {
        // Shield attacks take Armor as their flat bonus and have no modifier stat.
        CalculateDamageBonuses(weaponDamage, "Armor", string.Empty, attackTypeBonusScale);
    }

    /// <summary>
    /// Get a modified <paramref name="weaponDamage"/> in the selected <paramref name="attackType"/> damage scenario.
    /// The bonuses can see in <see cref="CalculateDamageBonuses"/>. 
    /// </summary>
    /// <param name="weaponDamage">Damage type array with a weapons damage</param>
    /// <param name="attackType">Damage type to calculate bonus damage for</param>
    /// <param name="attackTypeBonusScale">How much this damage source should be modified by bonus. </param>
    /// <exception cref="CandideStatsException"></exception>
    public void GetCalculatedDamageTypesArray(DamageTypesArray weaponDamage, AttackType attackType,
        float attackTypeBonusScale)
    {
        // The flags are not exclusive. Each flag that is set runs its own pass over the same
        // array, so bonuses stack and compound in the order melee, magic, ranged, throwing,
        // shield.
        if (attackType.HasFlag(AttackType.Melee))
        {
            CalculateMeleeDamageTypesArray(weaponDamage, attackTypeBonusScale);
        }

        if (attackType.HasFlag(AttackType.Magic))
        {
            CalculateMagicDamageTypesArray(weaponDamage, attackTypeBonusScale);
        }

        if (attackType.HasFlag(AttackType.Range))
        {
            CalculateGetCalculatedRangedDamageTypesArray(weaponDamage, attackTypeBonusScale);
        }

        if (attackType.HasFlag(AttackType.Throwing))
        {
            CalculateThrowingDamageTypesArray(weaponDamage, attackTypeBonusScale);
        }

        if (attackType.HasFlag(AttackType.Shield))
        {
            CalculateShieldDamageTypesArray(weaponDamage, attackTypeBonusScale);
        }

        // This is checked last, but None has no flags set, so nothing has been changed when it
        // throws.
        if (attackType == AttackType.None)
        {
            throw new CandideStatsException("Undefined attack type");
        }
    }
    
    
    /// <summary>
    /// Calculate the attack range for the attack type using the bonuses
    /// </summary>
    /// <param name="weaponRange">Base range of weapon</param>
    public float GetCalculatedWeaponAttackRange(float weaponRange)
    {
        // We modify the claimed range with the attack range modifier
        return Get("AttackRangeModifier") * weaponRange;
    }

    /// <summary>
    /// Calculate the cooldown timer for the attack type using the bonuses
    /// </summary>
    /// <param name="swingTimer">Base swing timer</param>
    public float GetCalculatedWeaponCooldownTimer(float swingTimer)
    {
        // A speed of 2 halves the cooldown, e.g. 1.0 becomes 0.5.
        var speed = Get("AttackSpeed");

        if (speed == 0)
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("Attack speed was 0");
            // A speed of zero gives a cooldown that never ends, so the attack never repeats.
            return float.MaxValue;
        }

        // We modify the claimed CoolDownTimer with the attack speed modifier
        return swingTimer / speed;
    }
}
