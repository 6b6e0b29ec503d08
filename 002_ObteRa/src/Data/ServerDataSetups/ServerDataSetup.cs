/*
 * Registers spawn settings for 23 biomes with BiomeSpawnTableDataBase, all built from literal
 * values. For each biome it creates a BiomeEntitySpawnTable whose DifficultyToSpawnTables maps an
 * integer difficulty key to a TimeSpawnTable. Each TimeSpawnTable holds separate Day and Night
 * DifficultySpawnTable objects. Each of those carries an elite chance, a spawn chance multiplier,
 * a time-between-spawns multiplier, sometimes a spawn cap multiplier, and a spawn table id; night
 * ids end in ':night'. Each biome is finished inside its own block before AddSpawnTable receives
 * it, and the method reads no state and returns nothing.
 */
using ObteRa.Database;

using System.Collections.Generic;

namespace ObteRa.Data.ServerDataSetups {
    public partial class ServerDataSetup {
        /// <summary>
        /// Runs top to bottom with no branching, and each BiomeId appears exactly once. Every block
        /// follows the same order: create the table, assign a dictionary holding the first key, Add
        /// any further keys, then register. Calling the method again builds fresh objects and
        /// passes them to AddSpawnTable a second time. The result for a biome already held depends
        /// entirely on that method. To add a biome, copy a block and change its BiomeId, keys and
        /// ids.
        /// </summary>
        public static void SetupBiomeSpawnTables() {
            {
                // The surrounding braces keep this biome's locals inside the block, so later
                // blocks could reuse the same names without a compile error. The table can be
                // changed freely here because it is only passed to the database at the end of the
                // block.
                BiomeEntitySpawnTable BeachSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:beach" };

                #region Beach

                #region setup variables

                // Both operands are float literals, so this is float division and gives about
                // 0.16667. Written as 1 / 6 it would be integer division and store 0. Every biome
                // in the method uses this 1/6 value except forest (0.25), forest_light (0.20), and
                // forest_deep and swamp (0.30).
                float easyChanceMultiplierBeach = 1f / 6f;
                // Every entry keyed 0 to 2 in this method uses 0.33 here, and every entry keyed 3
                // or higher uses 0.28, 0.26 or 0.25, so a lower value always goes with a higher
                // key.
                float easyTimeMultiplierBeach = 0.33f;
                // This value is assigned only to EliteChance below, never to a spawn cap field.
                // Every entry keyed 0 to 2 in the method has an elite chance of 0, and every entry
                // keyed 3 or higher has 0.02, or 0.03 for ghosttown_center.
                float easyOverallSpawnCapMultiplierBeach = 0;

                #endregion

                // This assignment creates the dictionary that the Add call for key 2 writes into,
                // so it must come first. Assigning a new dictionary after the Add would discard
                // key 2. The collection initializer calls Add for each entry, so repeating a key
                // inside it throws ArgumentException when the method runs, not at compile time.
                BeachSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 1, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = easyOverallSpawnCapMultiplierBeach,
                        SpawnChanceMultiplier = easyChanceMultiplierBeach,
                        TimeBetweenSpawnsMultiplier = easyTimeMultiplierBeach,
                        SpawnTableId = "spawn_table:beach",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = easyOverallSpawnCapMultiplierBeach,
                        SpawnChanceMultiplier = easyChanceMultiplierBeach,
                        TimeBetweenSpawnsMultiplier = easyTimeMultiplierBeach,
                        SpawnTableId = "spawn_table:beach:night",
                    },
                } }, };

                #region setup variables

                // These equal the easy values exactly, so beach keys 1 and 2 end up identical in
                // every field, including their table ids. Tuning one key means editing only that
                // key's own trio of locals.
                float mediumChanceMultiplierBeach = 1f / 6f;
                // This is kept as a separate local even though it equals the easy value, so key
                // 2's pacing can change without touching key 1.
                float mediumTimeMultiplierBeach = 0.33f;
                // Zero again, so EliteChance stays 0 for both beach keys.
                float mediumOverallSpawnCapMultiplierBeach = 0;

                #endregion

                // Dictionary.Add throws ArgumentException when the key already exists, so changing
                // 2 to 1 here fails at run time instead of overwriting key 1. Day and Night are
                // separate objects built from the same floats. Floats are copied by value, so
                // editing one of these objects later never changes the other. The same holds for
                // every TimeSpawnTable in the method.
                BeachSpawnTable.DifficultyToSpawnTables.Add(2, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierBeach,
                        SpawnChanceMultiplier = mediumChanceMultiplierBeach,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierBeach,
                        SpawnTableId = "spawn_table:beach",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierBeach,
                        SpawnChanceMultiplier = mediumChanceMultiplierBeach,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierBeach,
                        SpawnTableId = "spawn_table:beach:night",
                    },
                });

                #endregion

                // Only keys 1 and 2 exist for the beach, so a lookup for any other difficulty
                // finds no entry in this dictionary; how that case is handled lies outside this
                // method.
                BiomeSpawnTableDataBase.AddSpawnTable(BeachSpawnTable);
            }

            {
                // The desert starts at key 3, so it has no entry for the low keys used by the
                // beach and plains. Keys 3 and 4 both point at the same desert and desert night
                // table ids.
                BiomeEntitySpawnTable DesertSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:desert" };

                #region Desert

                #region setup variables

                // Although named medium, these feed key 3. Compared with the beach, the chance
                // stays at 1/6 while the time multiplier falls from 0.33 to 0.28 and the elite
                // chance rises from 0 to 0.02.
                float mediumChanceMultiplierDesert = 1f / 6f;
                float mediumTimeMultiplierDesert = 0.28f;
                // This 0.02 reaches EliteChance on both the day and night entries of key 3.
                float mediumOverallSpawnCapMultiplierDesert = 0.02f;

                #endregion

                // Day and night at key 3 differ only in the ':night' table id; all three numbers
                // come from the shared locals above.
                DesertSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 3, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierDesert,
                        SpawnChanceMultiplier = mediumChanceMultiplierDesert,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierDesert,
                        SpawnTableId = "spawn_table:desert",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierDesert,
                        SpawnChanceMultiplier = mediumChanceMultiplierDesert,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierDesert,
                        SpawnTableId = "spawn_table:desert:night",
                    },
                } }, };

                #region setup variables

                // Named hard and stored under key 4, yet equal to the key 3 values, so the
                // desert's two keys differ only by their dictionary key.
                float hardChanceMultiplierDesert = 1f / 6f;
                float hardTimeMultiplierDesert = 0.28f;
                // Again this feeds only EliteChance; 0.02 at key 4 matches the plains and the
                // forest at key 4.
                float hardOverallSpawnCapMultiplierDesert = 0.02f;

                #endregion

                // Key 4 uses the same table ids as key 3, so the desert draws on one pair of
                // tables at both difficulties.
                DesertSpawnTable.DifficultyToSpawnTables.Add(4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierDesert,
                        SpawnChanceMultiplier = hardChanceMultiplierDesert,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierDesert,
                        SpawnTableId = "spawn_table:desert",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierDesert,
                        SpawnChanceMultiplier = hardChanceMultiplierDesert,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierDesert,
                        SpawnTableId = "spawn_table:desert:night",
                    },
                });

                #endregion

                // The desert is registered with exactly two keys, 3 and 4, and nothing below it.
                BiomeSpawnTableDataBase.AddSpawnTable(DesertSpawnTable);
            }

            {
                // The forest uses per-key table ids, spawn_table:forest:3 and :4 with their night
                // variants, unlike the beach and desert, whose ids do not change with the key.
                // Keys 5 and 7 of the same forest id family belong to forest_deep further down.
                BiomeEntitySpawnTable forestSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:forest" };

                #region Forest 1 and 2

                #region setup variables

                // Apart from the swamp, 0.25 is the highest chance multiplier among biomes keyed 3
                // or 4. It is 1.5 times the common 1/6 (0.25 / 0.1667 = 1.5).
                float MediumHardChanceMultiplierforest1 = 0.25f;
                float MediumHardTimeMultiplierforest1 = 0.28f;
                // Same 0.02 elite chance the desert uses at these keys.
                float MediumHardOverallSpawnCapMultiplierforest1 = 0.02f;

                #endregion

                // The ':3' suffix in the ids ties each table to this key, and the night id adds
                // ':night' after it, giving spawn_table:forest:3:night.
                forestSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 3, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = MediumHardOverallSpawnCapMultiplierforest1,
                        SpawnChanceMultiplier = MediumHardChanceMultiplierforest1,
                        TimeBetweenSpawnsMultiplier = MediumHardTimeMultiplierforest1,
                        SpawnTableId = "spawn_table:forest:3",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = MediumHardOverallSpawnCapMultiplierforest1,
                        SpawnChanceMultiplier = MediumHardChanceMultiplierforest1,
                        TimeBetweenSpawnsMultiplier = MediumHardTimeMultiplierforest1,
                        SpawnTableId = "spawn_table:forest:3:night",
                    },
                } }, };

                #region setup variables

                // The key 4 trio repeats key 3 exactly; only the ids carry any difference.
                float HardChanceMultiplierforest2 = 0.25f;
                float HardTimeMultiplierforest2 = 0.28f;
                float HardOverallSpawnCapMultiplierforest2 = 0.02f;

                #endregion

                forestSpawnTable.DifficultyToSpawnTables.Add(4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = HardOverallSpawnCapMultiplierforest2,
                        SpawnChanceMultiplier = HardChanceMultiplierforest2,
                        TimeBetweenSpawnsMultiplier = HardTimeMultiplierforest2,
                        SpawnTableId = "spawn_table:forest:4",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = HardOverallSpawnCapMultiplierforest2,
                        SpawnChanceMultiplier = HardChanceMultiplierforest2,
                        TimeBetweenSpawnsMultiplier = HardTimeMultiplierforest2,
                        SpawnTableId = "spawn_table:forest:4:night",
                    },
                });

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(forestSpawnTable);
            }

            {
                // forest_light points at plains ids, spawn_table:plains:2 to :4, which the plains
                // and river biomes also use at the same keys. Whatever those ids resolve to is
                // therefore shared by all three biomes. Its keys run from 2 to 4.
                BiomeEntitySpawnTable ForestLightSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:forest_light" };

                #region forest light

                #region setup variables

                // 0.20 lies between the 1/6 used by plains and the 0.25 used by forest. It stays
                // 0.20 for all three forest_light keys, while only time and elite values shift.
                float mediumChanceMultiplierForestLight = 0.20f;
                float mediumTimeMultiplierForestLight = 0.33f;
                // Elite chance 0 at key 2 matches every other entry keyed 2 in the method.
                float mediumOverallSpawnCapMultiplierForestLight = 0;

                #endregion

                ForestLightSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 2, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierForestLight,
                        SpawnChanceMultiplier = mediumChanceMultiplierForestLight,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierForestLight,
                        SpawnTableId = "spawn_table:plains:2",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierForestLight,
                        SpawnChanceMultiplier = mediumChanceMultiplierForestLight,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierForestLight,
                        SpawnTableId = "spawn_table:plains:2:night",
                    },
                } }, };

                #region setup variables

                // Named hard but stored under key 3. The time multiplier falls from 0.33 to 0.28
                // and the elite chance goes from 0 to 0.02, the same step the plains take between
                // keys 2 and 3.
                float hardChanceMultiplierForestLight = 0.20f;
                float hardTimeMultiplierForestLight = 0.28f;
                // This is the first non-zero elite chance for forest_light.
                float hardOverallSpawnCapMultiplierForestLight = 0.02f;

                #endregion

                ForestLightSpawnTable.DifficultyToSpawnTables.Add(3, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierForestLight,
                        SpawnChanceMultiplier = hardChanceMultiplierForestLight,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierForestLight,
                        SpawnTableId = "spawn_table:plains:3",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierForestLight,
                        SpawnChanceMultiplier = hardChanceMultiplierForestLight,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierForestLight,
                        SpawnTableId = "spawn_table:plains:3:night",
                    },
                });

                #region setup variables

                // Key 4 repeats key 3's numbers; the ids advance to spawn_table:plains:4.
                float veryHardChanceMultiplierForestLight = 0.20f;
                float veryHardTimeMultiplierForestLight = 0.28f;
                float veryHardOverallSpawnCapMultiplierForestLight = 0.02f;

                #endregion

                ForestLightSpawnTable.DifficultyToSpawnTables.Add(4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierForestLight,
                        SpawnChanceMultiplier = veryHardChanceMultiplierForestLight,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierForestLight,
                        SpawnTableId = "spawn_table:plains:4",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierForestLight,
                        SpawnChanceMultiplier = veryHardChanceMultiplierForestLight,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierForestLight,
                        SpawnTableId = "spawn_table:plains:4:night",
                    },
                });

                #endregion

                // forest_light is registered with keys 2, 3 and 4.
                BiomeSpawnTableDataBase.AddSpawnTable(ForestLightSpawnTable);
            }

            {
                // Despite the local's name, this block configures biome:forest_deep. Its keys are
                // 5 and 7, with no 6, and its ids continue the forest family at :5 and :7.
                BiomeEntitySpawnTable DenseForestLightSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:forest_deep" };

                #region forest hard

                #region setup variables

                // 0.30 is the largest spawn chance multiplier in the method, and only the swamp
                // shares it. It is 1.8 times the common 1/6 (0.30 / 0.1667 = 1.8).
                float mediumHardChanceMultiplierDenseForest = 0.30f;
                // 0.26 here and 0.25 at key 7: within each biome in the method, the time
                // multiplier never increases as the key increases.
                float mediumHardTimeMultiplierDenseForest = 0.26f;
                // Elite chance holds at 0.02 for both dense forest keys.
                float mediumHardOverallSpawnCapMultiplierDenseForest = 0.02f;

                #endregion

                DenseForestLightSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 5, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = mediumHardOverallSpawnCapMultiplierDenseForest,
                        SpawnChanceMultiplier = mediumHardChanceMultiplierDenseForest,
                        TimeBetweenSpawnsMultiplier = mediumHardTimeMultiplierDenseForest,
                        SpawnTableId = "spawn_table:forest:5",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = mediumHardOverallSpawnCapMultiplierDenseForest,
                        SpawnChanceMultiplier = mediumHardChanceMultiplierDenseForest,
                        TimeBetweenSpawnsMultiplier = mediumHardTimeMultiplierDenseForest,
                        SpawnTableId = "spawn_table:forest:5:night",
                    },
                } }, };

                #region setup variables

                // Key 7 keeps the 0.30 chance and the 0.02 elite chance, and only trims the time
                // multiplier from 0.26 to 0.25.
                float veryHardChanceMultiplierDenseForest = 0.30f;
                float veryHardTimeMultiplierDenseForest = 0.25f;
                float veryHardOverallSpawnCapMultiplierDenseForest = 0.02f;

                #endregion

                // Adding 7 without 6 means a lookup at difficulty 6 finds nothing in this
                // dictionary.
                DenseForestLightSpawnTable.DifficultyToSpawnTables.Add(7, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierDenseForest,
                        SpawnChanceMultiplier = veryHardChanceMultiplierDenseForest,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierDenseForest,
                        SpawnTableId = "spawn_table:forest:7",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierDenseForest,
                        SpawnChanceMultiplier = veryHardChanceMultiplierDenseForest,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierDenseForest,
                        SpawnTableId = "spawn_table:forest:7:night",
                    },
                });

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(DenseForestLightSpawnTable);
            }

            {
                // Plains is one of three biomes with every key from 0 to 4, along with plains_dry
                // and river. Its ids carry the key as a suffix, spawn_table:plains:0 through :4.
                BiomeEntitySpawnTable PlainsSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:plains" };

                #region plains easy and medium

                #region setup variables

                // Key 0 is the lowest key used in the method, and these easy values match the
                // beach's trio exactly.
                float easyChanceMultiplierPlains = 1f / 6f;
                float easyTimeMultiplierPlains = 0.33f;
                // Zero elite chance at key 0; the plains first use a non-zero value at key 3.
                float easyOverallSpawnCapMultiplierPlains = 0;

                #endregion

                // Only key 0 sets SpawnCapMultiplier, to 0.5 on both day and night. Keys 1 to 4
                // leave it at whatever default DifficultySpawnTable gives it, so this change
                // applies to the lowest difficulty alone. Removing it would make key 0 match key 1
                // in every number.
                PlainsSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = easyOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = easyChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = easyTimeMultiplierPlains,
                        SpawnCapMultiplier = 0.5f,
                        SpawnTableId = "spawn_table:plains:0",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = easyOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = easyChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = easyTimeMultiplierPlains,
                        SpawnCapMultiplier = 0.5f,
                        SpawnTableId = "spawn_table:plains:0:night",
                    },
                } }, };

                #region setup variables

                // Key 1 shares its three numbers with keys 0 and 2. It differs from key 0 only by
                // having no SpawnCapMultiplier and by its own ids.
                float mediumChanceMultiplierPlains = 1f / 6f;
                float mediumTimeMultiplierPlains = 0.33f;
                float mediumOverallSpawnCapMultiplierPlains = 0;

                #endregion

                PlainsSpawnTable.DifficultyToSpawnTables.Add(1, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = mediumChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:1",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = mediumChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:1:night",
                    },
                });

                #endregion

                #region plains hard

                #region setup variables

                // Although grouped under a hard region, these values go to key 2 and equal those
                // of keys 0 and 1.
                float hardChanceMultiplierPlains = 1f / 6f;
                float hardTimeMultiplierPlains = 0.33f;
                float hardOverallSpawnCapMultiplierPlains = 0;

                #endregion

                // spawn_table:plains:2 is also the key 2 id for forest_light and river, so all
                // three biomes share it at this difficulty.
                PlainsSpawnTable.DifficultyToSpawnTables.Add(2, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = hardChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:2",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = hardChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:2:night",
                    },
                });

                #region setup variables

                // At key 3 the time multiplier drops to 0.28 and the elite chance rises to 0.02,
                // while the 1/6 chance stays the same for every plains key.
                float veryHardChanceMultiplierPlains = 1f / 6f;
                float veryHardTimeMultiplierPlains = 0.28f;
                float veryHardOverallSpawnCapMultiplierPlains = 0.02f;

                #endregion

                PlainsSpawnTable.DifficultyToSpawnTables.Add(3, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = veryHardChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:3",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = veryHardChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:3:night",
                    },
                });

                #region setup variables

                // Key 4 repeats key 3's values; only its ids change.
                float veryHardHardChanceMultiplierPlains = 1f / 6f;
                float veryHardHardTimeMultiplierPlains = 0.28f;
                float veryHardHardOverallSpawnCapMultiplierPlains = 0.02f;

                #endregion

                PlainsSpawnTable.DifficultyToSpawnTables.Add(4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = veryHardHardOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = veryHardHardChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = veryHardHardTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:4",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = veryHardHardOverallSpawnCapMultiplierPlains,
                        SpawnChanceMultiplier = veryHardHardChanceMultiplierPlains,
                        TimeBetweenSpawnsMultiplier = veryHardHardTimeMultiplierPlains,
                        SpawnTableId = "spawn_table:plains:4:night",
                    },
                });

                #endregion

                // The plains are registered with five keys, 0 through 4.
                BiomeSpawnTableDataBase.AddSpawnTable(PlainsSpawnTable);
            }
            {
                // plains_dry matches the plains value for value, including the 0.5 cap at key 0,
                // but uses its own spawn_table:dryplains ids. Only the referenced tables set the
                // two biomes apart. Because the tuning numbers are written twice, a change in one
                // block does not carry over to the other.
                BiomeEntitySpawnTable PlainsDrySpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:plains_dry" };

                #region plains dry easy and medium

                #region setup variables

                float easyChanceMultiplierPlainsDry = 1f / 6f;
                float easyTimeMultiplierPlainsDry = 0.33f;
                float easyOverallSpawnCapMultiplierPlainsDry = 0;

                #endregion

                // As in the plains, SpawnCapMultiplier is set only at key 0.
                PlainsDrySpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = easyOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = easyChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = easyTimeMultiplierPlainsDry,
                        SpawnCapMultiplier = 0.5f,
                        SpawnTableId = "spawn_table:dryplains:0",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = easyOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = easyChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = easyTimeMultiplierPlainsDry,
                        SpawnCapMultiplier = 0.5f,
                        SpawnTableId = "spawn_table:dryplains:0:night",
                    },
                } }, };

                #region setup variables

                // Keys 1 and 2 repeat key 0's chance, time and elite values without the 0.5 cap.
                float mediumChanceMultiplierPlainsDry = 1f / 6f;
                float mediumTimeMultiplierPlainsDry = 0.33f;
                float mediumOverallSpawnCapMultiplierPlainsDry = 0;

                #endregion

                PlainsDrySpawnTable.DifficultyToSpawnTables.Add(1, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = mediumChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:1",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = mediumOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = mediumChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = mediumTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:1:night",
                    },
                });

                #endregion

                #region plains dry hard

                #region setup variables

                // Named hard but keyed 2, matching keys 0 and 1.
                float hardChanceMultiplierPlainsDry = 1f / 6f;
                float hardTimeMultiplierPlainsDry = 0.33f;
                float hardOverallSpawnCapMultiplierPlainsDry = 0;

                #endregion

                PlainsDrySpawnTable.DifficultyToSpawnTables.Add(2, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = hardChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:2",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = hardOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = hardChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = hardTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:2:night",
                    },
                });

                #region setup variables

                // From key 3 the dry plains switch to 0.28 and 0.02, mirroring the plains.
                float veryHardChanceMultiplierPlainsDry = 1f / 6f;
                float veryHardTimeMultiplierPlainsDry = 0.28f;
                float veryHardOverallSpawnCapMultiplierPlainsDry = 0.02f;

                #endregion

                PlainsDrySpawnTable.DifficultyToSpawnTables.Add(3, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = veryHardChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:3",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = veryHardOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = veryHardChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = veryHardTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:3:night",
                    },
                });

                #region setup variables

                // Key 4 duplicates key 3 under its own ids.
                float veryHardHardChanceMultiplierPlainsDry = 1f / 6f;
                float veryHardHardTimeMultiplierPlainsDry = 0.28f;
                float veryHardHardOverallSpawnCapMultiplierPlainsDry = 0.02f;

                #endregion

                PlainsDrySpawnTable.DifficultyToSpawnTables.Add(4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = veryHardHardOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = veryHardHardChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = veryHardHardTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:4",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = veryHardHardOverallSpawnCapMultiplierPlainsDry,
                        SpawnChanceMultiplier = veryHardHardChanceMultiplierPlainsDry,
                        TimeBetweenSpawnsMultiplier = veryHardHardTimeMultiplierPlainsDry,
                        SpawnTableId = "spawn_table:dryplains:4:night",
                    },
                });

                #endregion

                // plains_dry is registered with keys 0 through 4.
                BiomeSpawnTableDataBase.AddSpawnTable(PlainsDrySpawnTable);
            }

            {
                // Lake, lake_small and lake_island use the same spawn_table:lake ids and the same
                // numbers. Only the key differs: 0 for the first two and 1 for the island.
                BiomeEntitySpawnTable LakeSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:lake" };

                #region Lake

                // Values are written inline rather than through locals; the 0, 1/6 and 0.33 set is
                // the same as every other low-key entry.
                LakeSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0,new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:lake",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:lake:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(LakeSpawnTable);
            }
            {
                // lake_small is a field-for-field copy of the lake block, key 0 and ids included.
                BiomeEntitySpawnTable LakeSmallSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:lake_small" };

                #region Lake small

                // Same key, numbers and ids as the lake dictionary, but built as a separate
                // object, so editing one copy leaves the other unchanged.
                LakeSmallSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:lake",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:lake:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(LakeSmallSpawnTable);
            }
            {
                // lake_island keeps the lake numbers and ids but sits at key 1, so it has no key 0
                // entry.
                BiomeEntitySpawnTable LakeIsleSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:lake_island" };

                #region Lake isle

                LakeIsleSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 1, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:lake",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:lake:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(LakeIsleSpawnTable);
            }
            {
                // Mountains has a single key, 0, with its own mountains ids and the standard
                // low-key numbers.
                BiomeEntitySpawnTable MountainsSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:mountains" };

                #region Mountains

                MountainsSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:mountains",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:mountains:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(MountainsSpawnTable);
            }
            {
                // The ocean also has only key 0, with ocean ids and the same low-key numbers.
                BiomeEntitySpawnTable OceanSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:ocean" };

                #region Ocean

                OceanSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:ocean",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:ocean:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(OceanSpawnTable);
            }
            {
                // The biome id is biome:road. Like plains key 0, it sets SpawnCapMultiplier to
                // 0.5, and it is the only biome outside plains and plains_dry to set that field.
                BiomeEntitySpawnTable PathSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:road" };

                #region Path

                // Both day and night set the 0.5 cap, so the cap does not vary with time of day.
                PathSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnCapMultiplier = 0.5f,
                        SpawnTableId = "spawn_table:road",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnCapMultiplier = 0.5f,
                        SpawnTableId = "spawn_table:road:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(PathSpawnTable);
            }
            {
                // River reuses the plains ids for keys 0 to 4, with the same chance, time and
                // elite numbers the plains use. All five entries are written inline in a single
                // initializer instead of through Add calls.
                BiomeEntitySpawnTable RiverSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:river" };

                #region River

                // River key 0 leaves SpawnCapMultiplier unset, so river and plains both draw on
                // spawn_table:plains:0 with different cap settings.
                RiverSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 0, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:plains:0",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:plains:0:night",
                    },
                } },
                    { 1, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:plains:1",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:plains:1:night",
                    },
                } },
                    { 2, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:plains:2",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.33f,
                        SpawnTableId = "spawn_table:plains:2:night",
                    },
                } },
                    { 3, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.28f,
                        SpawnTableId = "spawn_table:plains:3",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.28f,
                        SpawnTableId = "spawn_table:plains:3:night",
                    },
                } },
                    { 4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.28f,
                        SpawnTableId = "spawn_table:plains:4",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.28f,
                        SpawnTableId = "spawn_table:plains:4:night",
                    },
                } }, };

                #endregion

                // River is registered with keys 0 to 4.
                BiomeSpawnTableDataBase.AddSpawnTable(RiverSpawnTable);
            }
            {
                // The swamp exists only at key 4, with a 0.3 chance multiplier, a 0.28 time
                // multiplier and a 0.02 elite chance.
                BiomeEntitySpawnTable SwampSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:swamp" };

                #region Swamp

                // The swamp's single TimeSpawnTable is keyed 4 directly, so no Add calls follow.
                SwampSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 4, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 0.3f,
                        TimeBetweenSpawnsMultiplier = 0.28f,
                        SpawnTableId = "spawn_table:swamp",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 0.3f,
                        TimeBetweenSpawnsMultiplier = 0.28f,
                        SpawnTableId = "spawn_table:swamp:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(SwampSpawnTable);
            }
            {
                // Volcanic keys 6 and 7 both use spawn_table:volcanic and its night id. Only the
                // time multiplier changes: 0.26 at key 6 and 0.25 at key 7.
                BiomeEntitySpawnTable VolcanicSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:volcanic" };

                #region Volcanic

                // Key 6 is used by no other biome in the method.
                VolcanicSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 6, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic:night",
                    },
                } },
                    { 7, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:volcanic",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:volcanic:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(VolcanicSpawnTable);
            }
            {
                // volcanic_edge sits at key 5 with 0.26, the same pairing forest_deep uses at key
                // 5.
                BiomeEntitySpawnTable VolcanicEdgeSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:volcanic_edge" };

                #region a part of volcanic island

                VolcanicEdgeSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 5, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_edge",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_edge:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(VolcanicEdgeSpawnTable);
            }
            {
                // volcanic_tendril_volcano copies volcanic_edge's key, numbers and ids, so the two
                // biome ids resolve to the same spawn tables at key 5.
                BiomeEntitySpawnTable VolcanicTendrilVolcanoSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:volcanic_tendril_volcano" };

                #region a part of volcanic island

                VolcanicTendrilVolcanoSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 5, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_edge",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_edge:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(VolcanicTendrilVolcanoSpawnTable);
            }
            {
                // volcanic_tendril has its own tendril ids but otherwise the same key 5 numbers as
                // volcanic_edge.
                BiomeEntitySpawnTable VolcanicTendrilSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:volcanic_tendril" };

                #region a part of volcanic island

                VolcanicTendrilSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 5, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_tendril",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_tendril:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(VolcanicTendrilSpawnTable);
            }
            {
                // volcanic_tendril_desert reuses the volcanic_tendril ids unchanged, in the same
                // way the tendril volcano reuses the edge ids.
                BiomeEntitySpawnTable VolcanicTendrilDesertSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:volcanic_tendril_desert" };

                #region a part of volcanic island

                VolcanicTendrilDesertSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 5, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_tendril",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.26f,
                        SpawnTableId = "spawn_table:volcanic_tendril:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(VolcanicTendrilDesertSpawnTable);
            }
            {
                // volcanic_center sits at key 7 and matches the volcanic key 7 entry in all three
                // numbers, but uses volcanic_center ids.
                BiomeEntitySpawnTable VolcanicCenterSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:volcanic_center" };

                #region a part of volcanic island

                VolcanicCenterSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 7, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:volcanic_center",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:volcanic_center:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(VolcanicCenterSpawnTable);
            }
            {
                // ghosttown also sits at key 7 with the same three numbers as volcanic_center,
                // under its own ghost_town ids.
                BiomeEntitySpawnTable GhostTownSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:ghosttown" };

                #region Ghost town

                // No other biome in the method uses the ghost_town ids.
                GhostTownSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 7, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:ghost_town",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.02f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:ghost_town:night",
                    },
                } }, };

                #endregion

                BiomeSpawnTableDataBase.AddSpawnTable(GhostTownSpawnTable);
            }
            {
                // ghosttown_center has key 8, the highest key in the method, and an elite chance
                // of 0.03, the only value above 0.02.
                BiomeEntitySpawnTable GhostTownCenterSpawnTable = new BiomeEntitySpawnTable() { BiomeId = "biome:ghosttown_center" };

                #region Ghost town center

                // 0.03 is set on both day and night at key 8; the other two numbers match
                // ghosttown's key 7 entry.
                GhostTownCenterSpawnTable.DifficultyToSpawnTables = new Dictionary<int, TimeSpawnTable>() {
                    { 8, new TimeSpawnTable {
                    Day = new DifficultySpawnTable {
                        EliteChance = 0.03f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:ghost_town_center",
                    },
                    Night = new DifficultySpawnTable {
                        EliteChance = 0.03f,
                        SpawnChanceMultiplier = 1f / 6f,
                        TimeBetweenSpawnsMultiplier = 0.25f,
                        SpawnTableId = "spawn_table:ghost_town_center:night",
                    },
                } }, };

                #endregion

                // This is the last registration in the method; by this point each of the 23 biome
                // ids has been passed to AddSpawnTable exactly once.
                BiomeSpawnTableDataBase.AddSpawnTable(GhostTownCenterSpawnTable);
            }
        }
    }
}
