/*
 * Builds the fixed challenge dungeon tables: a list of challenge dungeons, each naming a config by
 * its string id, and the list of those configs, each naming enemy, destructables and props base
 * configs plus room ids. The two lists are joined only by matching strings, so each
 * ChallengeDungeonConfig value in the first list has to equal an Id in the second. Every value
 * shown does, and the grey satyr cavern shares the grey satyr dungeon's config. Config turns a
 * three-entry room array into the entrance, enemy room and final room fields.
 */
using ObteRa.Data.Dungeons;

namespace ObteRa.Data
{
    public static class ServerDataSetup_ChallengeDungeons
    {
        /// <summary>
        /// Entries come in Dungeon and Cavern pairs for each theme, at difficulties 1, 2, 4, 5 and
        /// 6. The last four entries use their own Id as their config id, so those config Ids must
        /// stay equal to these Ids.
        /// </summary>
        public static List<ChallengeDungeonData> SetupChallengeDungeons()
        {
            return [new ChallengeDungeonData() { Id = "challenge_dungeon:fallen:1", ChallengeDungeonConfig = "cd_config:fallen_dungeon:1",
                Difficulty = 1, DungeonType = DungeonType.Dungeon},
                new ChallengeDungeonData() { Id = "challenge_cavern:fallen:1", ChallengeDungeonConfig = "cd_config:fallen_cavern:1",
                Difficulty = 1, DungeonType = DungeonType.Cavern},

                new ChallengeDungeonData() { Id = "challenge_dungeon:grey_satyrs:0", ChallengeDungeonConfig = "cd_config:grey_satyr_dungeon:0",
                Difficulty = 2, DungeonType = DungeonType.Dungeon},
                new ChallengeDungeonData() { Id = "challenge_cavern:grey_satyrs:0", ChallengeDungeonConfig = "cd_config:grey_satyr_dungeon:0",
                Difficulty = 2, DungeonType = DungeonType.Cavern},

                new ChallengeDungeonData() { Id = "challenge_dungeon:satyrs:desert:0", ChallengeDungeonConfig = "cd_config:satyr_dungeon:4",
                Difficulty = 4, DungeonType = DungeonType.Dungeon},
                new ChallengeDungeonData() { Id = "challenge_cavern:satyrs:desert:0", ChallengeDungeonConfig = "cd_config:satyr_cavern:4",
                Difficulty = 4, DungeonType = DungeonType.Cavern},

                new ChallengeDungeonData() { Id = "challenge_dungeon:fallen:desert:0", ChallengeDungeonConfig = "cd_config:fallen_dungeon:4",
                Difficulty = 4, DungeonType = DungeonType.Dungeon},
                new ChallengeDungeonData() { Id = "challenge_cavern:fallen:desert:0", ChallengeDungeonConfig = "cd_config:fallen_cavern:4",
                Difficulty = 4, DungeonType = DungeonType.Cavern},

                new ChallengeDungeonData() { Id = "challenge_dungeon:fallen:volcanic:0", ChallengeDungeonConfig = "challenge_dungeon:fallen:volcanic:0",
                Difficulty = 5, DungeonType = DungeonType.Dungeon},
                new ChallengeDungeonData() { Id = "challenge_cavern:fallen:volcanic:0", ChallengeDungeonConfig = "challenge_cavern:fallen:volcanic:0",
                Difficulty = 5, DungeonType = DungeonType.Cavern},

                new ChallengeDungeonData() { Id = "challenge_dungeon:elite:volcanic:0", ChallengeDungeonConfig = "challenge_dungeon:elite:volcanic:0",
                Difficulty = 6, DungeonType = DungeonType.Dungeon},
                new ChallengeDungeonData() { Id = "challenge_cavern:elite:volcanic:0", ChallengeDungeonConfig = "challenge_cavern:elite:volcanic:0",
                Difficulty = 6, DungeonType = DungeonType.Cavern}
                ];
        }

        /// <summary>
        /// The config of each challenge dungeon above: the base configs of its theme, and its rooms
        /// (an entrance, one room of enemies, a final room) of the dungeon rooms of its kind.
        /// </summary>
        public static List<ChallengeDungeonConfig> SetupChallengeDungeonConfigs()
        {
            // Each array is ordered entrance, enemy room, final room, which is the order Config
            // reads by index. Several configs pass the same array, so editing one array here
            // changes every config built from it.
            string[] crypt = ["dungeon_entrance", "dungeon_horizontal_1", "dungeon_final"], cavern = ["cavern_entrance", "cavern_1", "cavern_final"],
                sandCrypt = ["sand_crypt_entrance", "sand_cavern_1", "sand_crypt_final"], sandCavern = ["sand_cavern_entrance", "sand_cavern_1", "sand_cavern_final"];
            // The Ids here are the targets of the ChallengeDungeonConfig strings in
            // SetupChallengeDungeons. The satyrs desert destructables set is reused by all seven
            // non-volcanic configs.
            return [Config("cd_config:fallen_dungeon:1", "enemies:fallen", "destructables:satyrs:desert", "props:fallen:desert", crypt),
                Config("cd_config:fallen_cavern:1", "enemies:fallen", "destructables:satyrs:desert", "props:satyrs:cavern", cavern),
                Config("cd_config:grey_satyr_dungeon:0", "enemies:grey_satyrs", "destructables:satyrs:desert", "props:satyrs:cavern", crypt),
                Config("cd_config:satyr_dungeon:4", "enemies:satyrs", "destructables:satyrs:desert", "props:satyrs:desert", sandCrypt),
                Config("cd_config:satyr_cavern:4", "enemies:satyrs", "destructables:satyrs:desert", "props:satyrs:cavern", sandCavern),
                Config("cd_config:fallen_dungeon:4", "enemies:fallen", "destructables:satyrs:desert", "props:fallen:desert", sandCrypt),
                Config("cd_config:fallen_cavern:4", "enemies:fallen", "destructables:satyrs:desert", "props:fallen:desert", sandCavern),
                Config("challenge_dungeon:fallen:volcanic:0", "enemies:fallen:volcanic", "destructables:volcanic:foundry", "props:volcanic:foundry", crypt),
                Config("challenge_cavern:fallen:volcanic:0", "enemies:fallen:volcanic", "destructables:volcanic:foundry", "props:volcanic:cavern", cavern),
                Config("challenge_dungeon:elite:volcanic:0", "enemies:fallen:volcanic:elite", "destructables:volcanic:foundry", "props:volcanic:foundry", crypt),
                Config("challenge_cavern:elite:volcanic:0", "enemies:fallen:volcanic:elite", "destructables:volcanic:foundry", "props:volcanic:cavern", cavern)];
        }

        /// <summary>
        /// Maps rooms[0] to the entrance, rooms[1] to the single enemy room and rooms[2] to the
        /// only final room. An array shorter than three throws IndexOutOfRangeException, and extra
        /// entries are ignored. For example, crypt yields entrance dungeon_entrance, one enemy room
        /// dungeon_horizontal_1 and final room dungeon_final.
        /// </summary>
        private static ChallengeDungeonConfig Config(string id, string enemies, string destructables, string props, string[] rooms)
        {
            return new ChallengeDungeonConfig
            {
                Id = id, EnemyBaseConfig = enemies, DestructablesBaseConfig = destructables, PropsBaseConfig = props, EntranceRoomDataId = rooms[0],
                EnemyRoomConfigs = [new ChallengeDungeonConfig.EnemyRoomConfig { RoomId = rooms[1] }], FinalRoomDataIds = [rooms[2]],
            };
        }
    }
}
