/*
 * String identifiers for spell types. Each is the "spelltype:" prefix followed by a snake_case
 * name, and lookups must match the whole string, prefix included.
 */
namespace DorleZa.Shared;

public static class SpellTypeIdNames
{
    public const string ConeAttackSpell = "spelltype:cone_attack";
    public const string LineAttackSpell = "spelltype:line_attack";
    public const string SingleProjectileAttackSpell = "spelltype:single_projectile_attack";
    public const string MultipleProjectileAttackSpell = "spelltype:multiple_projectile_attack";
    public const string AreaOfEffectSpell = "spelltype:area_of_effect";
    /// <summary>
    /// Several constants, such as this one and SummonCreature, leave the Spell suffix out of their
    /// names, but their strings use the same prefix form.
    /// </summary>
    public const string InstantSingleTarget = "spelltype:instant_single_target";
    public const string PlaceTileSpell = "spelltype:place_tile";
    public const string PlaceConstructionSpell = "spelltype:place_construction";
    public const string PlaceCropSpell = "spelltype:place_crop";
    /// <summary>
    /// This string repeats the word spell in its suffix, unlike most entries.
    /// </summary>
    public const string ProgressionUnlockSpell = "spelltype:progression_unlock_spell";
    public const string MassHealSpell = "spelltype:mass_heal";
    public const string HealSpell = "spelltype:heal";
    public const string LinearShockwave = "spelltype:linear_shockwave";
    public const string ExplosionSpell = "spelltype:explosion";
    public const string SummonCreature = "spelltype:summon_creature";
    public const string LineGrappleHookSpell = "spelltype:line_grapple_hook";
    public const string HookSpell = "spelltype:hook";
    /// <summary>
    /// The name keeps the Spell suffix, but the string drops it.
    /// </summary>
    public const string ScriptedSpell = "spelltype:scripted";
    public const string ActionInProgressSpell = "spelltype:action_in_progress";
    public const string ResetBossSpell = "spelltype:reset_boss";
    public const string StartRaidSpell = "spelltype:start_raid";
    public const string WeatherSpell = "spelltype:weather";
}
