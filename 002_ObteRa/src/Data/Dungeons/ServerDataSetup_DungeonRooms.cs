/*
 * Builds and returns a flat list of DungeonRoomDataModel records, each tying a room id to an
 * interior map path and, for some rooms, an exterior map, display name, icon, loot table, exit
 * direction and boss flag. One static method fills a single local list in a fixed order. It does
 * this partly with inline object initializers and partly through three local helper functions that
 * capture that list and append records with preset fields. The records fall into hand-crafted
 * rooms, boss rooms, Entrance rooms that carry an exterior map, and TunnelHorizontal rooms.
 * Nothing is validated or deduplicated, and each call builds a fresh list of fresh records.
 */
using Shared.Text;
using ObteRa.Models.Dungeons;

namespace ObteRa.Data.Dungeons;

/// <summary>
/// Has no fields and no instance members, so callers only ever use the static SetupDungeonRoomData.
/// Because every call allocates a new list and new records, changes a caller makes to one returned
/// list never show up in a later call.
/// </summary>
public class ServerDataSetup_DungeonRooms
{
    /// <summary>
    /// Appends every record to one local list and returns it. The list order is exactly the order
    /// of the Register, RegisterBoss, RegisterChallenge and inline Add calls. The three helpers are
    /// declared after the return statement, which C# permits for local functions, and they are
    /// still callable from the top of the method. No check stops two records from sharing an Id, a
    /// map path or a display name, so uniqueness of Id depends entirely on the literals written
    /// here.
    /// </summary>
    public static List<DungeonRoomDataModel> SetupDungeonRoomData()
    {
        // Declared before the first Register call because all three local helpers capture this
        // variable and append to this same instance. Records added inline and records added
        // through a helper therefore end up interleaved in one list, in call order.
        var dungeonRoomData = new List<DungeonRoomDataModel>();

        // Ambient dungeon rooms (hand-crafted).
        Register("trailer_temple", displayName: "Temple of the Gods", mapPath: "maps/dungeons/dev/trailer_temple");
        // The only Register call in the method that passes no displayName, so this record keeps
        // DisplayName null. It still gets the helper's defaults: HandCrafted orientation, icon
        // "dungeon_skull", ExitDirection 1 and no loot table.
        Register("tile_test", mapPath: "maps/dungeons/dev/tile_test");
        // DisplayName is a StringId?, yet these calls pass string literals. That compiles only
        // through an implicit conversion from string to StringId, so each literal is turned into a
        // StringId at the call site.
        Register("prison", displayName: "Ancient Prison", mapPath: "maps/dungeons/plains/plains_prison");
        // Passes exitDirection: 3f and so overrides the helper's default of 1f. Every Register
        // call that omits the argument stores ExitDirection 1, while this one stores 3. In this
        // method only exitDirection and lootTableId are ever overridden; iconId and bossDungeon
        // never are.
        Register("plains_tiny_hidden_spike-corridor_ladder", displayName: "Trapped Corridor", mapPath: "maps/dungeons/plains/tiny_plains_trailerdungeon_spiketraps", exitDirection: 3f);
        Register("plains_tiny_visible_arrow-corridor", displayName: "Guarded Corridor", mapPath: "maps/dungeons/plains/tiny_plains_trailerdungeon_remake");
        Register("plains_tiny_visible_doubleroom-crypt", displayName: "Twin Crypt", mapPath: "maps/dungeons/plains/tiny_plains_doubleroom");
        // Another 3f override of the default. The same value appears on several other Register
        // calls further down, so a search for "exitDirection: 3f" finds every record that does not
        // keep 1.
        Register("plains_tiny_hidden_doubleroom-storage_ladder", displayName: "Storage Cellar", mapPath: "maps/dungeons/plains/tiny_plains_doubleroom_storage", exitDirection: 3f);
        Register("plains_tiny_visible_basin-puzzle", displayName: "Guarded Contraption", mapPath: "maps/dungeons/plains/plains_cave_basin_puzzle");
        Register("plains_tiny_hidden_basin-grave_ladder", displayName: "Hero's Slumber", mapPath: "maps/dungeons/plains/tiny_plains_basin", exitDirection: 3f);
        // These Register entries pass neither a loot table nor an exit direction, so each gets
        // LootTableId null and ExitDirection 1 through the helper's optional parameter defaults.
        Register("plains_medium_cave_puzzle", displayName: "Grotto of the Restless", mapPath: "maps/dungeons/plains/plains_cave_web");
        Register("plains_medium_cave_multiple_paths", displayName: "Hidden Bastion", mapPath: "maps/dungeons/plains/plains_cave_multiple_paths");
        Register("plains_medium_cave_fallen_vault", displayName: "Fallen Vault", mapPath: "maps/dungeons/plains/plains_crypt_vault");
        Register("plains_medium_cave_subterranean_lake", displayName: "Subterranean Lake", mapPath: "maps/dungeons/plains/plains_cave_underground-river");
        // The id includes a colon and differs from the next entry only after it, while both share
        // the display name "Animal Den". Display names are not unique in this list; only the Id
        // tells the two records apart.
        Register("animal_den:bear", displayName: "Animal Den", mapPath: "maps/dungeons/forest/animal_den_bear");
        Register("animal_den:wolf", displayName: "Animal Den", mapPath: "maps/dungeons/forest/animal_den_wolf");
        // Like the animal den ids, this id contains a colon. The helper copies the string into Id
        // unchanged and neither splits nor checks it.
        Register("tree_room:chest", displayName: "Hidden Tree Room", mapPath: "maps/dungeons/forest/tree_room");
        Register("forest_tiny_visible_crypt-spiketraps", displayName: "Trapped Cellar", mapPath: "maps/dungeons/forest/tiny_forest_crypt_rooms_spiketraps");
        Register("forest_tiny_visible_cave-graves", displayName: "Burial Site", mapPath: "maps/dungeons/forest/forest_cave_crypt");
        Register("forest_tiny_visible_mixed-jail", displayName: "Underground Jail Cell", mapPath: "maps/dungeons/forest/forest_cavecrypt");
        // From the same 3f override group. Because the helper takes named optional parameters, a
        // call can set exitDirection without also listing iconId or lootTableId.
        Register("forest_tiny_hidden_crypt-puzzles_ladder", displayName: "Trial Chamber", mapPath: "maps/dungeons/forest/tiny_forest_crypt_rooms", exitDirection: 3f);
        Register("forest_tiny_hidden_cave-supplies_ladder", displayName: "Supply Depot", mapPath: "maps/dungeons/forest/forest_cave_store", exitDirection: 3f);
        Register("forest_tiny_mixed-camp_ladder", displayName: "Makeshift Camp", mapPath: "maps/dungeons/forest/forest_cavecrypt_ladder", exitDirection: 3f);
        // The map path ends in an underscore. The helper stores mapPath exactly as given in
        // InteriorWorldMapId, with no trimming or normalizing.
        Register("forest_tiny_visible_cave-mine", displayName: "Fallen Mine", mapPath: "maps/dungeons/forest/tiny_forest_mine_");
        Register("forest_tiny_visible_cave-mine-satyrs", displayName: "Conquered Mine", mapPath: "maps/dungeons/forest/tiny_forest_mine2_");
        Register("forest_tiny_visible_mixed-camp", displayName: "Hidden Camp", mapPath: "maps/dungeons/forest/forest_brokenroom");
        Register("forest_tiny_hidden_crypt-spawners_ladder", displayName: "Protected Crypt", mapPath: "maps/dungeons/forest/tiny_forest_cryptroom", exitDirection: 3f);
        Register("forest_tiny_hidden_mixed-storage_ladder", displayName: "Hidden Stash", mapPath: "maps/dungeons/forest/forest_brokenroom_stash", exitDirection: 3f);
        // Begins the Register calls that pass lootTableId, which run through the Medusa entry
        // below. These are the only Register calls that set a loot table; every other record added
        // through Register has LootTableId null.
        Register("forest_medium_crypt_gauntlet", displayName: "Path of Strife", mapPath: "maps/dungeons/forest/forest_crypt_gauntlet", lootTableId: "dungeon:path_of_strife");
        Register("forest_medium_crypt_spikepuzzle", displayName: "The Hidden Chambers", mapPath: "maps/dungeons/forest/forest_crypt_spikepuzzle", lootTableId: "dungeon:hidden_chambers");
        Register("forest_medium_satyr_maze", displayName: "Fortified Maze", mapPath: "maps/dungeons/forest/forest_maze", lootTableId: "dungeon:gray_satyr_stronghold");
        Register("forest_medium_druid_grove", displayName: "Druid Grove", mapPath: "maps/dungeons/forest/forest_druid_grove", lootTableId: "dungeon:druid_grove");
        // Passes lootTableId but no exitDirection, so this record carries a loot table reference
        // together with the default ExitDirection 1 and the default "dungeon_skull" icon.
        Register("desert_skeleton_dungeon", displayName: "Desert Crypt", mapPath: "maps/dungeons/desert/desert_skeleton_cave1", lootTableId: "dungeon:desert_crypt");
        Register("desert_skeleton_dungeon2", displayName: "Fortified Crypt", mapPath: "maps/dungeons/desert/desert_skeleton_cave2", lootTableId: "dungeon:fortified_crypt");
        Register("desert_temple_pool", displayName: "Hidden Lagoon", mapPath: "maps/dungeons/desert/desert_temple_lagoon", lootTableId: "dungeon:hidden_lagoon");
        Register("desert_satyr_puzzle", displayName: "The Maw", mapPath: "maps/dungeons/desert/desert_satyr_puzzle", lootTableId: "dungeon:the_maw");
        Register("desert_large_crypt", displayName: "Fallen Crypt", mapPath: "maps/dungeons/desert/dungeon_FallenCrypt_1", lootTableId: "dungeon:large_crypt");
        Register("desert_fallen_barracks", displayName: "Fallen Barracks", mapPath: "maps/dungeons/desert/dungeon_FallenBarracks", lootTableId: "dungeon:fallen_barracks");
        Register("desert_altar_of_orcus", displayName: "Hidden Altar", mapPath: "maps/dungeons/desert/dungeon_OrcusAltar_sam", lootTableId: "dungeon:altar_of_orcus");
        // The last Register call in this batch that sets a loot table. The two Sand Cave entries
        // that follow omit it and fall back to null.
        Register("medusa_lair", displayName: "Medusa's Gallery of Souls", mapPath: "maps/dungeons/desert/medusa_lair", lootTableId: "dungeon:medusas_lair");
        // This id and the next both have the display name "Sand Cave" but point to different
        // interior maps, so the display name cannot be used to look up a record.
        Register("desert_sand_cave_entrance", displayName: "Sand Cave", mapPath: "maps/dungeons/desert/sand_cave_entrance");
        Register("desert_sand_cave", displayName: "Sand Cave", mapPath: "maps/dungeons/desert/sand_cave");
        Register("desert_sunken_ruins", displayName: "Sunken Ruins", mapPath: "maps/dungeons/desert/desert_tiny_sunken_ruin");
        // Falls outside the ladder-named group, yet it still overrides exitDirection with 3f. The
        // stored value depends only on the argument passed, never on the id.
        Register("desert_bridge_puzzle", displayName: "Bandit Pit", mapPath: "maps/dungeons/desert/desert_canyon_puzzle", exitDirection: 3f);
        // RegisterBoss always sets BossDungeon true and IconId null. No RegisterBoss call passes
        // exitDirection, so all of these records keep ExitDirection 1. This call passes no
        // displayName either, so DisplayName stays null.
        RegisterBoss("pre_cyclop", mapPath: "maps/dungeons/desert/pre_cyclop_dungeon_2.5");
        RegisterBoss("cyclops_arena", mapPath: "maps/dungeons/arenas/cyclops_arena");
        RegisterBoss("satyr_pre_boss_arena", mapPath: "maps/dungeons/desert/satyr_pre_boss_arena");
        RegisterBoss("satyr_boss_arena", mapPath: "maps/dungeons/arenas/satyr_boss_arena");
        // The volcanic Register calls pass no loot table, so all of these records keep LootTableId
        // null, unlike the forest and desert run that ends with the Medusa entry.
        Register("volcanic_workshop_puzzle", displayName: "Forgotten Machinery", mapPath: "maps/dungeons/volcano/volcanic_workshop_puzzle");
        Register("volcanic_workshop_multiple_paths", displayName: "Volcanic Lair", mapPath: "maps/dungeons/volcano/volcanic_workshop_multiple_paths");
        Register("volcanic_crypt_gauntlet", displayName: "Ashen Crypt", mapPath: "maps/dungeons/volcano/volcanic_crypt_gauntlet");
        Register("volcanic_foundry", displayName: "Flamines Volcanalis Foundry", mapPath: "maps/dungeons/volcano/volcanic_workshop");
        Register("volcanic_mineshaft", displayName: "Overrun Mineshaft", mapPath: "maps/dungeons/volcano/volcanic_cave_mineshaft");
        Register("volcanic_crypt", displayName: "Molten Crypt", mapPath: "maps/dungeons/volcano/volcanic_crypt");
        // Four consecutive volcanic entries override exitDirection with 3f. The non-ladder
        // volcanic entries that follow keep the default 1.
        Register("volcanic_tiny_cave_ladder_zombies", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-ladder-zombies", exitDirection: 3f);
        Register("volcanic_tiny_cave_ladder_puzzle", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-ladder-puzzle", exitDirection: 3f);
        Register("volcanic_tiny_lavacave_ladder_zombies", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_lavacave-ladder-zombies", exitDirection: 3f);
        Register("volcanic_tiny_lavacave_ladder_puzzle", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_lavacave-ladder-puzzle", exitDirection: 3f);
        // Several volcanic ids share the display name "Hidden Cave", and they are distinguished
        // only by Id and InteriorWorldMapId.
        Register("volcanic_tiny_cave_puzzle", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-puzzle");
        Register("volcanic_tiny_cave_zombies", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-zombies");
        Register("volcanic_tiny_cave_paths_zombies", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-paths-zombies");
        Register("volcanic_tiny_cave_paths_skeletons", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-paths-skeletons");
        Register("volcanic_tiny_cave_paths_zombies_puzzle", displayName: "Hidden Cave", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-paths-zombies-puzzle");
        Register("volcanic_tiny_cave_skeletons", displayName: "Abandoned Mine", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-skeletons");
        Register("volcanic_tiny_cave_puzzle_zombies", displayName: "Abandoned Mine", mapPath: "maps/dungeons/volcano/tiny_volcanic_cave-puzzle-zombies");
        Register("volcanic_tiny_crypt_skeletons", displayName: "Ashen Crypt", mapPath: "maps/dungeons/volcano/tiny_volcanic_crypt-skeletons");
        Register("volcanic_tiny_crypt_puzzle", displayName: "Ashen Crypt", mapPath: "maps/dungeons/volcano/tiny_volcanic_crypt-puzzle");
        Register("volcanic_tiny_foundry_2", displayName: "Abandoned Workshop", mapPath: "maps/dungeons/volcano/tiny_volcanic_foundry_2");
        Register("volcanic_tiny_foundry_ballista", displayName: "Abandoned Workshop", mapPath: "maps/dungeons/volcano/tiny_volcanic_foundry-ballista-puzzle");
        Register("volcanic_tiny_foundry_ladder", displayName: "Abandoned Workshop", mapPath: "maps/dungeons/volcano/tiny_volcanic_foundry-ladder");
        // The only RegisterBoss call that passes a displayName; every other RegisterBoss record
        // keeps DisplayName null. The colon-suffixed ids here are stored as written.
        RegisterBoss("talos_pre_dungeon:entry", displayName: "Temple of Vulcan", mapPath: "maps/dungeons/volcano/talos_dungeon_entry");
        RegisterBoss("talos_pre_dungeon:bridge", mapPath: "maps/dungeons/volcano/talos_dungeon_bridge");
        RegisterBoss("talos_pre_dungeon:backdoor", mapPath: "maps/dungeons/volcano/talos_dungeon_backdoor");
        // The last helper call before the inline Add section. Any boss record that needs a loot
        // table or an icon has to be written inline, because RegisterBoss has no parameter for
        // either.
        RegisterBoss("talos", mapPath: "maps/dungeons/arenas/talos_arena");

        // Written inline because it needs fields no helper can set: an ExteriorWorldMapId and an
        // explicit IsGeneratedDungeonEntrance. It is the only record in the method that sets
        // IsGeneratedDungeonEntrance. It also combines HandCrafted orientation with an exterior
        // map, which no Register call produces.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "forbidden_forest",
            DisplayName = "The Forbidden Forest",
            ExteriorWorldMapId = "maps/poi/forest/forbidden_forest",
            InteriorWorldMapId = "maps/poi/forest/forbidden_forest_interior1",
            IsGeneratedDungeonEntrance = false,
            Orientation = DungeonRoomDataModel.RoomOrientation.HandCrafted,
            IconId = "dungeon_skull",
            ExitDirection = 1f,
        });

        // Hand-crafted boss dungeons.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "di_inferi_arena",
            ExteriorWorldMapId = "maps/dungeons/entrances/orcus_entrance",
            InteriorWorldMapId = "maps/dungeons/arenas/di_inferi",
            Orientation = DungeonRoomDataModel.RoomOrientation.HandCrafted,
            LootTableId = "boss:di_inferi",
            IconId = "dungeon_skull",
            BossDungeon = true,
            ExitDirection = 1f,
        });
        // Like the boss record just above it, this one is built inline rather than through
        // RegisterBoss. It needs a LootTableId and the "dungeon_skull" icon, while RegisterBoss
        // offers no loot table parameter and forces IconId to null.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "temple_of_vulcan",
            ExteriorWorldMapId = "maps/dungeons/entrances/vulcan_entrance",
            InteriorWorldMapId = "maps/dungeons/arenas/vulcan_arena",
            Orientation = DungeonRoomDataModel.RoomOrientation.HandCrafted,
            LootTableId = "boss:talos_prototype",
            IconId = "dungeon_skull",
            ExitDirection = 1f,
            BossDungeon = true,
        });

        // An Entrance record with both an interior map and an exterior map. It uses the same
        // exterior map path as the di_inferi_arena record above but a different orientation. It is
        // the only Entrance record here that sets an IconId.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_entrance",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_entrance",
            Orientation = DungeonRoomDataModel.RoomOrientation.Entrance,
            ExteriorWorldMapId = "maps/dungeons/entrances/orcus_entrance",
            IconId = "dungeon_skull_red_eyes",
        });
        // Has no exterior map and no display name; only Id, InteriorWorldMapId and Orientation are
        // set, so every other field keeps whatever value the model gives it by default.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_final",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_final_room_left",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });

        // Generated dungeon rooms (procedural placement)
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_horizontal_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_horizontal_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // Each of these inline records sets the same three fields that RegisterChallenge sets.
        // Writing them inline or through the helper gives records with identical field
        // assignments.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_vertical_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_vertical_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // The id and the map file name match here, as they do for the neighbouring inline tunnel
        // records. Nothing enforces that match, so renaming one does not rename the other.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_BR_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_BR_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_TL_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_TL_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_BL_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_BL_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "dungeon_TR_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/dungeon_TR_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // RegisterChallenge is the short form of the inline three-field tunnel records above. This
        // run adds twelve plains caverns in numeric order, followed by four desert ones, and each
        // path matches its id.
        RegisterChallenge("cavern_1", "maps/dungeons/challenge_rooms/plains/cavern_1");
        RegisterChallenge("cavern_2", "maps/dungeons/challenge_rooms/plains/cavern_2");
        RegisterChallenge("cavern_3", "maps/dungeons/challenge_rooms/plains/cavern_3");
        RegisterChallenge("cavern_4", "maps/dungeons/challenge_rooms/plains/cavern_4");
        RegisterChallenge("cavern_5", "maps/dungeons/challenge_rooms/plains/cavern_5");
        RegisterChallenge("cavern_6", "maps/dungeons/challenge_rooms/plains/cavern_6");
        RegisterChallenge("cavern_7", "maps/dungeons/challenge_rooms/plains/cavern_7");
        RegisterChallenge("cavern_8", "maps/dungeons/challenge_rooms/plains/cavern_8");
        RegisterChallenge("cavern_9", "maps/dungeons/challenge_rooms/plains/cavern_9");
        RegisterChallenge("cavern_10", "maps/dungeons/challenge_rooms/plains/cavern_10");
        RegisterChallenge("cavern_11", "maps/dungeons/challenge_rooms/plains/cavern_11");
        RegisterChallenge("cavern_12", "maps/dungeons/challenge_rooms/plains/cavern_12");
        // The desert challenge rooms use the same helper. Only the folder in the path differs from
        // the plains entries, and the helper stores the path unchanged.
        RegisterChallenge("sand_cavern_1", "maps/dungeons/challenge_rooms/desert/sand_cavern_1");
        RegisterChallenge("sand_cavern_2", "maps/dungeons/challenge_rooms/desert/sand_cavern_2");
        RegisterChallenge("sand_cavern_3", "maps/dungeons/challenge_rooms/desert/sand_cavern_3");
        RegisterChallenge("sand_cavern_4", "maps/dungeons/challenge_rooms/desert/sand_cavern_4");
        // This Entrance record points to the same interior map as the sand crypt entrance below,
        // but to a different exterior map. Two ids therefore lead from different exterior
        // locations into one interior layout.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "sand_cavern_entrance",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/desert/sand_cavern_entrance_1",
            ExteriorWorldMapId = "maps/poi/forest/td_forest_cliff_cave",
            Orientation = DungeonRoomDataModel.RoomOrientation.Entrance,
        });
        // Its interior map is shared with sand_cavern_entrance, and its exterior map differs.
        // Changing the shared interior path on one record does not update the other.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "sand_crypt_entrance",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/desert/sand_cavern_entrance_1",
            ExteriorWorldMapId = "maps/poi/desert/td_temple",
            Orientation = DungeonRoomDataModel.RoomOrientation.Entrance,
        });
        // This record and sand_crypt_final reference the same interior map under different ids, so
        // each id resolves to the same layout.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "sand_cavern_final",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/desert/sand_cavern_final_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "sand_crypt_final",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/desert/sand_cavern_final_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // Uses the same exterior map as sand_cavern_entrance, so two Entrance records share that
        // exterior map path while their interior maps differ.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_entrance",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/plains/cavern_entrance_1",
            ExteriorWorldMapId = "maps/poi/forest/td_forest_cliff_cave",
            Orientation = DungeonRoomDataModel.RoomOrientation.Entrance,
        });
        // Has no exterior map, like the other final-room records; only the Entrance records in
        // this section set ExteriorWorldMapId.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_final",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/plains/cavern_final_left_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // Unlike the numbered caverns, these paths sit directly in the challenge_rooms folder with
        // no region subfolder. The id still appears as the final path segment.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_vertical_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_vertical_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_vertical_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_vertical_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_horizontal_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_horizontal_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_horizontal_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_horizontal_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // Large and numbered variants of each cavern id are added as separate records. Each one
        // needs its own Add call, and no code pairs them.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_BR_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_BR_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_BR_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_BR_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_BL_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_BL_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_BL_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_BL_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_TR_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_TR_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_TR_small",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_TR_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_TR_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_TR_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_TL_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_TL_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_TL_small",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_TL_small",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_TL_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_TL_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // The last of the inline cavern records. Like the rest, it sets only Id,
        // InteriorWorldMapId and Orientation.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "cavern_L_large",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/cavern_L_large",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // An Entrance record whose exterior map is also used by volcanic_cavern_entrance further
        // down, so two ids share that exterior map path.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_entrance",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_entrance",
            ExteriorWorldMapId = "maps/poi/volcanic/sd_mineshaft",
            Orientation = DungeonRoomDataModel.RoomOrientation.Entrance,
        });
        // The foundry records follow the same pattern as the cavern and sand cavern groups: one
        // Entrance record, one final-room record, then a series of TunnelHorizontal records.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_final_room",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_final_room",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // Five numbered foundry tunnel records are added inline one after another. Each has its
        // own Add call, so inserting a sixth means copying this block.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_horizontal_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_horizontal_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_horizontal_2",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_horizontal_2",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_horizontal_3",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_horizontal_3",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_horizontal_4",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_horizontal_4",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "foundry_horizontal_5",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/foundry_horizontal_5",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // Four volcano challenge rooms go through RegisterChallenge, with map paths in a volcano
        // subfolder that matches their ids.
        RegisterChallenge("lava_cavern_1", "maps/dungeons/challenge_rooms/volcano/lava_cavern_1");
        RegisterChallenge("lava_cavern_2", "maps/dungeons/challenge_rooms/volcano/lava_cavern_2");
        RegisterChallenge("lava_cavern_3", "maps/dungeons/challenge_rooms/volcano/lava_cavern_3");
        RegisterChallenge("lava_cavern_4", "maps/dungeons/challenge_rooms/volcano/lava_cavern_4");
        // Shares its exterior map with foundry_entrance, and its interior map is taken from the
        // volcano challenge folder.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_entrance",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcano/lava_cavern_entrance_1",
            ExteriorWorldMapId = "maps/poi/volcanic/sd_mineshaft",
            Orientation = DungeonRoomDataModel.RoomOrientation.Entrance,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_final",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcano/lava_cavern_final_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        // These volcanic tunnel paths sit directly in challenge_rooms rather than in the volcano
        // subfolder used by the lava caverns above.
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_horizontal_1",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcanic_cavern_horizontal_1",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_horizontal_2",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcanic_cavern_horizontal_2",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_horizontal_3",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcanic_cavern_horizontal_3",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_horizontal_4",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcanic_cavern_horizontal_4",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });
        dungeonRoomData.Add(new DungeonRoomDataModel
        {
            Id = "volcanic_cavern_horizontal_5",
            InteriorWorldMapId = "maps/dungeons/challenge_rooms/volcanic_cavern_horizontal_5",
            Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal,
        });

        // A second batch of Register calls. Because appends follow call order, these records come
        // after every tunnel and Entrance record in the returned list. None of them passes a loot
        // table, and each gets the helper's HandCrafted orientation and "dungeon_skull" icon.
        Register("plains_cave_lungs", displayName: "Decayed Grotto", mapPath: "maps/dungeons/plains/plains_cave_lungs");
        Register("plains_cave_narrow", displayName: "The Barren Maze", mapPath: "maps/dungeons/plains/plains_cave_narrow");
        Register("plains_cave_gauntlet", displayName: "Cavern of Broken Bones", mapPath: "maps/dungeons/plains/plains_cave_gauntlet");
        Register("plains_cave_trail_puzzle", displayName: "Chasm of Sorrows", mapPath: "maps/dungeons/plains/plains_cave_trail_puzzle");
        // The only call in this second batch that overrides exitDirection, so this record stores 3
        // while the rest of the batch stores 1.
        Register("plains_cave_corridor", displayName: "Cure of Robigus", mapPath: "maps/dungeons/plains/plains_cave_basin_ladder", exitDirection: 3f);
        // Many ids in this batch pass the same map path as the first trailer_temple record.
        // InteriorWorldMapId is therefore not unique across the list, and only Id distinguishes
        // these records.
        Register("plains_crypt_altar", displayName: "Sect of Libitina", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("plains_crypt_armory", displayName: "Buried Fort", mapPath: "maps/dungeons/plains/plains_crypt_ruin");
        Register("plains_crypt_pots", displayName: "Cracked Kiln", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("plains_crypt_grid", displayName: "Forgotten Settlement", mapPath: "maps/dungeons/dev/trailer_temple");
        // The id and the map path name differ here. Records are matched to maps only through the
        // path string passed in, not through the id.
        Register("plains_crypt_tomb", displayName: "Quaestor's Tomb", mapPath: "maps/dungeons/plains/plains_cave_basin");
        Register("forest_cave_pool", displayName: "Pool of Reflection", mapPath: "maps/dungeons/forest/forest_cave_druid");
        Register("forest_cave_orchard", displayName: "Fecund Garden", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("forest_cave_tangle", displayName: "Faunus' Maze", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("forest_cave_stones", displayName: "Hall of the Oreads", mapPath: "maps/dungeons/forest/forest_cave_gauntlet");
        Register("forest_cave_old_tree", displayName: "Theatre of the Wild", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("forest_crypt_halls_of_metamorphosis", displayName: "Halls of Metamorphosis", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("forest_crypt_rhythm_of_war", displayName: "Rhythm of War", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("forest_crypt_chamber_of_bones", displayName: "Chamber of Bones", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("forest_crypt_lost_crypt", displayName: "Lost Crypt", mapPath: "maps/dungeons/forest/forest_crypt_spikes");
        Register("forest_crypt_cultists_ceremony", displayName: "Cultist's Ceremony", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_cave_ramheaded_cave", displayName: "Ram-headed Cave", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_cave_bristled_coven", displayName: "Bristled Coven", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_cave_banquet_of_bacchus", displayName: "Banquet of Bacchus", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_cave_dance_of_the_maenads", displayName: "Dance of the Maenads", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_cave_giants_grotto", displayName: "Giant's Grotto", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_crypt_restless_sands", displayName: "Restless Sands", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_crypt_forgotten_halls", displayName: "Forgotten Halls", mapPath: "maps/dungeons/desert/desert_cave_ruins");
        Register("desert_crypt_the_hidden_vault", displayName: "The Hidden Vault", mapPath: "maps/dungeons/desert/desert_satyr_cave");
        Register("desert_crypt_the_desolate_tomb", displayName: "The Desolate Tomb", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("desert_crypt_the_final_peace", displayName: "The Final Peace", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_cave_pit_of_fire", displayName: "Pit of Fire", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_cave_thermal_springs", displayName: "Thermal Springs", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_cave_chambers_of_heat", displayName: "Chambers of Heat", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_cave_primordial_fury", displayName: "Primordial Fury", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_cave_the_thunderous_deep", displayName: "The Thunderous Deep", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_crypt_the_ardent_chamber", displayName: "The Ardent Chamber", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_crypt_hall_of_artifice", displayName: "Hall of Artifice", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_crypt_the_tinkers_design", displayName: "The Tinker's Design", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_crypt_the_lost_flame", displayName: "The Lost Flame", mapPath: "maps/dungeons/dev/trailer_temple");
        Register("volcano_crypt_fort_cinder", displayName: "Fort Cinder", mapPath: "maps/dungeons/dev/trailer_temple");

        // Returns the mutable list itself, without sorting or copying it, so the caller gets the
        // records in the order they were registered.
        return dungeonRoomData;

        // Appends a HandCrafted record with no exterior map. Optional parameters supply icon
        // "dungeon_skull", ExitDirection 1, no loot table and BossDungeon false. For example,
        // Register("plains_cave_corridor", ..., exitDirection: 3f) gives HandCrafted, icon
        // "dungeon_skull", ExitDirection 3, LootTableId null and BossDungeon false. mapPath
        // defaults to null, which would leave InteriorWorldMapId null, but every call in this
        // method passes it.
        void Register(string id, StringId? displayName = null, string? mapPath = null, string iconId = "dungeon_skull", float exitDirection = 1f, string? lootTableId = null, bool bossDungeon = false)
        {
            // Writes into the captured list, so the record lands right after whatever was added
            // just before the call.
            dungeonRoomData.Add(new DungeonRoomDataModel
            {
                Id = id,
                DisplayName = displayName,
                InteriorWorldMapId = mapPath,
                Orientation = DungeonRoomDataModel.RoomOrientation.HandCrafted,
                IconId = iconId,
                ExitDirection = exitDirection,
                LootTableId = lootTableId,
                BossDungeon = bossDungeon
            });
        }

        // Appends a TunnelHorizontal record with only Id and InteriorWorldMapId set. DisplayName,
        // IconId, ExitDirection, LootTableId and BossDungeon keep whatever values
        // DungeonRoomDataModel initializes them to. The method takes no optional parameters, so
        // the id and the path are both always supplied.
        void RegisterChallenge(string id, string mapPath)
        {
            dungeonRoomData.Add(new DungeonRoomDataModel
            {
                Id = id,
                InteriorWorldMapId = mapPath,
                Orientation = DungeonRoomDataModel.RoomOrientation.TunnelHorizontal
            });
        }

        // Appends a HandCrafted record with BossDungeon forced to true. For example,
        // RegisterBoss("talos", mapPath: "...") gives DisplayName null, IconId null, ExitDirection
        // 1 and BossDungeon true. There is no loot table or exterior map parameter, so boss
        // records that need either are written inline instead.
        void RegisterBoss(string id, StringId? displayName = null, string? mapPath = null, float exitDirection = 1f)
        {
            // Sets IconId to null explicitly rather than leaving it to the model. Boss records
            // from this helper therefore never carry the "dungeon_skull" default that Register
            // applies.
            dungeonRoomData.Add(new DungeonRoomDataModel
            {
                Id = id,
                DisplayName = displayName,
                InteriorWorldMapId = mapPath,
                Orientation = DungeonRoomDataModel.RoomOrientation.HandCrafted,
                IconId = null,
                ExitDirection = exitDirection,
                BossDungeon = true
            });
        }
    }
}
