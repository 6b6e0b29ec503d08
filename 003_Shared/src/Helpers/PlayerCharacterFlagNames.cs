/*
 * String constants naming player character flags, grouped by weapon, tool, god reward and item.
 * Several strings differ from their constant names, so trace a flag by its value. They are plain
 * strings, which fits the string flagName parameter of ISpellManagerBridge.GetPlayerFlagValue.
 */
namespace Shared.Helpers;

public static class PlayerCharacterFlagNames
{
    /// <summary>
    /// The value is "shield_double_tap", not "shield_slam"; search by the string when tracing where
    /// this flag is used.
    /// </summary>
    public const string ShieldSlam = "shield_double_tap";
    /// <summary>
    /// Abbreviates regeneration to "reg", while BedHpRegeneration's value uses "regen"; the two
    /// spellings are not interchangeable.
    /// </summary>
    public const string ShieldEnergyRegeneration = "shield_energy_reg";
    public const string ShieldPerfectBlockWindow = "shield_perfect_block_window";
    public const string ShieldEnrage = "shield_enrage";
    public const string ShieldArcIncrease = "shield_arc_increase";
    public const string ShieldPerfectBlockMovementSpeed = "shield_perfect_block_speed";
    public const string SledgehammerShockwave = "sledgehammer_shockwave";
    public const string SledgehammerChargeSpeed = "sledgehammer_charge_speed";
    public const string SledgehammerMovementRange = "sledgehammer_movement_range";
    public const string SledgehammerDamage = "sledgehammer_damage";
    public const string TomeSpellBlade = "tome_spell_blade";
    public const string TomeDashEnergy = "tome_dash_energy";
    public const string TomeMagicPenetration = "tome_magic_penetration";
    public const string TomeEquipInMainHand = "tome_equip_in_main_hand";
    public const string TomeChargeFaster = "tome_charge_faster";
    
    public const string DashInvincibility = "dash_invincibility";
    public const string DaggerProjectile = "dagger_projectile";
    public const string DaggerRangeAndSpeed = "dagger_range_and_speed";
    public const string DaggerBackstab = "dagger_backstab";
    public const string DaggerMovementSpeed = "dagger_movement_speed";
    /// <summary>
    /// The value abbreviates to "bed_hp_regen", unlike the constant name.
    /// </summary>
    public const string BedHpRegeneration = "bed_hp_regen";
    public const string ArrowNotConsume = "arrow_not_consume";
    /// <summary>
    /// The constant name has Default but the value does not: "bow_range_and_speed".
    /// JavelinDefaultRangeAndSpeed follows the same pattern.
    /// </summary>
    public const string BowDefaultRangeAndSpeed = "bow_range_and_speed";
    public const string BowPerfectShot = "bow_perfect_shot";
    public const string BowDamageStack = "bow_damage_stack";
    public const string CrossbowDowntime = "crossbow_downtime";
    public const string CrossbowHitSpeed = "crossbow_hit_speed";
    public const string CrossbowEquipInMainHand = "crossbow_equip_in_main_hand";
    public const string CrossbowEnergyCost = "crossbow_energy_cost";
    
    public const string SwordDownTimeAndRange = "sword_downtime_and_range";
    public const string SwordBleedBonusDamage = "sword_bleed_bonus_damage";
    public const string SwordWhirlwind = "sword_whirlwind";
    public const string SwordBleedDamageReduction = "sword_bleed_damage_reduction";
    public const string SpearRangeSpeed = "spear_range_speed";
    public const string SpearChargeSpeed = "spear_charge_speed";
    public const string SpearDash = "spear_dash";
    
    public const string UnarmedPowerfulStrike = "unarmed_powerful_strike";
    public const string UnarmedArmorDamage = "unarmed_armor_damage";
    public const string UnarmedKnockoutReset = "unarmed_knockout_reset";
    public const string UnarmedDash = "unarmed_dash";
    
    /// <summary>
    /// Both construction values use the prefix "construct_", not "construction_", and the second
    /// shortens critical to "crit".
    /// </summary>
    public const string ConstructionHitAreaProgress = "construct_hit_area_progress";
    public const string ConstructionCriticalArea = "construct_crit_area";
    public const string GrapplingHookSpeedRange = "grappling_hook_speed_range";
    public const string GrapplingHookHoldAttach = "grappling_hook_hold_attach";
    
    public const string JavelinEnergyCost = "javelin_energy_cost";
    public const string JavelinDowntime = "javelin_downtime";
    public const string JavelinDefaultRangeAndSpeed = "javelin_range_and_speed";
    
    //Gods reward flags
    public const string MoreRoadsBuilt = "more_roads_built";
    /// <summary>
    /// Like MoreRoadsBuilt, this god reward flag has no "reward:" prefix, unlike the ids in
    /// RewardIds.
    /// </summary>
    public const string PotionCooldownReduction = "potion_cooldown_reduction";
    
    //DefaultItemsFlags
    public const string FireDash = "fire_dash";
    /// <summary>
    /// A different string from ArrowNotConsume ("arrow_not_consume"), so the two are separate flags
    /// despite their similar names.
    /// </summary>
    public const string ArrowNotConsume2 = "arrow_not_consume_2";
    /// <summary>
    /// The value is "pyzifax_cape"; nothing in the string mentions a blade dash.
    /// </summary>
    public const string BladeDashActive = "pyzifax_cape";
    /// <summary>
    /// The value has an uppercase F, "phoenix_Feather"; a case-sensitive comparison will not match
    /// "phoenix_feather".
    /// </summary>
    public const string PhoenixFeatherEquipped = "phoenix_Feather";
    public const string RepairSpeedBoost = "repair_speed_boost";
    public const string RustedWeapon = "rusted_weapon";
    public const string CartWheel = "cart_wheel";
    public const string PomonasGift = "pomonas_gift";
    /// <summary>
    /// The value drops the Equipped suffix and is just "tectonic_maul".
    /// </summary>
    public const string TectonicMaulEquipped = "tectonic_maul";
    public const string PhoenixCape = "phoenix_cape";
    
    public const string BagSpaceIncreaseLvl1 = "bag_space_increase_lvl1";
}
