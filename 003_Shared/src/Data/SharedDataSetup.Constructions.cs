/*
 * Builds the list of construction definitions for the shared data setup. SetupConstructions
 * creates one list, passes it through seven setup pieces in a fixed order, and returns it; each
 * piece appends ConstructionModel entries, so the list's order is the order of those calls and
 * then the order inside each piece. Each entry says what is placed (an entity by SpawnedId, a
 * building by its building id, or a service with nothing spawned), which tile areas and placement
 * flags placing checks, what progress and materials it needs, and which construction mode tab it
 * sits in. Several pieces build near-identical entries from tuple arrays or a local factory, so
 * that only ids, names, icons and spawned ids vary. SetupPlacedAsGroups stands apart: it returns
 * groups keyed by a construction id, and their members are piece constructions that the defense
 * and building pieces add to the same list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Messages;
using Shared.Models.Construction;
using Shared.Models.Items;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Every construction of the setup pieces, in the order the pieces add them.
        /// </summary>
        public static List<ConstructionModel> SetupConstructions()
        {
            // Nothing here removes duplicates: every piece appends to this one list, so an id
            // added by two pieces would appear twice.
            var constructions = new List<ConstructionModel>();
            // Furniture comes first, then utility, decorations, buildings, services, placeables
            // and defense; moving a call moves that piece's whole block of entries within the
            // returned list.
            SetupFurnitureConstructions(constructions);
            SetupUtilityConstructions(constructions);
            SetupDecorationsConstructions(constructions);
            SetupBuildingConstructions(constructions);
            SetupServiceConstructions(constructions);
            SetupPlaceableConstructions(constructions);
            SetupDefenseConstructions(constructions);
            // A new list is built on every call, so two calls give two separate lists of freshly
            // created models.
            return constructions;
        }

        /// <summary>
        /// The constructions that another is placed as, each group named by that one's id
        /// (PlacingConstruction expands it into them): the watermill's facings, the wooden wall's
        /// and the wooden gate's pieces. They are no recipes of their own (ServerGameSetup), so
        /// construction mode lists the one they are placed through.
        /// </summary>
        public static List<ConstructionsGroupData> SetupPlacedAsGroups() =>
        [
            new() { Id = "watermill:0", ConstructionIds = ["watermill:0:south", "watermill:0:west", "watermill:0:north", "watermill:0:east"] },
            new() { Id = "wall_wood", ConstructionIds = ["wall_wood_horizontal", "wall_wood_vertical", "wall_wood_corner"] },
            new() { Id = "gate_wood", ConstructionIds = ["gate_wood_horizontal", "gate_wood_vertical"] },
        ];

        /// <summary>
        /// The Defense tab's wooden wall and wooden gate (wall_wood, gate_wood), which
        /// PlacingConstruction places as their pieces (the wall's horizontal, vertical and corner,
        /// the gate's horizontal and vertical): each piece one free tile, its entity the piece's
        /// (EntityIds), made with the standard progress (a site made with none would never be hit)
        /// and for nothing; the wall is dragged in a line.
        /// </summary>
        private static void SetupDefenseConstructions(List<ConstructionModel> constructions)
        {
            // Each tuple is deconstructed into the loop variables. The bare wall_wood and
            // gate_wood entries carry the same horizontal entity as their own horizontal pieces,
            // so the group id and that piece spawn the same entity. Every wall entry, the corner
            // included, uses Line, and both gate entries use Single.
            foreach (var (id, name, iconId, entityId, style) in new[]
                     {
                         ("wall_wood", "Wooden Wall", "wall_wood", EntityIds.WoodWallHorizontal, ConstructionSpaceInfo.PlacementStyle.Line),
                         ("wall_wood_horizontal", "Wooden Wall (Horizontal)", "wall_horizontal", EntityIds.WoodWallHorizontal, ConstructionSpaceInfo.PlacementStyle.Line),
                         ("wall_wood_vertical", "Wooden Wall (Vertical)", "wall_vertical", EntityIds.WoodWallVertical, ConstructionSpaceInfo.PlacementStyle.Line),
                         ("wall_wood_corner", "Wooden Wall (Corner)", "wall_corner", EntityIds.WoodWallCorner, ConstructionSpaceInfo.PlacementStyle.Line),
                         ("gate_wood", "Wooden Gate", "gate_wood", EntityIds.WoodGateHorizontal, ConstructionSpaceInfo.PlacementStyle.Single),
                         ("gate_wood_horizontal", "Wooden Gate (Horizontal)", "gate_wood_horizontal", EntityIds.WoodGateHorizontal, ConstructionSpaceInfo.PlacementStyle.Single),
                         ("gate_wood_vertical", "Wooden Gate (Vertical)", "gate_wood_vertical", EntityIds.WoodGateVertical, ConstructionSpaceInfo.PlacementStyle.Single),
                     })
            {
                // All seven entries share one shape: a 1 by 1 area at offset 0,0 that needs free
                // tiles and no entities, and the EntityIds value turned into text, because
                // SpawnedId holds a string. Only the id, name, icon, entity and placing style
                // vary.
                constructions.Add(new ConstructionModel
                {
                    Id = id,
                    Name = name,
                    IconId = iconId,
                    RequiredConstructionProgress = StandardConstructionProgress,
                    ConstructionMaterialsRequirement = NoMaterialRequirement,
                    ConstructionSpaceInfo = new ConstructionSpaceInfo { Areas = [new ConstructionTileArea { TileBounds = new Rectangle(0, 0, 1, 1), Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities }], PlacingStyle = style },
                    Type = ConstructionType.Entity,
                    SpawnedId = entityId.ToString(),
                    ConstructionUiCategory = ConstructionUiCategory.Defense,
                });
            }
        }

        /// <summary>
        /// The constructions that the campfire's and the barricade's items place (campfire:0,
        /// barricade:0), in the plainest form of the cauldron's: one free tile with no entity, made at
        /// once and for nothing; their entities (placeholders/databases.cs) the campfire, the crafting
        /// station of the campfire's recipes, and the barricade.
        /// </summary>
        private static void SetupPlaceableConstructions(List<ConstructionModel> constructions)
        {
            // The tuple array needs one element type, so the campfire's EntityIds value is turned
            // into a string with ToString to sit beside the barricade's literal id; both then go
            // into SpawnedId as they are.
            foreach (var (id, name, entityId) in new[] { ("campfire:0", "Campfire", EntityIds.CampFire.ToString()), ("barricade:0", "Barricade", "751dacfc-8425-413d-a0b4-8326fb9a7f8d") })
            {
                // The icon is the id up to its first colon: "campfire:0" splits into "campfire"
                // and "0", giving "campfire", and "barricade:0" gives "barricade". No
                // RequiredConstructionProgress is set, so it keeps the model's default. Each entry
                // gets its own new aggregate with nothing filled in.
                constructions.Add(new ConstructionModel
                {
                    Id = id,
                    Name = name,
                    IconId = id.Split(':')[0],
                    ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                    ConstructionSpaceInfo = new ConstructionSpaceInfo { Areas = [new ConstructionTileArea { TileBounds = new Rectangle(0, 0, 1, 1), Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities }], PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single },
                    Type = ConstructionType.Entity,
                    SpawnedId = entityId,
                    ConstructionUiCategory = ConstructionUiCategory.Infrastructure,
                });
            }
        }

        /// <summary>
        /// The services of construction mode that PlacingConstruction handles by their ids, in their
        /// plainest form, on the one tile under the cursor: the demolition of a building (the
        /// demolition tab's) and the removal of a construction site, which holding the secondary
        /// button selects. They are dragged, as a tool that stays selected (a single placing drops
        /// the demolition as its click opens the confirmation, and the same press then selected
        /// the building under it, whose details window took the confirmation's clicks). The removal
        /// of a wall tile and of a wall or gate entity, any material's (service:remove_wall,
        /// service:remove_all_walls), the clearing of a crop (service:remove_crop) and of a felled
        /// tree's stump (service:remove_tree), and the taking up of a road tile (service:remove_road)
        /// are of the same form.
        /// </summary>
        private static void SetupServiceConstructions(List<ConstructionModel> constructions)
        {
            // There are seven services, each an (id, name, icon) triple. remove_wall and
            // remove_all_walls share the remove_wall icon, so only their ids and names differ.
            foreach (var (id, name, iconId) in new[] { ("service:demolish_building", "Demolish", "remove_building"), ("service:remove_construction_site", "Remove Construction Site", "remove_construction_site"),
                         ("service:remove_wall", "Remove Wall", "remove_wall"), ("service:remove_all_walls", "Remove All Walls", "remove_wall"), ("service:remove_crop", "Remove Crop", "remove_crop"),
                         ("service:remove_tree", "Remove Tree", "remove_tree"), ("service:remove_road", "Remove Road", "remove_road") })
            {
                // Service entries set no SpawnedId, materials or progress, and their one 1 by 1
                // area sets no Requirements, so all of these keep the model's defaults. Type
                // Service is what sets them apart from the entity and building entries, and every
                // one lands in the Demolition tab.
                constructions.Add(new ConstructionModel
                {
                    Id = id,
                    Name = name,
                    IconId = iconId,
                    Type = ConstructionType.Service,
                    ConstructionSpaceInfo = new ConstructionSpaceInfo { Areas = [new ConstructionTileArea { TileBounds = new Rectangle(0, 0, 1, 1) }], PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable },
                    ConstructionUiCategory = ConstructionUiCategory.Demolition,
                });
            }
        }

        /// <summary>
        /// The buildings' constructions, in their plainest form: the town core, which a town
        /// starts from, the material storage with its first upgrade, the carpenter, whose building
        /// an upgrade is paid through (UpgradeBuildingWindow), and the first level of each other
        /// building of the building data (its id that of the building, less "building:"; the
        /// watermill's its south facing, and one of each facing, which placing it selects among),
        /// the logistics tent's among them, which construction
        /// mode's logistics wait for, and the altar's upgrade, which its teleport asks for
        /// (AltarMainMenu). Each takes the 3 by 3 area of the placeholder construction
        /// and the standard progress, and costs nothing.
        /// </summary>
        private static void SetupBuildingConstructions(List<ConstructionModel> constructions)
        {
            // A local factory for building entries. Callers pass the construction id, display
            // name, spawned building id, icon, upgrade level, the building id this one upgrades
            // (null for a first level) and whether a town must exist. Everything else is fixed
            // here, so changing the area, progress, cost or tab changes every building at once.
            // The area's bounds are read from ConstructionDataBase.MissingData's main area each
            // time the factory runs.
            ConstructionModel Building(string id, string name, string buildingId, string iconId, int upgradeLevel, string? upgradeForId, bool requiresTown) => new()
            {
                Id = id,
                Name = name,
                Type = ConstructionType.Building,
                SpawnedId = buildingId,
                IconId = iconId,
                UpgradeLevel = upgradeLevel,
                UpgradeForId = upgradeForId,
                RequiresTown = requiresTown,
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = NoMaterialRequirement,
                ConstructionSpaceInfo = new ConstructionSpaceInfo
                {
                    Areas = [new ConstructionTileArea { TileBounds = ConstructionDataBase.MissingData.ConstructionSpaceInfo.GetMainArea.TileBounds, Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities }],
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single,
                },
                ConstructionUiCategory = ConstructionUiCategory.Buildings,
            };
            // The town core is the only entry that passes requiresTown as false; every later entry
            // passes true.
            constructions.Add(Building("town_core:0", "Town Core", "building:town_core:0", "town_core", 0, null, false));
            constructions.Add(Building("material_storage:0", "Material Storage", "building:material_storage:0", "material_storage", 0, null, true));
            // Level 2 is UpgradeLevel 1, and its UpgradeForId is the level-0 SpawnedId
            // "building:material_storage:0", not the construction id "material_storage:0".
            constructions.Add(Building("material_storage:1", "Material Storage - Level 2", "building:material_storage:1", "material_storage", 1, "building:material_storage:0", true));
            // The carpenter is added by hand, like the storage, although its arguments follow the
            // same pattern as the loop's entries.
            constructions.Add(Building("carpenter:0", "Carpenter", "building:carpenter:0", "carpenter", 0, null, true));
            // There are thirty-two (type, name) pairs. The type builds the construction id and the
            // building id, and in every case but one it is also the icon.
            foreach (var (type, name) in new[]
                     {
                         ("altar", "Altar"), ("bakery", "Bakery"), ("market", "Market"), ("trading_post", "Trading Post"),
                         ("blacksmith", "Blacksmith"), ("farmstead", "Farmstead"), ("quarry", "Quarry"), ("clay_pit", "Clay Pit"),
                         ("lumber_yard", "Lumber Yard"), ("player_house", "Player House"), ("film_studio", "Film Studio"),
                         ("insula", "Insula"), ("food_storage", "Food Storage"), ("manual_mill", "Manual Mill"), ("well", "Well"),
                         ("dolium_beer", "Dolium (Beer)"), ("dolium_olive_oil", "Dolium (Olive Oil)"), ("dolium_wine", "Dolium (Wine)"),
                         ("dolium_garum", "Dolium (Garum)"), ("dolium_mead", "Dolium (Mead)"), ("beehive", "Beehive"),
                         ("leatherworker", "Leatherworker"), ("pottery", "Pottery"), ("bathhouse", "Bathhouse"), ("barracks", "Barracks"),
                         ("university", "University"), ("tavern", "Tavern"), ("sculptor", "Sculptor"), ("temple", "Temple"),
                         ("concrete_mixer", "Concrete Mixer"), ("brick_oven", "Brick Oven"), ("logistics_tent", "Logistics Tent"),
                     })
            {
                // For "bakery" this gives the id "bakery:0", the SpawnedId "building:bakery:0" and
                // the icon "bakery". "film_studio" is the one type whose icon differs: it maps to
                // "film", the icon the camerabench also uses.
                constructions.Add(Building($"{type}:0", name, $"building:{type}:0", type == "film_studio" ? "film" : type, 0, null, true));
            }
            // The plain watermill entry spawns the south-facing building, so it and the
            // "watermill:0:south" entry added next spawn the same building.
            constructions.Add(Building("watermill:0", "Watermill", "building:watermill:0:south", "watermill", 0, null, true));
            // Facing names are capitalised for display and lowercased for ids. "West" gives the id
            // "watermill:0:west", the name "Watermill (West)" and the SpawnedId
            // "building:watermill:0:west". These four ids are the members of the watermill:0 group
            // in SetupPlacedAsGroups.
            foreach (var facing in new[] { "South", "West", "North", "East" })
            {
                constructions.Add(Building($"watermill:0:{facing.ToLower()}", $"Watermill ({facing})", $"building:watermill:0:{facing.ToLower()}", "watermill", 0, null, true));
            }
            // This is added after the loop that creates altar:0, so the upgrade comes after its
            // base level in the list. Like the storage's upgrade, it points at building:altar:0
            // with UpgradeLevel 1.
            constructions.Add(Building("altar:1", "Altar - Level 2", "building:altar:1", "altar", 1, "building:altar:0", true));
        }

        /// <summary>
        /// Adds the bed, the leather bedroll and the camping tent. Each is an entity with a 2 by 3
        /// area, sits in the Decorations tab and needs no materials. The two beds are interior-only
        /// and draggable; the tent is exterior-only and sets no placing style.
        /// </summary>
        private static void SetupFurnitureConstructions(List<ConstructionModel> Constructions)
        {
            Constructions.Add(new ConstructionModel()
            {
                Id = "bed:0",
                Name = "Bed",
                ConstructionMaterialsRequirement = NoMaterialRequirement,
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            // The area is 2 tiles wide and 3 high from the origin, and its three
                            // flags are combined with | into one requirement value: free tiles, no
                            // entities and interior only.
                            TileBounds = new Rectangle(0, 0, 2, 3),
                            Requirements =
                                ConstructionSpaceInfo.PlacementRequirements.FreeTiles
                                | ConstructionSpaceInfo.PlacementRequirements.NoEntities
                                | ConstructionSpaceInfo.PlacementRequirements.InteriorOnly
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Entity,
                SpawnedId = "d49fde53-18e7-48af-a747-dcbf49d54ee3",
                SpawnOffset = new Vector3(0, 16f, 0),
                PlaceSoundId = "event:/buildings/place_furniture",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The bedroll differs from the bed only in id, name, spawned entity and place sound;
            // the area, flags, style and the 16-unit Y spawn offset are the same.
            Constructions.Add(new ConstructionModel()
            {
                Id = "leather_bed:0",
                Name = "Leather Bedroll",
                ConstructionMaterialsRequirement = NoMaterialRequirement,
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 2, 3),
                            Requirements =
                            ConstructionSpaceInfo.PlacementRequirements.FreeTiles
                            | ConstructionSpaceInfo.PlacementRequirements.NoEntities
                            | ConstructionSpaceInfo.PlacementRequirements.InteriorOnly
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Entity,
                SpawnedId = "7c17463d-c1b5-45ed-93c1-e6fd273140bb",
                SpawnOffset = new Vector3(0, 16f, 0),
                PlaceSoundId = "event:/buildings/place_bedroll",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The tent sets no PlacingStyle, so it keeps the ConstructionSpaceInfo default. Its
            // spawn offset is zero, where the beds use 16 on Y, and it reuses the bedroll's place
            // sound.
            Constructions.Add(new ConstructionModel()
            {
                Id = "player_tent:0",
                Name = "Camping Tent",
                ConstructionMaterialsRequirement = NoMaterialRequirement,
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            // The same 2 by 3 footprint swaps the beds' InteriorOnly for
                            // ExteriorOnly and keeps the other two flags.
                            TileBounds = new Rectangle(0, 0, 2, 3),
                            Requirements =
                                ConstructionSpaceInfo.PlacementRequirements.FreeTiles
                                | ConstructionSpaceInfo.PlacementRequirements.NoEntities
                                | ConstructionSpaceInfo.PlacementRequirements.ExteriorOnly
                        }
                    }
                },
                Type = ConstructionType.Entity,
                SpawnedId = "5a34399a-9a36-4447-ad3c-908ffbad824a",
                SpawnOffset = new Vector3(0, 0, 0),
                PlaceSoundId = "event:/buildings/place_bedroll",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
        }

        /// <summary>
        /// Adds the chest, the workbench, the cauldron, the war table, the light and camera
        /// benches, and three dummies. All but the dummies need zero progress and no materials and
        /// go in the Infrastructure tab. Each entry gets its own new materials aggregate instead of
        /// NoMaterialRequirement.
        /// </summary>
        private static void SetupUtilityConstructions(List<ConstructionModel> Constructions)
        {
            // The chest is the only entry in this piece with no IconId. SpawnInventory asks for an
            // inventory with the spawned chest, described by the message below: size 25, name id
            // Object_Chest, default type, and ItemFlag.NoFlags as its item filter.
            Constructions.Add(new ConstructionModel()
            {
                Id = "placeable_chest:0",
                RequiredConstructionProgress = 0,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                UpgradeLevel = 0,
                Name = "Chest",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            // The chest is two tiles wide and one high. It is draggable, unlike
                            // the benches after it, which are Single.
                            TileBounds = new Rectangle(0, 0, 2, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Entity,
                SpawnedId = EntityIds.Chest.ToString(),
                SpawnInventory = true,
                SpawnInventoryParameters = new CreateNewInventoryMessage()
                {
                    InventorySize = 25,
                    NameId = "Object_Chest",
                    InventoryType = InventoryType.Default,
                    FilteredItemFlags = ItemFlag.NoFlags
                },
                ConstructionUiCategory = ConstructionUiCategory.Infrastructure
            });
            // The workbench is the only entry in this file that sets OnlyOutside, a model flag
            // separate from the ExteriorOnly area requirement the tent uses.
            Constructions.Add(new ConstructionModel()
            {
                Id = "workbench:0",
                RequiredConstructionProgress = 0,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                IconId = "workbench",
                UpgradeLevel = 0,
                Name = "Workbench",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 2, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single,
                },
                Type = ConstructionType.Entity,
                SpawnedId = "2e6101f9-e793-45b6-94ae-9054e8d63f07",
                OnlyOutside = true,
                ConstructionUiCategory = ConstructionUiCategory.Infrastructure
            });
            // The cauldron's area is a single tile; otherwise it is built like the workbench,
            // without the OnlyOutside flag.
            Constructions.Add(new ConstructionModel()
            {
                Id = "cauldron:0",
                RequiredConstructionProgress = 0,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                IconId = "cauldron",
                UpgradeLevel = 0,
                Name = "Cauldron",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 1, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single,
                },
                Type = ConstructionType.Entity,
                SpawnedId = "e293bda6-4b78-4cb8-8287-d91b6a9129dc",
                ConstructionUiCategory = ConstructionUiCategory.Infrastructure
            });
            // This id has a "construction:" prefix and no level suffix, unlike the "name:0" ids
            // around it, so any lookup has to use it exactly as written.
            Constructions.Add(new ConstructionModel()
            {
                Id = "construction:wartable",
                RequiredConstructionProgress = 0,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                IconId = "war_table",
                UpgradeLevel = 0,
                Name = "War Table",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            // A 3 by 3 footprint, the largest in this piece.
                            TileBounds = new Rectangle(0, 0, 3, 3),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single
                },
                Type = ConstructionType.Entity,
                SpawnedId = "afb970c9-276f-45cf-ae70-2bb9e26138e7",
                ConstructionUiCategory = ConstructionUiCategory.Infrastructure
            });
            // The lightbench has the workbench's 2 by 1 area, Single style and zero cost, without
            // OnlyOutside.
            Constructions.Add(new ConstructionModel()
            {
                Id = "lightbench:0",
                RequiredConstructionProgress = 0,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                IconId = "lightbench",
                UpgradeLevel = 0,
                Name = "Lightbench",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 2, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single
                },
                Type = ConstructionType.Entity,
                SpawnedId = "7c35383c-893f-4209-8218-fc0072c02f89",
                ConstructionUiCategory = ConstructionUiCategory.Infrastructure
            });
            // Its icon is "film", shared with the film studio building rather than named after the
            // bench.
            Constructions.Add(new ConstructionModel()
            {
                Id = "camerabench:0",
                RequiredConstructionProgress = 0,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate(),
                IconId = "film",
                UpgradeLevel = 0,
                Name = "Camerabench",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 2, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Single
                },
                Type = ConstructionType.Entity,
                SpawnedId = "143c1d35-e3f0-4d6f-98ea-f004bfeefd2f",
                ConstructionUiCategory = ConstructionUiCategory.Infrastructure
            });
            // The three dummies are the only entries in this piece with a cost and a progress: 1
            // resource:lumber and 50 progress each. All three reuse the "chest" icon and sit in
            // the Decorations tab.
            Constructions.Add(new ConstructionModel()
            {
                Id = "target_dummy",
                Description = "A target dummy to test attacks against.",
                RequiredConstructionProgress = 50,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 1 }
                    }
                },
                IconId = "chest",
                UpgradeLevel = 0,
                Name = "Target Dummy",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            // The target dummy uses FreeTilesAndNoFurniture, while the other two
                            // dummies use FreeTilesAndNoEntities; it is the only entry in this
                            // file with that flag.
                            TileBounds = new Rectangle(0, 0, 1, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                SpawnedId = "88242e93-8ea1-4805-8b7d-a05253d89f22",
                Type = ConstructionType.Entity,
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The aggro dummy matches the target dummy except for its id, texts, spawned entity
            // and placement flag.
            Constructions.Add(new ConstructionModel()
            {
                Id = "aggro_dummy",
                Description = "A target dummy that generates aggro",
                RequiredConstructionProgress = 50,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 1 }
                    }
                },
                IconId = "chest",
                UpgradeLevel = 0,
                Name = "Aggro Dummy",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 1, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                SpawnedId = "ec7d2e9a-564d-4b45-bff8-f0b9000bf006",
                Type = ConstructionType.Entity,
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The invisible dummy matches the aggro dummy in cost, progress, icon, area, flag and
            // style; only its id, name, description and spawned entity differ.
            Constructions.Add(new ConstructionModel()
            {
                Id = "invisible_dummy",
                Description = "An invisible dummy for specific uses.",
                RequiredConstructionProgress = 50,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 1 }
                    }
                },
                IconId = "chest",
                UpgradeLevel = 0,
                Name = "Invisible Dummy",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new ConstructionTileArea[]
                    {
                        new() {
                            TileBounds = new Rectangle(0, 0, 1, 1),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoEntities
                        }
                    },
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                SpawnedId = "0de95c14-3692-411e-a716-15a20cad8ae9",
                Type = ConstructionType.Entity,
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
        }
    }
}
