/*
 * String keys for biomes, all in the form biome:name, plus a separate set of unprefixed category
 * names. AnalyticsHandler.GetBiomeKey groups these ids into analytics dimension values, but Swamp,
 * Flat and the two volcanic tendril variants have no case there and count as other.
 */
namespace Shared;

public static class BiomeIds
{
    public const string Plains = "biome:plains";
    public const string DryPlains = "biome:plains_dry";
    public const string Forest = "biome:forest";
    public const string ForestAutumn = "biome:forest_autumn";
    public const string Desert = "biome:desert";
    public const string Swamp = "biome:swamp";
    public const string Volcanic = "biome:volcanic";
    public const string GhostTown = "biome:ghosttown";
    public const string Mountains = "biome:mountains";
    public const string Beach = "biome:beach";
    public const string Lake = "biome:lake";
    public const string Ocean = "biome:ocean";
    public const string Test = "biome:test";
    public const string Interior = "biome:interior";
    public const string ForestLight = "biome:forest_light";
    public const string ForestDeep = "biome:forest_deep";
    public const string LakeSmall = "biome:lake_small";
    public const string LakeIsland = "biome:lake_island";
    public const string DesertEdge = "biome:desert_edge";
    public const string VolcanicEdge = "biome:volcanic_edge";
    public const string VolcanicTendril = "biome:volcanic_tendril";
    /// <summary>
    /// These two variants extend the VolcanicTendril key with a suffix; GetBiomeKey matches exact
    /// strings, so they are not grouped with it.
    /// </summary>
    public const string VolcanicTendrilDesert = "biome:volcanic_tendril_desert";
    public const string VolcanicTendrilVolcano = "biome:volcanic_tendril_volcano";
    public const string VolcanicCenter = "biome:volcanic_center";
    public const string GhostTownCenter = "biome:ghosttown_center";
    public const string Road = "biome:road";
    public const string River = "biome:river";
    public const string Flat = "biome:flat";
}

/// <summary>
/// Category names carry no biome: prefix, so they never equal a BiomeIds value; GhostLand is
/// ghost_land, while the biome id uses ghosttown.
/// </summary>
public static class BiomeCategories
{
    public const string Plains = "plains";
    public const string Forest = "forest";
    public const string Desert = "desert";
    public const string Swamp = "swamp";
    public const string Volcanic = "volcanic";
    public const string GhostLand = "ghost_land";
    public const string Other = "other";
    public const string FlatLand = "flat";
    public const string Interior = "interior";
    
    
}
