/*
 * Builds the catalogue of point-of-interest entries as a list of PoiData, grouped by biome: start,
 * plains, forest, desert, volcanic and volcanic edge. For each group a local factory makes
 * PoiAdder helpers that carry the shared list, the biome ids, an id prefix, a map path prefix and
 * a set of drop tables. Some adders are then narrowed with ForDifficulty before entries are
 * registered through Poi, Dungeon, RandomDungeon, ChallengeDungeon, Cluster and ClusterDungeon
 * calls. Boss and desert entrance entries skip the adders: they are built with full ids and map
 * paths and added straight to the list, which is returned at the end.
 */
using System.Collections.Generic;
using ObteRa.Models;

namespace ObteRa.Data.SharedDataSetups;

public partial class SharedDataSetup {

    /// <summary>
    /// Makes a new list on every call, so two calls give two separate lists. The order of entries
    /// follows the order of the calls below, biome by biome, with bosses and entrances added last.
    /// </summary>
    public List<PoiData> SetupPoiData() {
        // Created before any adder so that the GetAdder closure can capture it. Every adder is
        // handed this variable as its List. The direct Add calls for bosses and entrances also
        // write to it, and it is the object returned at the end.
        List<PoiData> poiData = new List<PoiData>();

        // Local function that captures poiData, so callers pass only the four settings that differ
        // per group. For example, the forest adder is GetAdder("forest:", "maps/poi/forest/",
        // ["biome:forest"], forestDropTables).
        PoiAdder GetAdder(string idPrefix, string pathPrefix, string[] biomeIds, DropTables dropTables) {
            // Sets only List, BiomeIds, IdPrefix, PathPrefix and DropTables. No difficulty is set
            // here. Difficulty values appear only through the ForDifficulty calls made on the
            // result.
            return new PoiAdder { List = poiData, BiomeIds = biomeIds, IdPrefix = idPrefix, PathPrefix = pathPrefix, DropTables = dropTables };
        }

        // ------ Drop Tables ------
        DropTables startDropTables = CreateDropTables("start:poi", "start:poi", "start:supplies", "start:poi"),
            plainsDropTables = CreateDropTables("plains:minor", "plains:major", "plains:supplies", "plains:poi"),
            forestDropTables = CreateDropTables("forest:minor", "forest:major", "forest:supplies", "forest:poi"),
            desertDropTables = CreateDropTables("desert:minor", "desert:major", "desert:supplies", "desert:poi"),
            volcanicDropTables = CreateDropTables("volcanic:minor", "volcanic:major", "volcanic:supplies", "volcanic:poi"),
            volcanicEdgeDropTables = CreateDropTables("volcanic_edge:minor", "volcanic_edge:major", "volcanic:supplies", "volcanic_edge:poi");

        // ------ Start ------
        PoiAdder startAdder = GetAdder("start:", "maps/poi/", [ "biome:plains_dry", "biome:plains" ], startDropTables);
        // Both start adders use level 0 and differ only in the float: 100f against 9000f.
        // startAnyAdder is not derived from startAdder; it comes from a second GetAdder call with
        // identical arguments. Only clay_pit is registered through startAnyAdder.
        PoiAdder startPlainsAdder = startAdder.ForDifficulty(0, 100f),
            startAnyAdder = GetAdder("start:", "maps/poi/", [ "biome:plains_dry", "biome:plains" ], startDropTables).ForDifficulty(0, 9000f);

        // The start adders' PathPrefix stops at "maps/poi/", so each map argument here names its
        // biome folder ("plains_dry/..." or "plains/..."). The plains adders below already include
        // that folder in their prefix.
        startPlainsAdder.Poi(PoiSize.Small, "ruins_pond", "plains_dry/s_ruins_pond");
        // require: PoiPriority.AtLeastOne is passed to four start entries: statue_pond, clay_pit,
        // old_house and coal_deposit. The other start entries keep whatever default Poi's require
        // parameter has.
        startPlainsAdder.Poi(PoiSize.Small, "statue_pond", "plains_dry/s_statue_pond", require: PoiPriority.AtLeastOne);
        startPlainsAdder.Poi(PoiSize.Tiny, "tiny_ruins", "plains/t_chest_ruins");
        startPlainsAdder.Poi(PoiSize.Tiny, "tiny_camp_pot", "plains_dry/t_chest_camp");
        startAnyAdder.Poi(PoiSize.Tiny, "clay_pit", "plains/t_claypit", require: PoiPriority.AtLeastOne);
        startPlainsAdder.Poi(PoiSize.Tiny, "old_house", "plains_dry/t_old_house", require: PoiPriority.AtLeastOne);
        // coal_deposit is the only start entry given PoiLocationType.Hidden. It points at the same
        // "plains/t_coal_vein" file that the neutral plains coal_vein reaches through its own
        // prefix.
        startPlainsAdder.Poi(PoiSize.Tiny, "coal_deposit", "plains/t_coal_vein", poiLocationType: PoiLocationType.Hidden, require: PoiPriority.AtLeastOne);
        
        // ------ Plains ------
        PoiAdder plainsAdder = GetAdder("plains:", "maps/poi/plains/",
            ["biome:plains_dry", "biome:plains"],
            plainsDropTables
        );
        // The dry and green adders each bind one of the two biome ids that plainsAdder binds
        // together. Each also has its own IdPrefix and map folder, while all three share
        // plainsDropTables.
        PoiAdder plainsDryAdder = GetAdder("plains_dry:", "maps/poi/plains_dry/", [ "biome:plains_dry" ], plainsDropTables);
        // plains_green: binds "biome:plains" only, the counterpart of plains_dry: above.
        PoiAdder plainsGreenAdder = GetAdder("plains_green:", "maps/poi/plains_green/", [ "biome:plains" ], plainsDropTables);

        // This overload takes a list of (int, float) pairs. The dry, green and neutral adders all
        // get levels 1 to 4 at 100f each. The start adders used level 0, so no plains adder here
        // repeats it.
        var dryAdder = plainsDryAdder.ForDifficulty([(1, 100f), (2, 100f), (3, 100f), (4, 100f)]);
        var greenAdder = plainsGreenAdder.ForDifficulty([(1, 100f), (2, 100f), (3, 100f), (4, 100f)]);
        var neutralAdder = plainsAdder.ForDifficulty([(1, 100f), (2, 100f), (3, 100f), (4, 100f)]);
        // Same levels 1 to 4 as the neutral adder and built on the same plainsAdder settings, but
        // with values 40, 40, 20, 20 instead of 100. Only axe_stump and citizen_tree are
        // registered through it.
        var cliffAdder = plainsAdder.ForDifficulty([(1, 40f), (2, 40f), (3, 20f), (4, 20f)]);

        // tinyModifiers is passed to the neutral wooden_ladder random dungeon, and
        // plainsTinyModifiers2 to both ground_staircase random dungeons. The first two names in
        // tinyModifiers are also used on their own by the temple_ruins and legionnaire_camp
        // dungeons.
        List<string> tinyModifiers = ["plains_tiny_hidden_spike-corridor_ladder", "plains_tiny_hidden_doubleroom-storage_ladder", "plains_cave_corridor"],
            plainsTinyModifiers2 = ["plains_crypt_tomb", "plains_cave_basin_puzzle"];

        
        // findRadius: true is passed only on some entries. The rest leave the parameter at its
        // default, so the flag must be given explicitly wherever it is wanted.
        greenAdder.Poi(PoiSize.Medium, "logging_camp", "m_logging_camp", findRadius: true);
        greenAdder.Poi(PoiSize.Medium, "logging_camp_beehive", "m_logging_camp_beehive", findRadius: true);
        greenAdder.Poi(PoiSize.Small, "ruined_lumberyard", "s_ruined_lumberyard");
        greenAdder.Poi(PoiSize.Small, "mysterious_statue_green", "s_mysterious_statue", findRadius: true);
        // The three herb ruins are the only plains entries with a puzzleReward, and all three use
        // "herbs".
        greenAdder.Poi(PoiSize.Small, "herb_ruins1", "s_herb_ruins1", puzzleReward: "herbs");
        greenAdder.Poi(PoiSize.Small, "herb_ruins2", "s_herb_ruins2", puzzleReward: "herbs");
        greenAdder.Poi(PoiSize.Small, "herb_ruins3", "s_herb_ruins3", puzzleReward: "herbs");
        greenAdder.Poi(PoiSize.Small, "orchard", "s_orchard", findRadius: true);
        greenAdder.Poi(PoiSize.Small, "legionnaire_hideout", "s_legionnaire_hideout", findRadius: true);
        // tiny_camp_pot and old_house are also registered through dryAdder and the start adders.
        // Each of those adders has a different IdPrefix (plains_green:, plains_dry:, start:).
        greenAdder.Poi(PoiSize.Tiny, "tiny_camp_pot", "t_chest_camp");
        greenAdder.Poi(PoiSize.Tiny, "old_house", "t_old_house");
        greenAdder.Poi(PoiSize.Tiny, "ruined_tower", "t_ruined_tower_green");
        greenAdder.Poi(PoiSize.Tiny, "lost_boxes", "t_lost_boxes", findRadius: true);

        dryAdder.Poi(PoiSize.Small, "ruined_farmhouse", "s_ruined_farmhouse");
        dryAdder.Poi(PoiSize.Small, "ruined_storehouse", "s_ruined_storehouse");
        dryAdder.Poi(PoiSize.Small, "temple_tower", "s_temple_tower");
        dryAdder.Poi(PoiSize.Small, "temple_pillars", "s_temple_pillars", findRadius: true);
        dryAdder.Poi(PoiSize.Small, "dry_puddle", "s_dry_puddle", findRadius: true);
        // mysterious_statue_dry and mysterious_statue_green pass the same "s_mysterious_statue"
        // name. It is resolved against different PathPrefix folders, plains_dry and plains_green.
        dryAdder.Poi(PoiSize.Small, "mysterious_statue_dry", "s_mysterious_statue");
        dryAdder.Poi(PoiSize.Tiny, "ruined_tower", "t_ruined_tower_dry");
        dryAdder.Poi(PoiSize.Tiny, "satyr_cliff_hideout", "t_satyr_cave");
        dryAdder.Poi(PoiSize.Tiny, "tiny_camp_pot", "t_chest_camp");
        dryAdder.Poi(PoiSize.Tiny, "old_house", "t_old_house");
        
        // The neutral adder binds both plains biome ids. Entries here are therefore not split
        // between dry and green plains the way the dryAdder and greenAdder entries are.
        neutralAdder.Poi(PoiSize.Tiny, "tiny_ruins", "t_chest_ruins");
        neutralAdder.Poi(PoiSize.Tiny, "clay_pit", "t_claypit");
        neutralAdder.Poi(PoiSize.Tiny, "coal_vein", "t_coal_vein");
        neutralAdder.Poi(PoiSize.Small, "ruined_storage_hut", "s_ruined_storage_hut");
        neutralAdder.Poi(PoiSize.Small, "ruins_fallen_tree", "s_ruins_1");
        neutralAdder.Poi(PoiSize.Small, "ruins_olive_garden", "s_ruins_2");
        
        // Every entry in this method whose map name starts with th_ is also given
        // PoiLocationType.Hidden, as in this block.
        cliffAdder.Poi(PoiSize.Tiny, "axe_stump", "th_axe_in_stump", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        cliffAdder.Poi(PoiSize.Tiny, "citizen_tree", "th_citizen_tree", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        neutralAdder.Poi(PoiSize.Tiny, "pot_cache", "th_pot_cache", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        neutralAdder.Poi(PoiSize.Tiny, "pot_cache_pillar", "th_pot_cache_pillar", poiLocationType: PoiLocationType.Hidden);
        neutralAdder.Poi(PoiSize.Tiny, "pot_cache_pillar_left", "th_pot_cache_pillar_left", poiLocationType: PoiLocationType.Hidden);
        neutralAdder.Poi(PoiSize.Tiny, "log_bushcrab", "th_log", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        neutralAdder.Poi(PoiSize.Tiny, "log_beehive", "th_beehive", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        neutralAdder.Poi(PoiSize.Tiny, "bush_chest", "th_bush_chest", poiLocationType: PoiLocationType.Hidden, findRadius: true);

        // Dungeon takes a further string after the map. Each of these four medium plains dungeons
        // names a different one.
        neutralAdder.Dungeon(PoiSize.Medium, "satyr_warcamp", "md_satyr_warcamp", "plains_cave_trail_puzzle");
        neutralAdder.Dungeon(PoiSize.Medium, "lakes_temple", "md_lakes", "plains_cave_gauntlet");
        neutralAdder.Dungeon(PoiSize.Medium, "leatherworker", "md_leatherworker", "plains_cave_lungs");
        neutralAdder.Dungeon(PoiSize.Medium, "temple_complex", "md_temple_complex", "plains_crypt_armory");
        dryAdder.Dungeon(PoiSize.Small, "temple_ruins", "sd_temple_ruins", "plains_tiny_hidden_spike-corridor_ladder");
        // graveyard_crypt and temple_staircase pass the same
        // "plains_tiny_visible_doubleroom-crypt" string with different maps.
        neutralAdder.Dungeon(PoiSize.Small, "graveyard_crypt", "sd_graveyard", "plains_tiny_visible_doubleroom-crypt");
        neutralAdder.Dungeon(PoiSize.Small, "legionnaire_camp", "sd_legionnaire_camp", "plains_tiny_hidden_doubleroom-storage_ladder");
        neutralAdder.Dungeon(PoiSize.Small, "temple_staircase", "sd_temple_staircase", "plains_tiny_visible_doubleroom-crypt");

        // RandomDungeon takes a list of names where Dungeon takes one. The green and dry ground
        // staircases share plainsTinyModifiers2 and the id "ground_staircase", but use different
        // maps and adders.
        greenAdder.RandomDungeon(PoiSize.Tiny, "ground_staircase", "td_ground_staircase_plains", plainsTinyModifiers2);
        dryAdder.RandomDungeon(PoiSize.Tiny, "ground_staircase", "td_ground_staircase_dry_plains", plainsTinyModifiers2);
        neutralAdder.RandomDungeon(PoiSize.Tiny, "wooden_ladder", "thd_wooden_ladder", tinyModifiers, findRadius: true);

        // Unlike the other plains dungeons, crypt passes "prison", a string without the plains_
        // prefix.
        neutralAdder.Dungeon(PoiSize.Tiny, "crypt", "td_crypt", "prison");
        // Challenge strings are colon-separated. The two plains ones end in ":1", while the
        // forest, desert and volcanic ones end in ":0".
        neutralAdder.ChallengeDungeon(PoiSize.Tiny, "cliff_cave", "td_cliff_cave", "challenge_cavern:fallen:1");
        neutralAdder.ChallengeDungeon(PoiSize.Tiny, "temple", "td_temple", "challenge_dungeon:fallen:1");
        
        // ------ Forest ------
        PoiAdder forestAdder = GetAdder("forest:", "maps/poi/forest/", [ "biome:forest" ], forestDropTables);

        // Three lists for the forest random dungeons: lowerTinies goes to wooden_ladder,
        // upperTinies to crypt, and healthyTinies to cliff_cave. Two of these names are also
        // passed singly, to ruined_house_ladder and aqueduct_room.
        List<string> lowerTinies = ["forest_tiny_hidden_crypt-puzzles_ladder", "forest_tiny_hidden_cave-supplies_ladder", "forest_tiny_mixed-camp_ladder", "forest_tiny_hidden_mixed-storage_ladder", "forest_tiny_hidden_crypt-spawners_ladder"],
        upperTinies = ["forest_tiny_visible_crypt-spiketraps", "forest_tiny_visible_mixed-camp"],
        healthyTinies = ["forest_tiny_visible_cave-mine-satyrs", "forest_tiny_visible_cave-mine"];
        
        forestAdder.Poi(PoiSize.Medium, "ruined_blacksmith", "m_blacksmith");
        forestAdder.Poi(PoiSize.Medium, "ruined_claypit", "m_claypit");
        forestAdder.Poi(PoiSize.Medium, "ruined_claypit_satyrs", "m_claypit_satyrs");
        forestAdder.Poi(PoiSize.Medium, "lakeside_camp", "m_lakeside_camp");
        forestAdder.Poi(PoiSize.Medium, "lakeside_ruin", "m_lakeside_ruin");
        forestAdder.Poi(PoiSize.Medium, "clearing_pond_statue", "m_clearing_pond_statue", findRadius: true);
        forestAdder.Poi(PoiSize.Medium, "clearing_pond_bushcrabs", "m_clearing_pond_bushcrab", findRadius: true);
        forestAdder.Poi(PoiSize.Small, "treetop_ruin", "s_treetop_ruin");
        forestAdder.Poi(PoiSize.Small, "satyr_ruin_1", "s_satyr_ruin_1");
        forestAdder.Poi(PoiSize.Small, "satyr_ruin_2", "s_satyr_ruin_2");
        forestAdder.Poi(PoiSize.Small, "pond_ruins", "s_pond_ruins");
        forestAdder.Poi(PoiSize.Small, "ruined_farmhouse", "s_ruined_farmhouse");
        forestAdder.Poi(PoiSize.Small, "mossy_boulders", "s_mossy_boulders");
        forestAdder.Poi(PoiSize.Small, "logging_camp", "s_logging_camp", findRadius:true);
        forestAdder.Poi(PoiSize.Small, "logging_camp_beehive", "s_logging_camp_beehive", findRadius:true);
        forestAdder.Poi(PoiSize.Tiny, "rock_cave", "t_rock_cave");
        // Hidden is passed here by position, in the same slot that other calls fill through the
        // named poiLocationType argument.
        forestAdder.Poi(PoiSize.Tiny, "hidden_chest", "th_chest", PoiLocationType.Hidden, findRadius: true);
        forestAdder.Poi(PoiSize.Tiny, "camp_1", "t_camp_1", findRadius:true);
        forestAdder.Poi(PoiSize.Tiny, "camp_2", "t_camp_2");
        forestAdder.Poi(PoiSize.Tiny, "ruin_chest", "t_camp_3");
        forestAdder.Poi(PoiSize.Tiny, "potman_camp", "t_camp_3_2");
        forestAdder.Poi(PoiSize.Tiny, "treetop_ruin", "t_treetop_ruin");
        forestAdder.Poi(PoiSize.Tiny, "collapsed_roof", "t_collapsed_roof");
        forestAdder.Poi(PoiSize.Tiny, "walled_ruin", "t_walled_ruin");
        forestAdder.Poi(PoiSize.Tiny, "satyr_cave", "t_satyr_cave");
        
        // The two satyr_camp dungeons put a ":1" or ":2" suffix in the id. They use m_ maps, while
        // the other medium dungeons use md_ maps.
        forestAdder.Dungeon(PoiSize.Medium, "satyr_camp:1", "m_clearing_1", "forest_cave_stones");
        forestAdder.Dungeon(PoiSize.Medium, "satyr_camp:2", "m_clearing_2", "forest_crypt_lost_crypt");
        forestAdder.Dungeon(PoiSize.Medium, "entangled_grove", "md_entangled_grove", "forest_cave_pool");
        forestAdder.Dungeon(PoiSize.Medium, "ruined_waterwheel", "md_waterwheel", "forest_medium_satyr_maze");
        forestAdder.Dungeon(PoiSize.Small, "ruined_house_ladder", "sd_ruined_house_ladder", "forest_tiny_hidden_cave-supplies_ladder");
        forestAdder.Dungeon(PoiSize.Small, "aqueduct_room", "sd_aqueduct_room", "forest_tiny_visible_crypt-spiketraps");
        // bear_den and wolf_den share the td_animal_den map. They differ only in their id and the
        // "animal_den:" string.
        forestAdder.Dungeon(PoiSize.Tiny, "bear_den", "td_animal_den", "animal_den:bear");
        forestAdder.Dungeon(PoiSize.Tiny, "wolf_den", "td_animal_den", "animal_den:wolf");
        forestAdder.Dungeon(PoiSize.Tiny, "ground_staircase", "td_ground_staircase", "forest_tiny_visible_mixed-jail");
        forestAdder.RandomDungeon(PoiSize.Tiny, "crypt", "td_crypt", upperTinies);
        forestAdder.Dungeon(PoiSize.Tiny, "tree_stump", "td_tree_stump", "forest_tiny_visible_cave-graves");
        forestAdder.RandomDungeon(PoiSize.Tiny, "wooden_ladder", "thd_wooden_ladder", lowerTinies, findRadius: true);
        forestAdder.RandomDungeon(PoiSize.Tiny, "cliff_cave", "td_forest_cliff_cave", healthyTinies);
        
        forestAdder.ChallengeDungeon(PoiSize.Tiny, "temple", "td_forest_temple", "challenge_dungeon:grey_satyrs:0");
        
        // ------ Desert ------
        PoiAdder desertAdder = GetAdder("desert:", "maps/poi/desert/", [ "biome:desert" ], desertDropTables);

        // Arguments are given by position. After the location type come null, false, the slot that
        // later desert calls fill with a description list (null here), PoiPriority.None, then
        // "boss:satyrboss" and 0f. It is the only Dungeon call in this method that puts a string
        // in the slot after priority.
        desertAdder.Dungeon(PoiSize.Giant, "pyzifax_camp", "satyr_base", "satyr_pre_boss_arena", PoiLocationType.None, null, false, null, PoiPriority.None,
            "boss:satyrboss", 0f);
        // This challenge camp is registered twice with the same map and challenge string: once
        // with Wide here, and once as large_satyr_camp_wet with WideWater at the end of the desert
        // block.
        desertAdder.ChallengeDungeon(PoiSize.Large, "large_satyr_camp_dry", "massive_satyr_camp", "challenge_dungeon:satyrs:desert:0", PoiLocationType.Wide);
        // Apart from pyzifax_camp, every desert entry names Wide or WideWater as its location
        // type, sometimes OR-ed with Hidden.
        desertAdder.Poi(PoiSize.Medium, "satyr_outpost_1", "m_satyr_outpost_1", PoiLocationType.Wide, findRadius: true);
        desertAdder.Poi(PoiSize.Medium, "satyr_outpost_3", "m_satyr_outpost_3", PoiLocationType.Wide);
        desertAdder.Poi(PoiSize.Medium, "satyr_outpost_4", "m_satyr_outpost_4", PoiLocationType.Wide);
        desertAdder.Poi(PoiSize.Medium, "satyr_outpost_2", "m_satyr_outpost_2", PoiLocationType.WideWater, findRadius: true);
        
        // Wide entries are grouped first and their WideWater counterparts follow, within each
        // size.
        desertAdder.Poi(PoiSize.Small, "central_island_camp", "s_central_island_camp", PoiLocationType.Wide);
        desertAdder.Poi(PoiSize.Small, "copper_mining_camp", "s_copper_mining_camp", PoiLocationType.Wide, findRadius: true);
        desertAdder.Poi(PoiSize.Small, "skull_grove", "s_skull_grove", PoiLocationType.Wide, findRadius: true);
        
        desertAdder.Poi(PoiSize.Small, "satyr_outpost_5", "s_satyr_outpost_5", PoiLocationType.WideWater);
        desertAdder.Poi(PoiSize.Small, "satyr_outpost_6", "s_satyr_outpost_6", PoiLocationType.WideWater);

        desertAdder.Poi(PoiSize.Tiny, "rubble_house", "t_rubble_tower", PoiLocationType.Wide);
        desertAdder.Poi(PoiSize.Tiny, "too_many_scorpions", "t_too_many_scorpions", PoiLocationType.Wide);
        desertAdder.Poi(PoiSize.Tiny, "broken_walls", "t_broken_walls", PoiLocationType.Wide);
        desertAdder.Poi(PoiSize.Tiny, "dust_loot", "t_dust_loot", PoiLocationType.Wide, findRadius: true);

        // The | operator combines the Wide and Hidden flags into one PoiLocationType value.
        // "scorpion" fills the positional string slot after the location type, which only the two
        // scorpion nests set among the Poi calls here.
        desertAdder.Poi(PoiSize.Tiny, "scorpion_nest", "th_scorpion_chest", PoiLocationType.Wide | PoiLocationType.Hidden, "scorpion", findRadius: true);
        desertAdder.Poi(PoiSize.Tiny, "scorpion_nest_treasure", "th_scorpion_chest_treasure", PoiLocationType.Wide | PoiLocationType.Hidden, "scorpion", findRadius: true);
        desertAdder.Poi(PoiSize.Tiny, "hidden_bush", "th_hiddenbush", PoiLocationType.Wide | PoiLocationType.Hidden, findRadius: true);
        
        // The _wet entries reuse the dry maps t_broken_walls and t_dust_loot. They get separate
        // ids and WideWater in place of Wide.
        desertAdder.Poi(PoiSize.Tiny, "broken_walls_wet", "t_broken_walls", PoiLocationType.WideWater);
        desertAdder.Poi(PoiSize.Tiny, "dust_loot_wet", "t_dust_loot", PoiLocationType.WideWater, findRadius: true);
        desertAdder.Poi(PoiSize.Tiny, "mini_oasis", "t_mini_oasis", PoiLocationType.WideWater, findRadius: true);
        desertAdder.Poi(PoiSize.Tiny, "overgrown_tower", "t_overgrown_tower", PoiLocationType.WideWater);
        
        desertAdder.Poi(PoiSize.Tiny, "hidden_bush_wet", "th_hidden_bush2", PoiLocationType.WideWater | PoiLocationType.Hidden, findRadius: true);
        desertAdder.Poi(PoiSize.Tiny, "apricot_citizen", "th_apricot_citizen", PoiLocationType.WideWater | PoiLocationType.Hidden, findRadius: true);

        // These eight medium and small desert dungeons pass ["desert:armor_recipes"] and
        // PoiPriority.One by position. The volcanic calls pass the same slots through the named
        // possibleDescriptions and priority arguments.
        desertAdder.Dungeon(PoiSize.Medium, "the_maw", "md_rubble_ruins", "desert_satyr_puzzle", PoiLocationType.Wide, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);
        desertAdder.Dungeon(PoiSize.Medium, "desert_crypt", "md_skeleton_ruin1", "desert_skeleton_dungeon", PoiLocationType.Wide, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);
        desertAdder.Dungeon(PoiSize.Medium, "altar_of_orcus", "md_giant_temple", "desert_crypt_the_hidden_vault", PoiLocationType.Wide, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);
        // hidden_lagoon is the only medium desert dungeon placed with WideWater.
        desertAdder.Dungeon(PoiSize.Medium, "hidden_lagoon", "md_lagoon_entrance", "desert_temple_pool", PoiLocationType.WideWater, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);

        desertAdder.Dungeon(PoiSize.Small, "medusa_temple", "sd_medusa_temple", "medusa_lair", PoiLocationType.Wide, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);
        desertAdder.Dungeon(PoiSize.Small, "fortified_crypt", "sd_skeleton_ruin2", "desert_skeleton_dungeon2", PoiLocationType.Wide, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);
        desertAdder.Dungeon(PoiSize.Small, "large_crypt", "sd_scorpion_temple_ruins", "desert_large_crypt", PoiLocationType.Wide, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);
        desertAdder.Dungeon(PoiSize.Small, "fallen_barracks", "sd_ruin_ladder", "desert_crypt_forgotten_halls", PoiLocationType.WideWater, null, false,
            ["desert:armor_recipes"], PoiPriority.One, null, 0f);

        // The tiny hidden desert dungeons set only priority, by name, and give no description
        // list.
        desertAdder.Dungeon(PoiSize.Tiny, "desert_ruin_stairs", "thd_desert_ruin_stairs", "desert_sunken_ruins", PoiLocationType.Wide | PoiLocationType.Hidden, priority: PoiPriority.One);
        desertAdder.Dungeon(PoiSize.Tiny, "sand_entrance", "thd_sand_entrance", "desert_sand_cave_entrance", PoiLocationType.Wide | PoiLocationType.Hidden,
            priority:PoiPriority.One);
        desertAdder.Dungeon(PoiSize.Tiny, "desert_ruin_ladder", "thd_desert_ruin_ladder", "desert_bridge_puzzle", PoiLocationType.WideWater | PoiLocationType.Hidden,
            priority: PoiPriority.One);

        // All eight tiny desert challenge dungeons use the td_temple map. Four use Wide and four
        // use WideWater, so each of the four challenge strings appears once per location type.
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_satyrs_dry_dungeon", "td_temple", "challenge_dungeon:satyrs:desert:0", PoiLocationType.Wide);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_satyrs_dry_cavern", "td_temple", "challenge_cavern:satyrs:desert:0", PoiLocationType.Wide);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_fallen_dry_dungeon", "td_temple", "challenge_dungeon:fallen:desert:0", PoiLocationType.Wide);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_fallen_dry_cavern", "td_temple", "challenge_cavern:fallen:desert:0", PoiLocationType.Wide);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_satyrs_wet", "td_temple", "challenge_dungeon:satyrs:desert:0", PoiLocationType.WideWater);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_satyrs_dry_cavern_wet", "td_temple", "challenge_cavern:satyrs:desert:0", PoiLocationType.WideWater);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_fallen_dry_dungeon_wet", "td_temple", "challenge_dungeon:fallen:desert:0", PoiLocationType.WideWater);
        desertAdder.ChallengeDungeon(PoiSize.Tiny, "challenge_fallen_dry_cavern_wet", "td_temple", "challenge_cavern:fallen:desert:0", PoiLocationType.WideWater);
        desertAdder.ChallengeDungeon(PoiSize.Large, "large_satyr_camp_wet", "massive_satyr_camp", "challenge_dungeon:satyrs:desert:0", PoiLocationType.WideWater);
        
        // ------ Volcanic ------
        PoiAdder volcanicAdder = GetAdder("volcanic:", "maps/poi/volcanic/", [ "biome:volcanic" ], volcanicDropTables),
            volcanicEdgeAdder = GetAdder("volcanic_edge:", "maps/poi/volcanic/", [ "biome:volcanic_edge" ], volcanicEdgeDropTables);

        // Five volcanic lists: tinyModifiers1 goes to the ground ladders, tinyModifiers2 to the
        // magma vents, tinyModifiers3 to the mineshafts, tinyModifiers4 to the temples, and
        // tinyModifiers5 to mech_stairs. tinyModifiers2 and tinyModifiers3 share their last three
        // names.
        List<string> tinyModifiers1 = [ "volcanic_tiny_cave_ladder_zombies", "volcanic_tiny_cave_ladder_puzzle", "volcanic_tiny_lavacave_ladder_zombies", "volcanic_tiny_lavacave_ladder_puzzle" ],
            tinyModifiers2 = ["volcanic_tiny_cave_puzzle", "volcanic_tiny_cave_zombies", "volcanic_tiny_cave_paths_zombies", "volcanic_tiny_cave_paths_skeletons", "volcanic_tiny_cave_paths_zombies_puzzle"],
            tinyModifiers3 = ["volcanic_tiny_cave_skeletons", "volcanic_tiny_cave_puzzle_zombies", "volcanic_tiny_cave_paths_zombies", "volcanic_tiny_cave_paths_skeletons", "volcanic_tiny_cave_paths_zombies_puzzle"],
            tinyModifiers4 = [ "volcanic_tiny_crypt_skeletons", "volcanic_tiny_crypt_puzzle" ],
            tinyModifiers5 = [ "volcanic_tiny_foundry_2", "volcanic_tiny_foundry_ballista", "volcanic_tiny_foundry_ladder" ];

        // Mediums
        volcanicAdder.Dungeon(PoiSize.Medium, "lava_peninsula_statue", "md_lava_peninsula_statue", "volcanic_crypt",
            possibleDescriptions: ["volcanic:armor_recipes", "dungeon:molten_crypt"], priority: PoiPriority.One);
        // Each medium volcanic dungeon passes two descriptions: the shared
        // "volcanic:armor_recipes" and one name specific to that dungeon.
        volcanicAdder.Dungeon(PoiSize.Medium, "mech_workshop_forge", "md_mech_workshop", "volcanic_foundry",
            possibleDescriptions: [ "volcanic:armor_recipes", "dungeon:mechanicus_foundry" ], priority: PoiPriority.One);
        volcanicAdder.Dungeon(PoiSize.Medium, "mineshaft_explosive", "md_mineshaft_explosive", "volcanic_mineshaft",
            possibleDescriptions: ["volcanic:armor_recipes", "dungeon:overrun_mineshaft"], priority: PoiPriority.One);
        volcanicAdder.Dungeon(PoiSize.Medium, "temple_cave", "md_temple_cave", "volcanic_workshop_multiple_paths",
            possibleDescriptions: [ "volcanic:armor_recipes", "dungeon:volcanic_lair" ], priority: PoiPriority.One);
        volcanicAdder.Dungeon(PoiSize.Medium, "vulcanalia", "md_vulcanalia", "volcanic_crypt_gauntlet",
            possibleDescriptions: [ "volcanic:armor_recipes", "dungeon:ashen_crypt" ], priority: PoiPriority.One);

        // Small
        volcanicAdder.ChallengeDungeon(PoiSize.Small, "mineshaft_geode", "sd_mineshaft_geode", "challenge_cavern:elite:volcanic:0");
        // foundry_elite uses the sd_mineshaft map. The volcanic challenge strings contain "elite",
        // while the volcanic edge ones below contain "fallen".
        volcanicAdder.ChallengeDungeon(PoiSize.Small, "foundry_elite", "sd_mineshaft", "challenge_dungeon:elite:volcanic:0");
        volcanicAdder.RandomDungeon(PoiSize.Small, "temple", "sd_temple", tinyModifiers4, priority: PoiPriority.One);
        volcanicAdder.Dungeon(PoiSize.Small, "mech_puzzle", "sd_mech_puzzle", "volcanic_workshop_puzzle", PoiLocationType.None, null, false,
            [ "volcanic:armor_recipes", "dungeon:forgotten_machinery" ], PoiPriority.One, null, 0f);
        
        // Tiny
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "hidden_ground_ladder", "thd_ground_ladder", tinyModifiers1, PoiLocationType.Hidden);
        // Hidden variants use thd_ maps with PoiLocationType.Hidden. The plain ones that follow
        // use td_ maps with the same lists and no location type.
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "hidden_magma_vent", "thd_magma_vent", tinyModifiers2, PoiLocationType.Hidden);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "ground_ladder", "td_ground_ladder", tinyModifiers1);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "magma_vent", "td_magma_vent", tinyModifiers2);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "ash_temple", "td_ash_temple", tinyModifiers4);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "mineshaft", "td_mineshaft", tinyModifiers3);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "mineshaft_geode", "td_mineshaft_geode", tinyModifiers3);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "mineshaft_iron", "td_mineshaft_iron", tinyModifiers3);
        volcanicAdder.RandomDungeon(PoiSize.Tiny, "mech_stairs", "td_mech_stairs", tinyModifiers5);
        
        // Positional call in which PoiPriority.One fills the priority slot. It is the only Poi
        // call in this method that sets a priority.
        volcanicAdder.Poi(PoiSize.Medium, "burnt_legionnaire_camp", "m_burnt_legionnaire_camp", PoiLocationType.None, null, false, PoiPriority.One, 0f);
        volcanicAdder.Poi(PoiSize.Small, "fallen_roof", "s_fallen_roof");
        volcanicAdder.Poi(PoiSize.Small, "fallen_mech", "s_fallen_mech");
        volcanicAdder.Poi(PoiSize.Small, "geyser_ruins", "s_geyser_ruins");
        volcanicAdder.Poi(PoiSize.Small, "basalt_cliffs", "s_basalt_cliffs", findRadius: true);
        volcanicAdder.Poi(PoiSize.Small, "graveyard", "s_graveyard", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "lava_snake_nest", "t_lava_snake_nest", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "lava_vent_cluster", "t_lava_vent_cluster", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "old_shack", "t_old_shack", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "old_shack_1", "t_old_shack_1");
        volcanicAdder.Poi(PoiSize.Tiny, "geodes", "t_geodes", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "geodes_1", "t_geodes_1", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "iron_ore_cart", "t_iron_ore_cart", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "silver_ore", "t_silver_ore", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "ember_orchids", "t_ember_orchids", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "ash_cart", "t_ash_cart", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "grave", "t_grave", findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "magma_spike_chest", "th_magma_spike_chest", poiLocationType: PoiLocationType.Hidden);
        volcanicAdder.Poi(PoiSize.Tiny, "bone_pile_chest", "th_bone_pile_chest", poiLocationType: PoiLocationType.Hidden);
        volcanicAdder.Poi(PoiSize.Tiny, "burnt_loot_tree", "th_burnt_loot_tree", poiLocationType: PoiLocationType.Hidden);
        volcanicAdder.Poi(PoiSize.Tiny, "laser_chest", "th_laser_chest", poiLocationType: PoiLocationType.Hidden);
        volcanicAdder.Poi(PoiSize.Tiny, "ash_chest", "th_ash_chest", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        volcanicAdder.Poi(PoiSize.Tiny, "geyser_loot", "th_geyser", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        
        // Cluster gets null for its map and a list of "size:name" strings. The names match the
        // Tiny and Small entries registered further down through volcanicEdgeAdder.
        volcanicEdgeAdder.Cluster(PoiSize.Large, "ruined_town", null, ["tiny:ruined_home_6x7", "tiny:ruined_home_8x6", "tiny:ruined_home_8x8", "tiny:ruined_home_10x6", "tiny:ruined_home_12x12",
                "tiny:ash_men_friends", "small:flooded_home", "small:ruined_villa"]
        );
        // The list adds "tiny:dungeon:ash_temple", which matches the ash_temple random dungeon
        // registered on the same adder.
        volcanicEdgeAdder.ClusterDungeon(PoiSize.Large, "ruined_town_dungeon", null,
            ["tiny:ruined_home_6x7", "tiny:ruined_home_8x6", "tiny:ruined_home_8x8", "tiny:ruined_home_10x6", "tiny:ruined_home_12x12", "tiny:ash_men_friends", "tiny:dungeon:ash_temple",
                "small:flooded_home", "small:ruined_villa"]);
        
        // volcanicEdgeAdder shares PathPrefix "maps/poi/volcanic/" with volcanicAdder. So
        // fallen_roof, graveyard and geyser_ruins reuse the same map names, but under the
        // volcanic_edge: prefix and the edge drop tables.
        volcanicEdgeAdder.Poi(PoiSize.Small, "ash_farm", "s_ash_farm");
        volcanicEdgeAdder.Poi(PoiSize.Small, "ruined_villa", "s_ruined_villa");
        volcanicEdgeAdder.Poi(PoiSize.Small, "flooded_home", "s_flooded_home");
        volcanicEdgeAdder.Poi(PoiSize.Small, "geysers_lava_river", "s_geysers_lava_river", findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Small, "fallen_roof", "s_fallen_roof");
        volcanicEdgeAdder.Poi(PoiSize.Small, "graveyard", "s_graveyard", findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Small, "geyser_ruins", "s_geyser_ruins");

        // The edge challenge dungeons use the same two maps as the volcanic ones, with "fallen"
        // strings instead of "elite".
        volcanicEdgeAdder.ChallengeDungeon(PoiSize.Small, "mineshaft_geode", "sd_mineshaft_geode", "challenge_cavern:fallen:volcanic:0");
        volcanicEdgeAdder.ChallengeDungeon(PoiSize.Small, "mineshaft_ore", "sd_mineshaft", "challenge_dungeon:fallen:volcanic:0");
        
        // The five ruined homes registered here are the "tiny:ruined_home_..." members named by
        // the two clusters above.
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ruined_home_6x7", "t_ruined_home_6x7");
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ruined_home_8x6", "t_ruined_home_8x6");
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ruined_home_8x8", "t_ruined_home_8x8");
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ruined_home_10x6", "t_ruined_home_10x6");
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ruined_home_12x12", "t_ruined_home_12x12");
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ash_men_friends", "t_ash_men_friends", findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ember_orchids", "t_ember_orchids", findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "ash_cart", "t_ash_cart", findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "grave", "t_grave", findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "geyser_loot", "th_geyser", poiLocationType: PoiLocationType.Hidden, findRadius: true);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "magma_spike_chest", "th_magma_spike_chest", poiLocationType: PoiLocationType.Hidden);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "bone_pile_chest", "th_bone_pile_chest", poiLocationType: PoiLocationType.Hidden);
        volcanicEdgeAdder.Poi(PoiSize.Tiny, "burnt_loot_tree", "th_burnt_loot_tree", poiLocationType: PoiLocationType.Hidden);
        volcanicEdgeAdder.RandomDungeon(PoiSize.Tiny, "ground_ladder", "td_ground_ladder", tinyModifiers1);
        volcanicEdgeAdder.RandomDungeon(PoiSize.Tiny, "magma_vent", "td_magma_vent", tinyModifiers2);
        volcanicEdgeAdder.RandomDungeon(PoiSize.Tiny, "ash_temple", "td_ash_temple", tinyModifiers4);
        volcanicEdgeAdder.RandomDungeon(PoiSize.Tiny, "mineshaft", "td_mineshaft", tinyModifiers3);
        volcanicEdgeAdder.RandomDungeon(PoiSize.Tiny, "hidden_ground_ladder", "thd_ground_ladder", tinyModifiers1, PoiLocationType.Hidden);
        volcanicEdgeAdder.RandomDungeon(PoiSize.Tiny, "hidden_magma_vent", "thd_magma_vent", tinyModifiers2, PoiLocationType.Hidden);


        // ------ Bosses ------
        poiData.Add(new() {
            Id = "boss:owl", BiomeIds = [], Map = "maps/poi/plains/boss_minervas_owl_spawn", Size = PoiSize.Medium, PoiType = PoiType.ExteriorMap,
            BossId = "boss:minervas_owl", PoiLocationType = PoiLocationType.Clearing
        });
        // Boss entries are written out in full: the whole Id and Map, empty BiomeIds, and
        // PoiLocationType.Clearing. Cyclops and vulcan set DropTables to the desert and volcanic
        // tables; owl and di_inferi leave DropTables unset.
        poiData.Add(new() {
            Id = "boss:cyclops", BiomeIds = [], Map = "maps/poi/desert/boss_satyr_temple", Size = PoiSize.Medium, PoiType = PoiType.HandcraftedDungeon,
            BossId = "boss:cyclops_eye", TypeDataId = "pre_cyclop", DropTables = desertDropTables, PoiLocationType = PoiLocationType.Clearing
        });
        // di_inferi is the only boss map under maps/dungeons/entrances instead of maps/poi.
        poiData.Add(new() {
            Id = "boss:di_inferi", BiomeIds = [], Map = "maps/dungeons/entrances/orcus_entrance", Size = PoiSize.Small, PoiType = PoiType.HandcraftedDungeon,
            BossId = "boss:di_inferi", TypeDataId = "di_inferi_arena", PoiLocationType = PoiLocationType.Clearing
        });
        poiData.Add(new() {
            Id = "boss:vulcan", BiomeIds = [], Map = "maps/poi/volcanic/boss_vulcan_entrance", Size = PoiSize.Medium, PoiType = PoiType.HandcraftedDungeon,
            BossId = "boss:talos", TypeDataId = "talos_pre_dungeon:entry", DropTables = volcanicDropTables,
            PoiLocationType = PoiLocationType.Clearing
        });

        // ------- Entrances ------
        foreach (var desertEntrances in new[] {"desert_entrance_northwest", "desert_entrance_north", "desert_entrance_northeast"}) {
            // Substring(7) drops the first seven characters, "desert_". For example,
            // "desert_entrance_north" becomes map "maps/poi/desert/entrance_north" with id
            // "special:desert_entrance_north". Each entrance gets a fresh DropTables whose second
            // argument is "desert:start", where desertDropTables uses "desert:major".
            poiData.Add(new() {
                Id = $"special:{desertEntrances}", BiomeIds = [], Map = $"maps/poi/desert/{desertEntrances.Substring(7)}", Size = PoiSize.Giant,
                PoiType = PoiType.ExteriorMap, DropTables = CreateDropTables("desert:minor", "desert:start", "desert:supplies", "desert:poi"),
                PoiLocationType = PoiLocationType.Clearing
            });
        }

        // ------ Trailer Tree ------
        PoiAdder trailerAdder = GetAdder("trailer:", "maps/poi/", [ "biome:flat" ], plainsDropTables);

        // Returns the list that every adder was handed and that the direct Add calls wrote to.
        return poiData;
    }
}
