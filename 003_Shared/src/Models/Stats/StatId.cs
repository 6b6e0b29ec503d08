// ReSharper disable InconsistentNaming
namespace Shared.Models.Stats;

/// <summary>
/// Ids equal their own names through nameof, so renaming a constant changes the string stored and
/// looked up.
/// </summary>
public static class StatId
{
    // Core Stats
    
    /// <summary>
    /// Health
    /// </summary>
    public const string Health = nameof(Health);
    /// <summary>
    /// Energy
    /// </summary>
    public const string Energy = nameof(Energy);
    /// <summary>
    /// EnergyRegeneration
    /// </summary>
    public const string EnergyRegeneration = nameof(EnergyRegeneration);
    /// <summary>
    /// Armor
    /// </summary>
    public const string Armor = nameof(Armor);
    /// <summary>
    /// MagicResistance
    /// </summary>
    public const string MagicResistance = nameof(MagicResistance);
    /// <summary>
    /// KnockbackResistance
    /// </summary>
    public const string KnockbackResistance = nameof(KnockbackResistance);
    /// <summary>
    /// MovementSpeed
    /// </summary>
    public const string MovementSpeed = nameof(MovementSpeed);

    // Damage
    /// <summary>
    /// MeleeDamage
    /// </summary>
    public const string MeleeDamage = nameof(MeleeDamage);
    /// <summary>
    /// RangedDamage
    /// </summary>
    public const string RangedDamage = nameof(RangedDamage);
    /// <summary>
    /// MagicDamage
    /// </summary>
    public const string MagicDamage = nameof(MagicDamage);
    /// <summary>
    /// ThrowingDamage
    /// </summary>
    public const string ThrowingDamage = nameof(ThrowingDamage);
    /// <summary>
    /// AttackSpeed
    /// </summary>
    public const string AttackSpeed = nameof(AttackSpeed);
    /// <summary>
    /// CritChance
    /// </summary>
    public const string CritChance = nameof(CritChance);
    /// <summary>
    /// CritDamage
    /// </summary>
    public const string CritDamage = nameof(CritDamage);

    // Damage Modifiers

    /// <summary>
    /// How much damage should a targeting entity receive. Only set externally or on startup of a entity.
    /// </summary>
    public const string MeleeDamageModifier = nameof(MeleeDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string RangedDamageModifier = nameof(RangedDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string MagicDamageModifier = nameof(MagicDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string ThrowingDamageModifier = nameof(ThrowingDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string HealingDoneModifier = nameof(HealingDoneModifier);
    /// <summary>
    /// It's disgraceful but even true damage could have modifiers.
    /// </summary>
    public const string TrueDamageModifier = nameof(TrueDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string SlashingDamageModifier = nameof(SlashingDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string PiercingDamageModifier = nameof(PiercingDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string BludgeoningDamageModifier = nameof(BludgeoningDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string PyroDamageModifier = nameof(PyroDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string ChloroDamageModifier = nameof(ChloroDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string AquaDamageModifier = nameof(AquaDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string CosmoDamageModifier = nameof(CosmoDamageModifier);
    /// <summary>
    /// <see cref="MeleeDamageModifier"/>
    /// </summary>
    public const string NecroDamageModifier = nameof(NecroDamageModifier);

    // More-Damage Stats

    /// <summary>
    /// PickaxePower
    /// </summary>
    public const string PickaxePower = nameof(PickaxePower);
    /// <summary>
    /// AxePower
    /// </summary>
    public const string AxePower = nameof(AxePower);
    
    /// <summary>
    /// The resistances pair by name with the damage modifiers above, True through Necro.
    /// </summary>
    public const string TrueResistance = nameof(TrueResistance);
    public const string SlashingResistance = nameof(SlashingResistance);
    public const string PiercingResistance = nameof(PiercingResistance);
    public const string BludgeoningResistance = nameof(BludgeoningResistance);
    public const string PyroResistance = nameof(PyroResistance);
    public const string ChloroResistance = nameof(ChloroResistance);
    public const string AquaResistance = nameof(AquaResistance);
    public const string CosmoResistance = nameof(CosmoResistance);
    public const string NecroResistance = nameof(NecroResistance);

    /// <summary>
    /// The additive fraction of energy to use for the attack.
    /// </summary>
    public const string WeaponEnergyCost = nameof(WeaponEnergyCost);
    /// <summary>
    /// To lengthen the weapon until we can actually get proper models.
    /// </summary>
    public const string AttackRangeModifier = nameof(AttackRangeModifier);
    /// <summary>
    /// Like every id here, the value is the constant's name, so Knockback is the string
    /// "Knockback".
    /// </summary>
    public const string Knockback = nameof(Knockback);
    public const string LightSource = nameof(LightSource);

    /// <summary>
    /// Kept apart from the per-element modifiers, for siege damage.
    /// </summary>
    public const string SiegeDamageTakenModifier = nameof(SiegeDamageTakenModifier);

    /// <summary>
    /// The Citizen_ prefix is part of each string, so lookups must use the full name with its
    /// underscore.
    /// </summary>
    public const string Citizen_Efficiency = nameof(Citizen_Efficiency);
    public const string Citizen_Expertise = nameof(Citizen_Expertise);
    public const string Citizen_Happiness = nameof(Citizen_Happiness);
    public const string Citizen_FoodCost = nameof(Citizen_FoodCost);
    public const string Citizen_LoyaltyGain = nameof(Citizen_LoyaltyGain);
    public const string Citizen_ExperienceGain = nameof(Citizen_ExperienceGain);
}
