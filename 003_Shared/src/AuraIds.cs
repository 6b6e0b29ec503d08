/*
 * String keys for auras, each a colon-separated path starting with aura, apart from the citizen
 * town-defence buff, which starts with citizen_aura.
 */
namespace Shared;

public static class AuraIds
{
    public const string Stun = "aura:general:system_stunned";
    
    public const string SatyrBossEnraged = "aura:boss:satyr_boss:enraged";
    public const string SatyrBossTargetedSkull = "aura:boss:satyr_boss:targeted_skull";
    public const string SatyrBossTargetedCircle = "aura:boss:satyr_boss:targeted_circle";
    public const string SlowHeal = "aura:slow_heal";
    /// <summary>
    /// Uses the slow-heal key as a prefix and adds one more segment.
    /// </summary>
    public const string SlowHealPotion = "aura:slow_heal:potion";
    public const string PhoenixFeatherProtection = "aura:item:phoenix_feather";
    public const string EliteAuraBlazing= "aura:npc:elite:blazing";
    public const string EliteAuraDemonic = "aura:npc:elite:demonic";
    public const string EliteAuraVerdant = "aura:npc:elite:verdant";
    public const string EliteAuraTeleporting = "aura:npc:elite:teleporting";
    
    public const string NoLoot = "aura:special:no_loot";
    public const string BadOmen = "aura:special:sacrifice_spawn_increase";
    
    public const string NpcMinorHealthRegen = "aura:npc:minor_health_regen";
    public const string MagicusMinervaLaserSlow = "aura:npc:magicus_minerva:laser_slow";

    public const string CitizenWellDefended = "citizen_aura:buff:town_defence";

    /// <summary>
    /// Holds only Burning; Stun carries the same aura:general prefix but sits on the outer class,
    /// so both AuraIds.Stun and AuraIds.General.Burning are valid references.
    /// </summary>
    public static class General
    {
        public const string Burning = "aura:general:burning";
    }
}
