/*
 * Central table of item id strings in the form category:name, so every lookup and comparison uses
 * exactly the same text rather than a retyped literal.
 */
namespace Shared;

public static class ItemIds
{
    public const string Honey = "food:honey";
    public const string ResearchPaper = "material:research_paper";
    public const string EmptyPot = "material:empty_pot";
    public const string OlivePaste = "material:olive_paste";
    public const string GrapePaste = "material:grape_paste";
    public const string Wheat = "material:wheat";
    public const string HoneyComb = "material:honey_comb";
    public const string FoodFish = "food:fish";
    
    public const string Money1 = "money";
    public const string Money2 = "money:1";
    public const string Money3 = "money:2";
    public const string Money4 = "money:3";

    /// <summary>
    /// From here the ids are static readonly instead of const: a const is copied into each calling
    /// assembly at compile time and can appear in switch cases, while these values are read at run
    /// time.
    /// </summary>
    public static readonly string PhoenixFeather = "trinket:phoenix_feather";
    public static readonly string PyzifaxCape = "trinket:pyzifax";
    public static readonly string BarkBack = "trinket:barkback";
    public static readonly string BedouinCloak = "trinket:bedouin_cloak";

    public static readonly string FallenCape = "trinket:fallen_Cape";
    
    public static readonly string PlaceableBeehive = "placeable:beehive";
}
