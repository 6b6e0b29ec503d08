/*
 * String keys for drop tables, grouped by where the loot comes from: the world start, each region,
 * dungeons and bosses, enemy types, blacksmith recipe rewards, expertise buildings and placed
 * objects. Most keys read as area:kind, with regions split into supplies, poi, minor and major
 * tables. The member name does not always match the stored string, and the string is the key's
 * value, so copy it exactly.
 */
namespace Shared;

public static class DropTableIds
{
    // World spawn
    public const string StartSupplies = "start:supplies";
    /// <summary>
    /// The start area has only supplies and poi tables, without minor or major tiers.
    /// </summary>
    public const string StartPoi = "start:poi";
    
    // Plains
    public const string PlainsSupplies = "plains:supplies";
    public const string PlainsPoi = "plains:poi";
    public const string PlainsMinor = "plains:minor";
    public const string PlainsMajor = "plains:major";
    
    // Forest
    public const string ForestSupplies = "forest:supplies";
    public const string ForestPoi = "forest:poi";
    public const string ForestMinor = "forest:minor";
    public const string ForestMajor = "forest:major";
        
    // Desert
    public const string DesertEntranceMajor = "desert:start";
    /// <summary>
    /// The desert adds an entrance table above supplies; its member name says EntranceMajor, but
    /// its value is desert:start.
    /// </summary>
    public const string DesertSupplies = "desert:supplies";
    public const string DesertPoi = "desert:poi";
    public const string DesertMinor = "desert:minor";
    public const string DesertMajor = "desert:major";
    
    // Volcano
    public const string VolcanicSulfurVent = "volcanic:sulfur_vent";
    /// <summary>
    /// Volcanic keys use two prefixes: volcanic for the core and the sulfur vent, and volcanic_edge
    /// for the rim, each with its own poi, minor and major tables.
    /// </summary>
    public const string VolcanicSupplies = "volcanic:supplies";
    public const string VolcanicEdgePoi = "volcanic_edge:poi";
    public const string VolcanicEdgeMinor = "volcanic_edge:minor";
    public const string VolcanicEdgeMajor = "volcanic_edge:major";
    public const string VolcanicPoi = "volcanic:poi";
    public const string VolcanicMinor = "volcanic:minor";
    public const string VolcanicMajor = "volcanic:major";
    
    // GhostTown
    public const string GhostTownSupplies = "ghost_town:supplies";
    /// <summary>
    /// Ghost town keys use ghost_town with an underscore, while BiomeIds uses ghosttown, so these
    /// keys can't be built by trimming the biome id.
    /// </summary>
    public const string GhostTownPoi = "ghost_town:poi";
    public const string GhostTownMinor = "ghost_town:minor";
    public const string GhostTownMajor = "ghost_town:major";
    
    // Dungeon
    public const string DungeonPathOfStrife = "dungeon:path_of_strife";
    public const string DungeonHiddenChambers = "dungeon:hidden_chambers";
    /// <summary>
    /// The member is named FortifiedMaze, but the value is dungeon:gray_satyr_stronghold.
    /// </summary>
    public const string DungeonFortifiedMaze = "dungeon:gray_satyr_stronghold";
    /// <summary>
    /// Raid tables are numbered tier 0 to 3 under the droptable:raid:tier prefix, unlike the
    /// dungeon keys.
    /// </summary>
    public const string Tier0Raid  = "droptable:raid:tier:0";
    public const string Tier1Raid  = "droptable:raid:tier:1";
    public const string Tier2Raid  = "droptable:raid:tier:2";
    public const string Tier3Raid  = "droptable:raid:tier:3";
    /// <summary>
    /// Boss keys start with boss. Cyclops and Talos also have adds tables, and Talos has a
    /// bonus-chest table; the Talos ones sit under boss:talos, not under the full
    /// boss:talos_prototype key.
    /// </summary>
    public const string BossMinervasOwl = "boss:minervas_owl";
    public const string BossPyzifax = "boss:pyzifax";

    public const string DungeonDruidGrove = "dungeon:druid_grove";
    public const string DungeonOrcusAltar = "dungeon:altar_of_orcus";
    public const string DungeonMedusasLair = "dungeon:medusas_lair";
    public const string BossCyclops = "boss:cyclops";
    public const string BossCyclopsAdds = "boss:cyclops:adds";

    public const string DungeonFallenBarracks = "dungeon:fallen_barracks";
    public const string DungeonLargeCrypt = "dungeon:large_crypt";
    public const string DungeonDesertCrypt = "dungeon:desert_crypt";
    public const string DungeonFortifiedCrypt = "dungeon:fortified_crypt";
    public const string DungeonHiddenLagoon = "dungeon:hidden_lagoon";

    public const string DungeonTheMaw = "dungeon:the_maw";
    public const string DungeonMechanicusFoundry = "dungeon:mechanicus_foundry";
    public const string DungeonMoltenCrypt = "dungeon:molten_crypt";

    /// <summary>
    /// Named VolcanicMineshaft, stored as dungeon:overrun_mineshaft.
    /// </summary>
    public const string DungeonVolcanicMineshaft = "dungeon:overrun_mineshaft";
    public const string BossTalosPrototype = "boss:talos_prototype";
    public const string BossTalosAdds= "boss:talos:adds";
    public const string BossTalosBonusChest = "boss:talos:bonus";

    public const string DungeonAshenCrypt = "dungeon:ashen_crypt";
    public const string DungeonForgottenMachinery = "dungeon:forgotten_machinery";
    
    public const string DungeonVolcanicLair = "dungeon:volcanic_lair";
    public const string BossDiInferi = "boss:di_inferi";
    public const string BossPhoenix = "boss:phoenix";

    // Enemies
    public const string SatyrBarbarian = "enemy:satyr_barbarian";
    /// <summary>
    /// Enemy keys start with enemy and name one enemy type each.
    /// </summary>
    public const string FallenJavelin = "enemy:fallen_javelin";
    public const string FallenSword = "enemy:fallen_sword";
    
    public const string Scorpion = "enemy:scorpion";
    public const string Snake = "enemy:snake";
    
    public const string SkeletonWarrior = "enemy:skeleton_warrior";
    public const string SkeletonArcher = "enemy:skeleton_archer";

    public const string MasterEngineer = "enemy:master_engineer";
    public const string Engineer = "enemy:engineer";

    public const string BurningFallen = "enemy:burning_fallen";
    
    public const string AshenWarrior = "enemy:ashen_warrior";
    public const string AshenArcher = "enemy:ashen_archer";
    public const string LavaConstruct = "enemy:lava_construct";
    public const string FireElemental = "enemy:fire_elemental";
    public const string Phoenix = "enemy:phoenix";
    
    /// <summary>
    /// Four magus variants, each with its own table.
    /// </summary>
    public const string MagusMinerva = "enemy:magus_minerva";
    public const string MagusMars = "enemy:magus_mars";
    public const string MagusCeres = "enemy:magus_ceres";
    public const string MagusVulcan = "enemy:magus_vulcan";
    
    // Blacksmith rewards
    public const string ForestArmorCasterRecipes = "forest:armor_recipes:caster";
    /// <summary>
    /// Forest recipe rewards are split by caster, melee and ranged; desert and volcanic each have a
    /// single recipe table.
    /// </summary>
    public const string ForestArmorMeleeRecipes = "forest:armor_recipes:melee";
    public const string ForestArmorRangedRecipes = "forest:armor_recipes:ranged";
    public const string DesertArmorRecipes = "desert:armor_recipes";
    public const string VolcanoArmorRecipes = "volcanic:armor_recipes";
    
    // Expertise
    public const string ExpertiseQuarryPlains = "expertise:quarry:plains";
    /// <summary>
    /// Expertise keys read expertise, building, region, using ghosttown without the underscore. Not
    /// every building has every region: there is a desert quarry and a desert digger but no desert
    /// lumberyard.
    /// </summary>
    public const string ExpertiseQuarryDesert = "expertise:quarry:desert";
    public const string ExpertiseQuarryVolcano = "expertise:quarry:volcano";
    public const string ExpertiseQuarryGhostTown = "expertise:quarry:ghosttown";
    public const string ExpertiseLumberyardPlains = "expertise:lumberyard:plains";
    public const string ExpertiseLumberyardVolcano = "expertise:lumberyard:volcano";
    public const string ExpertiseLumberyardGhostTown = "expertise:lumberyard:ghosttown";
    public const string ExpertiseDiggerPlains = "expertise:digger:plains";
    public const string ExpertiseDiggerDesert = "expertise:digger:desert";
    public const string ExpertiseDiggerVolcano = "expertise:digger:volcano";
    public const string ExpertiseDiggerGhostTown = "expertise:digger:ghosttown";

    //Objects
    public const string Barbeque = "droptable:barbeque";
    /// <summary>
    /// Object tables start with droptable followed by the object's name.
    /// </summary>
    public const string FeastTable = "droptable:feast_table";
    public const string GrapeVine = "droptable:grapevine";
    public const string VolcanicForge = "droptable:volcanic_forge";
    public const string AxeStump = "droptable:axe_stump";
    public const string Temporary = "droptable:temporary";
    /// <summary>
    /// NoChest is stored as droptable:empty.
    /// </summary>
    public const string NoChest = "droptable:empty";
}
