/*
 * Builds two static tables of shared game data and returns each one as a freshly built list. The
 * first holds one record per structure tile type, giving its height, map color, behavior flags and
 * pit edge size. The second holds one record per world ordinance, tying a god id to a set of named
 * stat modifiers. Both methods are static, take no arguments and touch no shared state, so they
 * can be called in any order and any number of times. Each call constructs new lists and new
 * element objects, so a caller that edits a returned list does not change what later calls return.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models;
using Shared.Models.Gods;
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Returns one StructureTileData per WorldTile.StructureType, each built with an object
        /// initializer. Any property an entry leaves out keeps whatever default StructureTileData
        /// gives it, which is why tiles such as Bush set nothing but Tile. Flags are combined with
        /// bitwise OR, so a tile carries every listed behavior at once: Pit gets BlockPlacement,
        /// BlockMovement, SimpleAutoMesh and SquareCollision together, while Construction gets only
        /// BlockPlacement and Crop gets None. Height follows a sign pattern across the table: walls
        /// and cliffs are positive (32, 48, 64, 80), pits and liquids are negative (-20 down to
        /// -128), and ground-level tiles are zero or unset.
        /// </summary>
        public static List<StructureTileData> SetupStructureTileData()
        {
            // Entries appear in declaration order, and each StructureType value is listed once.
            // Nothing at compile time enforces that, so a new tile type needs its own entry here,
            // and a copied block must have its Tile changed. Colors come either from
            // ColorPaletteHelper constants or from the XNA Color(int, int, int) constructor. The
            // ghost town interior walls write their channels as sums, 99 + 3, 72 + 27 and 52 + 48,
            // giving (102, 99, 100). BehindWallCollisionBlock adds 20 to each of those sums for
            // (122, 119, 120), and it sits at Height 31, one below the 32 of the house walls, with
            // SquareCollision but no SimpleAutoMesh.
            return new List<StructureTileData>()
            {
                new StructureTileData()
                {
                    // The None entry sets only Tile, so every height, color, flag and edge value
                    // for it comes from StructureTileData's defaults. Further down, PitEdgeSize
                    // takes fractional values (7.5f for Water and SwampWater) alongside whole ones
                    // (16 for Pit, DesertPit and BasaltPit, 12 on several dungeon pit entries, and
                    // 0 for CryptPit). NotWalkableNextToCliffs is set true only on DesertPit,
                    // DungeonPit, CryptPit, DesertDungeonPit and VolcanoDungeonPit. The Hole flag
                    // appears only on the WallAndPit and Pit entries of the four dungeon families.
                    // PitWallsMesh appears only on Lava, Walkable only on ConstructionWalkable,
                    // and BlockReplacing only on UnmodifiableRoad.
                    Tile = WorldTile.StructureType.None
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.PlainsCliff,
                   Height = 32,
                    Color = ColorPaletteHelper.Gray55,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.PlainsCliffDirt,
                    Height = 32,
                    Color = ColorPaletteHelper.Gray55,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DryPlainsCliff,
                   Height = 32,
                    Color = ColorPaletteHelper.Gray55,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Pit,
                    Height = -42,
                    Color = ColorPaletteHelper.BlackRed,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision,
                    PitEdgeSize = 16
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Water,
                    Height = -42,
                    Color = ColorPaletteHelper.Blue,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision,
                    PitEdgeSize = 7.5f
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Crop,
                    Color = ColorPaletteHelper.YellowLightGray,
                    Flags = StructureTileFlags.None
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Construction,
                    Color = ColorPaletteHelper.RedGray,
                    Flags = StructureTileFlags.BlockPlacement
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Road,
                    Color = ColorPaletteHelper.RedDark,
                    Flags = StructureTileFlags.None
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Hill,
                    Height = 16,
                    Color = ColorPaletteHelper.Gray40,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Tree,
                    Color = ColorPaletteHelper.GreenDark,
                    Flags = StructureTileFlags.None
                },
                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Ruin,
                    Color = ColorPaletteHelper.Gray84,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement
                },
                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.StoneRoad2,
                    Flags = StructureTileFlags.None
                },
                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.FlagstonePath,
                    Flags = StructureTileFlags.None
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Bush,
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.SwampWater,
                    Height = -42,
                    Color = ColorPaletteHelper.GreenLightBlue,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision,
                    PitEdgeSize = 7.5f
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Hole,
                    Height = -20,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh,
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.LeafPile,
                    Flags = StructureTileFlags.None
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.TallTreeLeft,
                    Height = 80,
                    Color = ColorPaletteHelper.DarkGrassGreen,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision,
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.TallTreeRight,
                    Height = 80,
                    Color = ColorPaletteHelper.DarkGrassGreen,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.TallTreeBush,
                    Height = 32,
                        Color = ColorPaletteHelper.DarkGrassGreen,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.Lava,
                         Height = -42,
                    Color = ColorPaletteHelper.Orange,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.PitWallsMesh | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DesertCliff,
                    Height = 32,
                    Color = new Color(169, 90, 42),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DesertPit,
                         Height = -32,
                    Color = new Color(89, 23, 19),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision,
                    PitEdgeSize = 16,
                    NotWalkableNextToCliffs = true
                },
                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.BasaltCliff,
                    Height = 32,
                    Color = new Color(42, 45, 65),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.BasaltPit,
                         Height = -32,
                    Color = new Color(255, 82, 47),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision,
                    PitEdgeSize = 16
                },
                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.WallWood,
                    Height = 32,
                    Color = new Color(99, 72, 52),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                            new StructureTileData()
                {
                    Tile = WorldTile.StructureType.WallBrick,
                    Height = 32,
                    Color = new Color(99, 72, 52),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                              new StructureTileData()
                {
                    Tile = WorldTile.StructureType.LavaMagma,
                    Height = 0,
                    Color = new Color(99, 72, 52),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.ConstructionWalkable,
                    Height = 0,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.Walkable
                },
                               new StructureTileData()
                {
                                            Tile = WorldTile.StructureType.DesertCliffAndPit,
                                            Height = 32,
                                            Color = new Color(169, 90, 42),
                                            Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.UnmodifiableRoad,
                    Height = 0,
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockReplacing
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DungeonWall,
                    Height = 48,
                    Color = new Color(169, 42, 90),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DungeonWallAndPit,
                    Height = 48,
                    PitEdgeSize = 12,
                    Color = new Color(148, 37, 75),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DungeonPit,
                    Height = -128,
                    PitEdgeSize = 12,
                    NotWalkableNextToCliffs=true,
                    Color = new Color(139, 32, 60),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DungeonWallBlackTop,
                    Height = 48,
                    Color = new Color(84, 21, 45),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.CryptWall,
                    Height = 48,
                    Color = new Color(169, 110, 40),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.CryptPit,
                    Height = -48,
                    PitEdgeSize = 0,
                    NotWalkableNextToCliffs = true,
                    Color = new Color(139, 32, 60),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                new StructureTileData()
                {
                    Tile = WorldTile.StructureType.CryptWallBlackTop,
                    Height = 48,
                    Color = new Color(84, 55, 20),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DesertDungeonWall,
                    Height = 48,
                    Color = new Color(169, 42, 90),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DesertDungeonWallAndPit,
                    Height = 48,
                    PitEdgeSize = 12,
                    Color = new Color(148, 37, 75),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DesertDungeonPit,
                    Height = -128,
                    PitEdgeSize = 12,
                    NotWalkableNextToCliffs=true,
                    Color = new Color(139, 32, 60),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.DesertDungeonWallBlackTop,
                    Height = 48,
                    Color = new Color(84, 21, 45),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoDungeonWall,
                    Height = 48,
                    Color = new Color(169, 42, 90),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoDungeonWallAndPit,
                    Height = 48,
                    PitEdgeSize = 12,
                    Color = new Color(148, 37, 75),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoDungeonPit,
                    Height = -128,
                    PitEdgeSize = 12,
                    NotWalkableNextToCliffs=true,
                    Color = new Color(139, 32, 60),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoDungeonWallBlackTop,
                    Height = 48,
                    Color = new Color(84, 21, 45),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                 new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoLavaDungeonWall,
                    Height = 48,
                    Color = new Color(169, 42, 90),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoLavaDungeonWallAndPit,
                    Height = 48,
                    Color = new Color(148, 37, 75),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoLavaDungeonPit,
                    Height = -128,
                    Color = new Color(139, 32, 60),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision | StructureTileFlags.Hole,
                },
                                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.VolcanoLavaDungeonWallBlackTop,
                    Height = 48,
                    Color = new Color(84, 21, 45),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                               new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownCityWall,
                    Height = 64,
                    Color = new Color(99, 72, 52),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                   new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownHouseWallExterior,
                    Height = 32,
                    Color = new Color(56, 65, 62),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                                  new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownHouseWallInterior1,
                    Height = 32,
                    Color = new Color(99 + 3, 72 + 27, 52 + 48),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                                                    new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownHouseWallInterior2,
                    Height = 32,
                    Color = new Color(99 + 3, 72 + 27, 52 + 48),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                                                    new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownHouseWallInterior3,
                    Height = 32,
                    Color = new Color(99 + 3, 72 + 27, 52 + 48),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                                                    new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownHouseWallInterior4,
                    Height = 32,
                    Color = new Color(99 + 3, 72 + 27, 52 + 48),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                },
                                                                                                    new StructureTileData()
                {
                    Tile = WorldTile.StructureType.BehindWallCollisionBlock,
                    Height = 31,
                    Color = new Color(99 + 3 + 20, 72 + 27 + 20, 52 + 48 + 20),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SquareCollision
                },
                                                   new StructureTileData()
                {
                    Tile = WorldTile.StructureType.GhostTownCityWallTower,
                    Height = 80,
                    Color = new Color(99, 72, 52),
                    Flags = StructureTileFlags.BlockPlacement | StructureTileFlags.BlockMovement | StructureTileFlags.SimpleAutoMesh | StructureTileFlags.SquareCollision
                }
            };
        }

        /// <summary>
        /// Returns one WorldOrdinance per entry. Each entry names a god through GodId and lists its
        /// stat changes in a dictionary keyed by stat name strings of the form WorldStats_..., with
        /// each change held as a StatModificationData whose Additive property carries the amount.
        /// The amounts are fractions: Mars adds 0.2 to WorldStats_DamageModifier, Ceres adds 0.5 to
        /// both WorldStats_CropHarvestBonusChance and WorldStats_HostileSpawn, and Venus pairs +0.1
        /// on WorldStats_SellingFactor with -0.1 on WorldStats_VendorPriceFactor. The same key may
        /// appear in different ordinances, as WorldStats_HostileSpawn does for both Ceres and
        /// Diana.
        /// </summary>
        public static List<WorldOrdinance> SetupWorldOrdinances()
        {
            // Every entry assigns Stats a new dictionary, even where it holds no pairs, so code
            // reading this list never finds a null Stats here. Within one dictionary the keys must
            // be distinct, because the collection initializer calls Add, which throws
            // ArgumentException on a repeated key while the list is being built. Every entry uses
            // the IconId "ordinance". Name and Description are string literals passed through an
            // explicit cast to StringId, so that conversion runs for each entry on every call.
            return new List<WorldOrdinance>()
            {
                new WorldOrdinance()
                {
                    // Ids do not all take the form "ordinance:" plus GodId. The Mercury entry uses
                    // "ordinance:mercury:luck", which has a third segment, so code that splits or
                    // rebuilds an Id must not assume two parts, and the god is recorded separately
                    // in GodId. Nothing in this list stops two entries from sharing an Id.
                    Id = "ordinance:mars",
                    Description = (StringId)"Mars' powers courses through the fabric of the world. Increases damage dealt by all sources by 20%. This includes both players and enemies.",
                    IconId = "ordinance",
                    Name = (StringId)"Ordinance of Brutality",
                    GodId = "mars",
                    Stats = new Dictionary<string, StatModificationData>()
                    {
                        { "WorldStats_DamageModifier", new StatModificationData(){ Additive = 0.2f } }
                    }
                },
                new WorldOrdinance()
                {
                    Id = "ordinance:ceres",
                    Description = (StringId)"Ceres' powers courses through the fabric of the world. Increases crop yields and spawn rates.",
                    IconId = "ordinance",
                    Name = (StringId)"Ordinance of Plentifulness",
                    GodId = "ceres",
                    Stats = new Dictionary<string, StatModificationData>()
                    {
                        { "WorldStats_CropHarvestBonusChance", new StatModificationData(){ Additive = 0.5f } },
                        { "WorldStats_HostileSpawn", new StatModificationData(){ Additive = 0.5f } }
                    }
                },
                 new WorldOrdinance()
                {
                    Id = "ordinance:diana",
                    Description = (StringId)"Diana's powers courses through the fabric of the world. All Satyrs are now friendly and spawn rates increase.",
                    IconId = "ordinance",
                    Name = (StringId)"Ordinance of The Wild",
                    GodId = "diana",
                    Stats = new Dictionary<string, StatModificationData>()
                    {
                        { "WorldStats_HostileSpawn", new StatModificationData(){ Additive = 0.5f } }
                    }
                },
                new WorldOrdinance()
                {
                    Id = "ordinance:vulcan",
                    Description = (StringId)"Vulcan's powers courses through the fabric of the world. Reduces damage taken by players by 10%",
                    IconId = "ordinance",
                    Name = (StringId)"Ordinance of Protection",
                    GodId = "vulcan",
                    Stats = new Dictionary<string, StatModificationData>()
                    {
                    }
                },
                new WorldOrdinance()
                {
                    Id = "ordinance:venus",
                    Description = (StringId)"Venus' powers courses through the fabric of the world. Cheaper purchasing prices and better sell prices but increases the chance for ambushes.",
                    IconId = "ordinance",
                    Name = (StringId)"Ordinance of Wealth",
                    GodId = "venus",
                    Stats = new Dictionary<string, StatModificationData>()
                    {
                        { "WorldStats_SellingFactor", new StatModificationData(){ Additive = 0.1f } },
                        { "WorldStats_VendorPriceFactor", new StatModificationData(){ Additive = -0.1f } }
                    }
                },
                 new WorldOrdinance()
                {
                    Id = "ordinance:mercury:luck",
                    Description = (StringId)"Mercury's powers courses through the fabric of the world. Gives a chance for bonus loot when killing bosses",
                    IconId = "ordinance",
                    Name = (StringId)"Ordinance of Luck",
                    GodId = "mercury",
                    Stats = new Dictionary<string, StatModificationData>()
                    {
                    }
                }
            };
        }
    }
}
