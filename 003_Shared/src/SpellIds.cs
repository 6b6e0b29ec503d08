/*
 * Spell id strings with mixed prefixes: the two pot ids have none, item-bound spells use "item:",
 * and the rest use "spell:", including the health potion.
 */
namespace Shared;

public static class SpellIds
{
    public const string ExplosivePotExplosion = "explosive_pot_explosion";
    public const string IncendiaryPotFire = "incendiary_pot_fire";
    /// <summary>
    /// Eat and drink differ only in the last segment after "item:auras:".
    /// </summary>
    public const string EatItemApplyAuras = "item:auras:eat";
    public const string DrinkItemApplyAuras = "item:auras:drink";

    public const string ConsumeItemHealthPotion = "spell:potion_heal";

    
    // items
    public const string PhoenixFeatherProtection = "item:phoenix_feather:protection";
    public const string PyzifaxItemBladestorm = "item:pyzifax:bladestorm";

    /// <summary>
    /// Both of these use hyphens after "spell:", unlike the underscores in the other ids.
    /// </summary>
    public const string PlaceCrop = "spell:place-crop";

    public const string SummonWeather = "spell:start-weather";
    
    public const string PhoenixCapeLine = "spell:phoenix_cape:fireline";
}
