/*
 * String identifiers for aura types. Each is the "auratype:" prefix followed by a lowercase name,
 * and lookups must match the full string.
 */
namespace DorleZa.Shared;

public static class AuraTypeIdNames
{
    public const string IgnoreCollisions = "auratype:ignore_collisions";
    public const string DoNotGenerateThreat = "auratype:do_not_generate_threat";
    public const string DamageOverTime = "auratype:damage_over_time";
    public const string HealingOverTime = "auratype:healing_over_time";
    public const string Enraged = "auratype:enraged";
    public const string SimpleAura = "auratype:simple_aura";
    /// <summary>
    /// The constant's name and its string differ here, as with BaseStatsAura, because the string
    /// drops the aura word.
    /// </summary>
    public const string StatsChangeAura = "auratype:stats_change";
    public const string BaseStatsAura = "auratype:base_stats";
    public const string OnHitCastSpellAura = "auratype:onhitcastspell";
    public const string EliteAura = "auratype:elite";
    public const string StunAura = "auratype:stun";
    public const string PetrifiedAura = "auratype:petrified";
    public const string RootAura = "auratype:root";
    /// <summary>
    /// Unlike the others, this string separates its words with colons instead of underscores.
    /// </summary>
    public const string SetCharacterFlagAura = "auratype:set:character:flag";
    public const string LootAura = "auratype:loot";
    public const string FlagBasedStatsChangeAura = "auratype:flag_based_stats_change";
    public const string ControlPotmenAura = "auratype:control_potmen";
    public const string ControlVulturesAura = "auratype:control_vultures";
}
