/*
 * Builds the game's building catalogue as one flat list of BuildingData records and returns it
 * from SetupBuildings. Each record pairs a unique Id with a BuildingTypeId that it shares with its
 * other tiers, facings or recipe variants. Records never reference each other as objects, only by
 * string and GUID. Farmstead proximity lists hold GUIDs that equal the base_guid Parameters of the
 * well and beehive records, and several crafters name the type id "material_storage". Four appeal
 * locals and one shared Rectangle are declared before the records that read them, and the list is
 * rebuilt in full on every call.
 */
using Microsoft.Xna.Framework;
using MonoGame.Framework;
using Shared.Models;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using static Shared.Models.WorldTile;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Builds the whole building catalogue in one pass and returns a new list on every call, so
        /// callers can change the result without touching the next call's list. Each entry's Id
        /// must be unique, because several entries share a BuildingTypeId and only the Id tells
        /// them apart.
        /// </summary>
        public static List<BuildingData> SetupBuildings()
        {
            // The list starts empty and grows only through Add, so its order is the order of the
            // records below, region by region, with 78 entries at the end. Nothing here checks for
            // a repeated Id. A duplicate would be added as a second record beside the first.
            List<BuildingData> buildingData = new List<BuildingData>();

            // Appeal ceilings shared by every tier below. They rise from Meager (6) through Plain
            // (16) and Fine (32) to Opulent (64), and each step roughly doubles. Changing one
            // value changes every building that uses it.
            int chargesMeager = 6;
            // chargesPlain is the ceiling for the first tier of the blacksmith, bakery and pottery
            // chains and for the second tier of the farmstead, quarry, clay pit, lumber yard,
            // insula, carpenter and market chains. The single-tier trading post and sculptor use
            // it too, so raising it moves all of these together.
            int chargesPlain = 16;
            // chargesFine tops the farmstead chain and the first university tier. It is also the
            // second tier of the leatherworker and pottery chains, and the third tier of
            // blacksmith, bakery, quarry, clay pit, lumber yard and carpenter. The insula and
            // market chains never use it and jump from Plain to Opulent.
            int chargesFine = 32;
            // chargesOpulent is the ceiling for the last tier of the blacksmith, bakery, quarry,
            // clay pit, lumber yard, insula, carpenter, leatherworker, market and university
            // chains, and for the single temple record. chargesMeager, by contrast, only ever
            // opens a chain or sits on tier 0.
            int chargesOpulent = 64;

            #region  Producers

            // Blacksmith tiers 0 to 2 differ only in their maps and appeal ceiling (Plain, Fine,
            // Opulent). The worker position stays the same across tiers, so an upgraded interior
            // must keep that spot walkable.
            buildingData.Add(new BuildingData()
            {
                Id = "building:blacksmith:0",
                BuildingTypeId = "blacksmith",
                IconId = "blacksmith",
                ExteriorMap = "maps/building_exteriors/blacksmith_1",
                InteriorMap = "maps/interiors_new/blacksmith_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:blacksmith", new Vector3(88, 135, 4), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesPlain,
            });

            // Map suffixes count from 1 while Id tiers count from 0, so building:blacksmith:1
            // loads blacksmith_2 for both its exterior and its interior. Most chains below keep
            // this offset, so a new tier n needs maps ending in n plus one.
            buildingData.Add(new BuildingData()
            {
                Id = "building:blacksmith:1",
                BuildingTypeId = "blacksmith",
                IconId = "blacksmith",
                ExteriorMap = "maps/building_exteriors/blacksmith_2",
                InteriorMap = "maps/interiors_new/blacksmith_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:blacksmith", new Vector3(88, 135, 4), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine,
            });

            // The slot position (88, 135, 4) repeats in all three blacksmith tiers. It is the only
            // worker position in the catalogue whose third component is not 0. Every other
            // CitizenSlotData below uses 0 there.
            buildingData.Add(new BuildingData()
            {
                Id = "building:blacksmith:2",
                BuildingTypeId = "blacksmith",
                IconId = "blacksmith",
                ExteriorMap = "maps/building_exteriors/blacksmith_3",
                InteriorMap = "maps/interiors_new/blacksmith_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:blacksmith", new Vector3(88, 135, 4), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent,
            });

            // Bakery tiers follow the blacksmith pattern, with one baker at the same interior
            // position in every tier.
            buildingData.Add(new BuildingData()
            {
                Id = "building:bakery:0",
                BuildingTypeId = "bakery",
                IconId = "bakery",
                ExteriorMap = "maps/building_exteriors/bakery_1",
                InteriorMap = "maps/interiors_new/bakery_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:baker", new Vector3(73, 82, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesPlain,
            });

            // Each tier builds its own CitizenSlots list and its own CitizenSlotData. Moving the
            // baker in one tier therefore leaves the others alone, and moving it in every tier
            // means editing all three (73, 82, 0) literals.
            buildingData.Add(new BuildingData()
            {
                Id = "building:bakery:1",
                BuildingTypeId = "bakery",
                IconId = "bakery",
                ExteriorMap = "maps/building_exteriors/bakery_2",
                InteriorMap = "maps/interiors_new/bakery_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:baker", new Vector3(73, 82, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine,
            });

            // Tier 2 reads its exterior from maps/buildings/bakery_3, while tiers 0 and 1 read
            // from maps/building_exteriors. Its interior still comes from interiors_new like the
            // other tiers, so the two maps of this record sit in different folders.
            buildingData.Add(new BuildingData()
            {
                Id = "building:bakery:2",
                BuildingTypeId = "bakery",
                IconId = "bakery",
                ExteriorMap = "maps/buildings/bakery_3",
                InteriorMap = "maps/interiors_new/bakery_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:baker", new Vector3(73, 82, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent,
            });

            // The farmstead checks two things: Farmland or FarmlandWell tiles inside TileBounds,
            // and nearby entities of the listed base GUIDs within Radius. The GUID here matches
            // the base_guid given to the well entry further down.
            buildingData.Add(new BuildingData {
                Id = "building:farmstead:0",
                BuildingTypeId = "farmstead",
                IconId = "farmstead",
                ExteriorMap = "maps/building_exteriors/farmstead_1",
                InteriorMap = "maps/interiors_new/farm_1",
                CitizenSlots = new List<CitizenSlotData>() {
                    new CitizenSlotData("job:farmer", new Vector3(65*1, 105, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality {
                    TileBounds = new Rectangle(-6, -6, 20, 16),
                    TileTypeId = GroundType.Farmland,
                    TileTypeId2 = GroundType.FarmlandWell
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    Radius = 18f,
                    EntityBaseGuids = new Guid[] { Guid.Parse("220b1303-1f51-4ee1-820f-31616da804b4"), }
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesMeager
            });

            // From tier 1 the entity list adds a second GUID, which matches the beehive entry's
            // base_guid. Tier 1 also switches to a smaller tile area than tier 0.
            buildingData.Add(new BuildingData {
                Id = "building:farmstead:1",
                BuildingTypeId = "farmstead",
                IconId = "farmstead",
                ExteriorMap = "maps/building_exteriors/farmstead_2",
                InteriorMap = "maps/interiors_new/farm_2",
                CitizenSlots = new List<CitizenSlotData>() {
                    new CitizenSlotData("job:farmer", new Vector3(65*1, 105, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality {
                    TileBounds = new Rectangle(-5, 5, 18, 9),
                    TileTypeId = GroundType.Farmland,
                    TileTypeId2 = GroundType.FarmlandWell
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    Radius = 18f,
                    EntityBaseGuids = new Guid[]
                    {
                        Guid.Parse("4d0a95a3-84b7-4e3f-9515-c06c85f2f1ea"),
                        Guid.Parse("220b1303-1f51-4ee1-820f-31616da804b4")
                    }
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // The top farmstead tier stops at chargesFine, while most other chains here go up to
            // Opulent.
            buildingData.Add(new BuildingData {
                Id = "building:farmstead:2",
                BuildingTypeId = "farmstead",
                IconId = "farmstead",
                ExteriorMap = "maps/building_exteriors/farmstead_3",
                InteriorMap = "maps/interiors_new/farm_3",
                CitizenSlots = new List<CitizenSlotData>() {
                    new CitizenSlotData("job:farmer", new Vector3(65*1, 105, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality {
                    TileBounds = new Rectangle(-5, 5, 18, 9),
                    TileTypeId = GroundType.Farmland,
                    TileTypeId2 = GroundType.FarmlandWell
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    Radius = 18f,
                    EntityBaseGuids = new Guid[]
                    {
                        Guid.Parse("4d0a95a3-84b7-4e3f-9515-c06c85f2f1ea"),
                        Guid.Parse("220b1303-1f51-4ee1-820f-31616da804b4")
                    }
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            #endregion

            #region Stockpiles

            // Storage entries have no interior, no workers and no appeal ceiling. They differ only
            // in exterior art and all share the MaterialStorage input and output settings.
            // Crafters elsewhere search for them by the type id "material_storage", so renaming
            // that id breaks their proximity checks.
            buildingData.Add(new BuildingData() { Id = "building:material_storage:0", BuildingTypeId = "material_storage", IconId = "material_storage", ExteriorMap = "maps/building_exteriors/materialstorage_1", Input = BuildingLogisticsConfig.MaterialStorageInput, Output = BuildingLogisticsConfig.MaterialStorageOutput });
            // Storage records are written as one-line initializers. They set only Id, type, icon,
            // exterior and the MaterialStorage Input and Output pair, and that pair appears
            // nowhere else in the catalogue. The exterior suffix is again the tier number plus
            // one, so tier 1 loads materialstorage_2.
            buildingData.Add(new BuildingData() { Id = "building:material_storage:1", BuildingTypeId = "material_storage", IconId = "material_storage", ExteriorMap = "maps/building_exteriors/materialstorage_2", Input = BuildingLogisticsConfig.MaterialStorageInput, Output = BuildingLogisticsConfig.MaterialStorageOutput });
            // Tier 2 differs from tiers 0, 1 and 3 only in its Id and in the exterior
            // materialstorage_3.
            buildingData.Add(new BuildingData() { Id = "building:material_storage:2", BuildingTypeId = "material_storage", IconId = "material_storage", ExteriorMap = "maps/building_exteriors/materialstorage_3", Input = BuildingLogisticsConfig.MaterialStorageInput, Output = BuildingLogisticsConfig.MaterialStorageOutput });
            // Tier 3 is the last storage tier. This makes storage one of the four-tier chains,
            // alongside quarry, clay pit, lumber yard, player house and carpenter.
            buildingData.Add(new BuildingData() { Id = "building:material_storage:3", BuildingTypeId = "material_storage", IconId = "material_storage", ExteriorMap = "maps/building_exteriors/materialstorage_4", Input = BuildingLogisticsConfig.MaterialStorageInput, Output = BuildingLogisticsConfig.MaterialStorageOutput });

            #endregion

            #region Misc

            // Altars set only their look, with no logistics, workers or appeal.
            buildingData.Add(new BuildingData { Id = "building:altar:0", BuildingTypeId = "altar", IconId = "altar", ExteriorMap = "maps/building_exteriors/altar" });
            // The altar chain breaks the suffix rule at its base: tier 0 loads a map named plain
            // "altar" with no number, and only tiers 1 and 2 add _2 and _3. A new tier would
            // continue with altar_4.
            buildingData.Add(new BuildingData { Id = "building:altar:1", BuildingTypeId = "altar", IconId = "altar", ExteriorMap = "maps/building_exteriors/altar_2" });
            // Altars set no MaxBuildingAppeal, so none of the charges locals reach them. Editing
            // those values leaves every altar unchanged.
            buildingData.Add(new BuildingData { Id = "building:altar:2", BuildingTypeId = "altar", IconId = "altar", ExteriorMap = "maps/building_exteriors/altar_3" });

            // A biome category key switches the exterior map, here to desert and volcanic
            // variants. Biomes without a key fall back to ExteriorMap.
            buildingData.Add(new BuildingData
            {
                Id = "building:quarry:0",
                BuildingTypeId = "quarry",
                IconId = "quarry",
                ExteriorMap = "maps/building_exteriors/quarry_1",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/quarry_1_desert" }, { "volcanic", "maps/building_exteriors/quarry_1_volcano" } },
                InteriorMap = "maps/interiors_new/quarry_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:miner", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                Output = BuildingLogisticsConfig.ResourceAndItemProducingDefaultOutput,
                MaxBuildingAppeal = chargesMeager
            });

            // Quarries set Output but no Input. They are the only records that use
            // ResourceAndItemProducingDefaultOutput. In their biome dictionaries the key is
            // "volcanic" but the map files end in "_volcano", so the key and the file name differ,
            // and renaming one does not rename the other.
            buildingData.Add(new BuildingData
            {
                Id = "building:quarry:1",
                BuildingTypeId = "quarry",
                IconId = "quarry",
                ExteriorMap = "maps/building_exteriors/quarry_2",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/quarry_2_desert" }, { "volcanic", "maps/building_exteriors/quarry_2_volcano" } },
                InteriorMap = "maps/interiors_new/quarry_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:miner", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                Output = BuildingLogisticsConfig.ResourceAndItemProducingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // Every tier creates its own Dictionary, so a biome override added to one tier does
            // not appear in the others. Dictionary<string, string> compares keys with the default
            // case-sensitive string comparer, so a category arriving as "Desert" would not match
            // the "desert" key.
            buildingData.Add(new BuildingData
            {
                Id = "building:quarry:2",
                BuildingTypeId = "quarry",
                IconId = "quarry",
                ExteriorMap = "maps/building_exteriors/quarry_3",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/quarry_3_desert" }, { "volcanic", "maps/building_exteriors/quarry_3_volcano" } },
                InteriorMap = "maps/interiors_new/quarry_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:miner", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                Output = BuildingLogisticsConfig.ResourceAndItemProducingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            // The four quarry tiers step through Meager, Plain, Fine and Opulent in order, one
            // ceiling per tier. The clay pit, lumber yard and carpenter chains follow the same
            // four-step pattern.
            buildingData.Add(new BuildingData
            {
                Id = "building:quarry:3",
                BuildingTypeId = "quarry",
                IconId = "quarry",
                ExteriorMap = "maps/building_exteriors/quarry_4",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/quarry_4_desert" }, { "volcanic", "maps/building_exteriors/quarry_4_volcano" } },
                InteriorMap = "maps/interiors_new/quarry_4",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:miner", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                Output = BuildingLogisticsConfig.ResourceAndItemProducingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });

            // One area shared by all four clay pit tiers. With x -7, y -7, width 26 and height 26,
            // it covers x and y from -7 to 18. Editing it changes every tier together.
            Rectangle quarryRect = new Rectangle(-7, -7, 13 * 2, 13 * 2);

            // Rectangle is a struct, so each TileBounds = quarryRect stores its own copy. Changing
            // quarryRect after these records exist would not reach them, while editing its
            // initializer before them changes all four. The BuildingTypeId here is "claypit" with
            // no underscore, while the Id and IconId use "clay_pit", so a lookup by type must use
            // "claypit". Only this tier sets CountFormatString.
            buildingData.Add(new BuildingData
            {
                Id = "building:clay_pit:0",
                BuildingTypeId = "claypit",
                IconId = "clay_pit",
                ExteriorMap = "maps/building_exteriors/claypit_1",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/claypit_1_desert" }, { "volcanic", "maps/building_exteriors/claypit_1_volcano" } },
                InteriorMap = "maps/interiors_new/clay_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:digger", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality
                {
                    CountFormatString = "Constructions_Proximity_Clay",
                    TileBounds = quarryRect,
                    TileTypeId = GroundType.Clay,
                    TileTypeId2 = GroundType.ClayWell
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesMeager
            });

            // Tiers 1 to 3 leave CountFormatString unset and keep the other tile settings of tier
            // 0: Clay and ClayWell within quarryRect. Clay pits use ResourceProducingDefaultOutput
            // and no Input, unlike quarries, which use the ResourceAndItem output.
            buildingData.Add(new BuildingData
            {
                Id = "building:clay_pit:1",
                BuildingTypeId = "claypit",
                IconId = "clay_pit",
                ExteriorMap = "maps/building_exteriors/claypit_2",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/claypit_2_desert" }, { "volcanic", "maps/building_exteriors/claypit_2_volcano" } },
                InteriorMap = "maps/interiors_new/clay_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:digger", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality
                {
                    TileBounds = quarryRect,
                    TileTypeId = GroundType.Clay,
                    TileTypeId2 = GroundType.ClayWell
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // Each clay pit tier carries two name forms: the exterior is claypit_n and the
            // interior is clay_n. A new tier must follow both patterns, with n again being the
            // tier plus one, so tier 2 loads claypit_3 and clay_3.
            buildingData.Add(new BuildingData
            {
                Id = "building:clay_pit:2",
                BuildingTypeId = "claypit",
                IconId = "clay_pit",
                ExteriorMap = "maps/building_exteriors/claypit_3",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/claypit_3_desert" }, { "volcanic", "maps/building_exteriors/claypit_3_volcano" } },
                InteriorMap = "maps/interiors_new/clay_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:digger", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality
                {
                    TileBounds = quarryRect,
                    TileTypeId = GroundType.Clay,
                    TileTypeId2 = GroundType.ClayWell
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            // The last clay pit tier is the only one with the Opulent ceiling. Across tiers 1 to 3
            // only the maps and MaxBuildingAppeal change.
            buildingData.Add(new BuildingData
            {
                Id = "building:clay_pit:3",
                BuildingTypeId = "claypit",
                IconId = "clay_pit",
                ExteriorMap = "maps/building_exteriors/claypit_4",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", "maps/building_exteriors/claypit_4_desert" }, { "volcanic", "maps/building_exteriors/claypit_4_volcano" } },
                InteriorMap = "maps/interiors_new/clay_4",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:digger", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                TileProximityFunctionality = new TileProximityFunctionality
                {
                    TileBounds = quarryRect,
                    TileTypeId = GroundType.Clay,
                    TileTypeId2 = GroundType.ClayWell
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });

            // Lumber yards search for a single entity GUID taken from EntityIds.TreeEntityGuid
            // instead of a literal, within a Radius of 192. That is much wider than the
            // farmstead's 18 and half the 384 the crafters use for storage. The biome dictionary
            // has only a desert key, with an empty path, so a volcanic category finds no key and
            // falls through to ExteriorMap. Only tier 0 sets CountFormatString, here
            // "Constructions_Proximity_Trees".
            buildingData.Add(new BuildingData()
            {
                Id = "building:lumber_yard:0",
                BuildingTypeId = "lumber_yard",
                IconId = "lumber_yard",
                ExteriorMap = "maps/building_exteriors/lumberyard_1",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty } },
                InteriorMap = "maps/interiors_new/lumber_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:lumberjack", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    CountFormatString = "Constructions_Proximity_Trees",
                    Radius = 192f,
                    EntityBaseGuids = new Guid[] { EntityIds.TreeEntityGuid, }
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesMeager
            });

            // Tier 1 repeats the radius and the tree GUID but creates its own
            // EntityProximityFunctionality and GUID array, so editing one tier's search leaves the
            // others as they are.
            buildingData.Add(new BuildingData()
            {
                Id = "building:lumber_yard:1",
                BuildingTypeId = "lumber_yard",
                IconId = "lumber_yard",
                ExteriorMap = "maps/building_exteriors/lumberyard_2",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty } },
                InteriorMap = "maps/interiors_new/lumber_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:lumberjack", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    Radius = 192f,
                    EntityBaseGuids = new Guid[] { EntityIds.TreeEntityGuid, }
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // Tier 2 keeps the radius of 192 and the single tree GUID. Changing the radius here
            // alone would make this tier's search differ from the tiers before and after it.
            buildingData.Add(new BuildingData()
            {
                Id = "building:lumber_yard:2",
                BuildingTypeId = "lumber_yard",
                IconId = "lumber_yard",
                ExteriorMap = "maps/building_exteriors/lumberyard_3",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty } },
                InteriorMap = "maps/interiors_new/lumber_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:lumberjack", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    Radius = 192f,
                    EntityBaseGuids = new Guid[] { EntityIds.TreeEntityGuid, }
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            // The top lumber yard tier uses the Opulent ceiling. Its desert override and tree
            // search are the same as in the three tiers before it.
            buildingData.Add(new BuildingData()
            {
                Id = "building:lumber_yard:3",
                BuildingTypeId = "lumber_yard",
                IconId = "lumber_yard",
                ExteriorMap = "maps/building_exteriors/lumberyard_4",
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty } },
                InteriorMap = "maps/interiors_new/lumber_4",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:lumberjack", new Vector3(47, 145, 0), SpawnLocation.Inside)
                },
                EntityProximityFunctionality = new EntityProximityFunctionality
                {
                    Radius = 192f,
                    EntityBaseGuids = new Guid[] { EntityIds.TreeEntityGuid, }
                },
                Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });

            // Player houses carry no workers or appeal ceiling but can be decorated by the player.
            buildingData.Add(new BuildingData { Id = "building:player_house:0", BuildingTypeId = "player_house", IconId = "player_house", ExteriorMap = "maps/building_exteriors/playerhouse_1", InteriorMap = "maps/interiors_new/playerhouse_1", IsPlayerDecoratable = true });
            // Player houses set no Input, Output, proximity or CitizenSlots. IsPlayerDecoratable
            // is true on every tier, and elsewhere only the two film studio records set it.
            buildingData.Add(new BuildingData { Id = "building:player_house:1", BuildingTypeId = "player_house", IconId = "player_house", ExteriorMap = "maps/building_exteriors/playerhouse_2", InteriorMap = "maps/interiors_new/playerhouse_2", IsPlayerDecoratable = true });
            // Tier 2 still uses the building_exteriors folder and the playerhouse_n name. The
            // change of folder and naming comes only at tier 3.
            buildingData.Add(new BuildingData { Id = "building:player_house:2", BuildingTypeId = "player_house", IconId = "player_house", ExteriorMap = "maps/building_exteriors/playerhouse_3", InteriorMap = "maps/interiors_new/playerhouse_3", IsPlayerDecoratable = true });
            // Tier 3 takes its exterior from the maps/buildings folder instead of
            // building_exteriors, so its asset lives in a different place from the other tiers.
            buildingData.Add(new BuildingData { Id = "building:player_house:3", BuildingTypeId = "player_house", IconId = "player_house", ExteriorMap = "maps/buildings/ph_4", InteriorMap = "maps/interiors_new/playerhouse_4", IsPlayerDecoratable = true });

            // Both film studio entries reuse the tier 0 player house exterior and differ only in
            // interior map and Id. The second Id ends in a word instead of a number.
            buildingData.Add(new BuildingData { Id = "building:film_studio:0", BuildingTypeId = "film_studio", IconId = "film", ExteriorMap = "maps/building_exteriors/playerhouse_1", InteriorMap = "maps/audio_test", IsPlayerDecoratable = true });
            // This record takes its interior from maps/dev/dark_world, and the tier 0 studio takes
            // maps/audio_test. Neither comes from interiors_new like the rest of the catalogue.
            // Neither studio sets CitizenSlots, logistics or an appeal ceiling.
            buildingData.Add(new BuildingData { Id = "building:film_studio:dark_world", BuildingTypeId = "film_studio", IconId = "film", ExteriorMap = "maps/building_exteriors/playerhouse_1", InteriorMap = "maps/dev/dark_world", IsPlayerDecoratable = true });

            // Insulae
            buildingData.Add(new BuildingData() { Id = "building:insula:0", BuildingTypeId = "insula", IconId = "insula", ExteriorMap = "maps/building_exteriors/insula_1", InteriorMap = "maps/interiors_new/insula_1", CitizenSlots = new List<CitizenSlotData>() { new CitizenSlotData("job:unemployed", new Vector3(212, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(232, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(252, 100, 0), SpawnLocation.Inside) }, MaxBuildingAppeal = chargesMeager });
            // Insula tier 1 has five unemployed slots. Three keep tier 0's row at y 100 (x 212,
            // 232, 252), and two sit on a second row at y 110, x 222 and 242, each halfway between
            // two spots above. Insulae set no Input or Output.
            buildingData.Add(new BuildingData() { Id = "building:insula:1", BuildingTypeId = "insula", IconId = "insula", ExteriorMap = "maps/building_exteriors/insula_2", InteriorMap = "maps/interiors_new/insula_2", CitizenSlots = new List<CitizenSlotData>() { new CitizenSlotData("job:unemployed", new Vector3(212, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(232, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(252, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(222, 110, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(242, 110, 0), SpawnLocation.Inside) }, MaxBuildingAppeal = chargesPlain });
            // Tier 2 has seven slots. The y 100 row grows to four spots 20 apart (212 to 272), and
            // the y 110 row to three (222, 242, 262). Slot counts run 3, 5, 7 across the tiers,
            // and the ceiling goes from Plain straight to Opulent.
            buildingData.Add(new BuildingData() { Id = "building:insula:2", BuildingTypeId = "insula", IconId = "insula", ExteriorMap = "maps/building_exteriors/insula_3", InteriorMap = "maps/interiors_new/insula_3", CitizenSlots = new List<CitizenSlotData>() { new CitizenSlotData("job:unemployed", new Vector3(212, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(232, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(252, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(272, 100, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(222, 110, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(242, 110, 0), SpawnLocation.Inside), new CitizenSlotData("job:unemployed", new Vector3(262, 110, 0), SpawnLocation.Inside) }, MaxBuildingAppeal = chargesOpulent });

            // Food storage hands out food within a radius of 192 and takes input only, with no
            // output.
            buildingData.Add(new BuildingData {
            Id = "building:food_storage:0",
            BuildingTypeId = "food_storage",
            IconId = "food_storage",
            ExteriorMap = "maps/building_exteriors/food_storage_1",
            FoodDispenser = new FoodDispenser() {
                Radius = 192f
            },
            Input =  BuildingLogisticsConfig.FoodStorageInput });
            // This entry sets no IconId, and neither do the well, dolium and beehive entries. They
            // rely on BuildingData's default icon.
            buildingData.Add(new BuildingData { Id = "building:manual_mill:0", BuildingTypeId = "manual_mill", ExteriorMap = "maps/building_exteriors/manual_mill", Input = BuildingLogisticsConfig.ItemProcessingInput, Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // The well's base_guid matches the entity GUID in the farmstead proximity lists, so a
            // well counts toward farmstead requirements.
            buildingData.Add(new BuildingData { Id = "building:well:0", BuildingTypeId = "well", ExteriorMap = "maps/building_exteriors/well", Parameters = new Dictionary<string, string> { { "base_guid", "220b1303-1f51-4ee1-820f-31616da804b4" } } });

            // Every dolium shares one type id and one exterior. The recipe parameter and base_guid
            // are what tell them apart, so each base_guid must stay unique among doliums.
            buildingData.Add(new BuildingData { Id = "building:dolium_beer:0", BuildingTypeId = "dolium", ExteriorMap = "maps/building_exteriors/dolium", Parameters = new Dictionary<string, string> { { "dolium_recipe", "recipe:beer:dolium" }, { "base_guid", "b3e8e7bd-2f20-4145-8bbe-3289b482b4c2" } }, Input = BuildingLogisticsConfig.ItemProcessingInput, Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // Recipe ids follow the pattern recipe:<product>:dolium, and the beehive uses
            // recipe:honey:beehive. The Parameters keys are plain strings, so a misspelt
            // "dolium_recipe" or "base_guid" key would still build here without error.
            buildingData.Add(new BuildingData { Id = "building:dolium_olive_oil:0", BuildingTypeId = "dolium", ExteriorMap = "maps/building_exteriors/dolium", Parameters = new Dictionary<string, string> { { "dolium_recipe", "recipe:olive_oil:dolium" }, { "base_guid", "e241e195-2e92-49a5-869a-b0b81951f159" } }, Input = BuildingLogisticsConfig.ItemProcessingInput, Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // The wine dolium differs from the beer and olive oil records only in its Id, recipe
            // and base_guid. The exterior, type and ItemProcessing pair are shared.
            buildingData.Add(new BuildingData { Id = "building:dolium_wine:0", BuildingTypeId = "dolium", ExteriorMap = "maps/building_exteriors/dolium", Parameters = new Dictionary<string, string> { { "dolium_recipe", "recipe:wine:dolium" }, { "base_guid", "1d53a9c0-ca2f-4564-90fc-5206c209264a" } }, Input = BuildingLogisticsConfig.ItemProcessingInput, Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // The garum dolium is the fourth of the contiguous dolium records. Its base_guid must
            // stay distinct from the other doliums and from the well and beehive GUIDs.
            buildingData.Add(new BuildingData { Id = "building:dolium_garum:0", BuildingTypeId = "dolium", ExteriorMap = "maps/building_exteriors/dolium", Parameters = new Dictionary<string, string> { { "dolium_recipe", "recipe:garum:dolium" }, { "base_guid", "3684c959-0e4c-464c-bec4-43f78ff0a8b8" } }, Input = BuildingLogisticsConfig.ItemProcessingInput, Output = BuildingLogisticsConfig.ItemProcessingOutput });

            // The beehive's base_guid matches the second GUID in the tier 1 and tier 2 farmstead
            // lists, so beehives count toward those farmsteads.
            buildingData.Add(new BuildingData { Id = "building:beehive:0", BuildingTypeId = "beehive", ExteriorMap = "maps/building_exteriors/beehive", Parameters = new Dictionary<string, string> { { "beehive_recipe", "recipe:honey:beehive" }, { "base_guid", "4d0a95a3-84b7-4e3f-9515-c06c85f2f1ea" } } });
            // The mead dolium comes after the beehive, apart from the other four, but it copies
            // their settings except for its Id, recipe and base_guid. Unlike the doliums, the
            // beehive just before it sets no Input or Output.
            buildingData.Add(new BuildingData { Id = "building:dolium_mead:0", BuildingTypeId = "dolium", ExteriorMap = "maps/building_exteriors/dolium", Parameters = new Dictionary<string, string> { { "dolium_recipe", "recipe:mead:dolium" }, { "base_guid", "7c5bc6f0-1a5e-4c75-b8c0-1c51a18328f0" } }, Input = BuildingLogisticsConfig.ItemProcessingInput, Output = BuildingLogisticsConfig.ItemProcessingOutput });

            #endregion

            #region Crafters

            // Carpenters need a material_storage building within a radius of 384. Pottery, the
            // trading post and the sculptor use the same radius and target.
            buildingData.Add(new BuildingData()
            {
                Id = "building:carpenter:0",
                BuildingTypeId = "carpenter",
                IconId = "carpenter",
                ExteriorMap = "maps/building_exteriors/carpenter_1",
                InteriorMap = "maps/interiors_new/carpenter_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:carpenter", new Vector3(36, 118, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesMeager
            });

            // Each carpenter tier builds its own BuildingProximityFunctionality with Radius 384
            // and type "material_storage". Changing the requirement means editing all four tiers,
            // and the pottery, trading post and sculptor records also repeat it. 384 is exactly
            // twice the 192 used by lumber yards and food storage.
            buildingData.Add(new BuildingData()
            {
                Id = "building:carpenter:1",
                BuildingTypeId = "carpenter",
                IconId = "carpenter",
                ExteriorMap = "maps/building_exteriors/carpenter_2",
                InteriorMap = "maps/interiors_new/carpenter_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:carpenter", new Vector3(36, 118, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // Tier 2 changes only its maps and its ceiling, chargesFine. The worker spot (36, 118,
            // 0) stays the same in all four tiers.
            buildingData.Add(new BuildingData()
            {
                Id = "building:carpenter:2",
                BuildingTypeId = "carpenter",
                IconId = "carpenter",
                ExteriorMap = "maps/building_exteriors/carpenter_3",
                InteriorMap = "maps/interiors_new/carpenter_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:carpenter", new Vector3(36, 118, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            // The top carpenter tier uses chargesOpulent, which makes the carpenter chain the one
            // crafter chain with four tiers.
            buildingData.Add(new BuildingData()
            {
                Id = "building:carpenter:3",
                BuildingTypeId = "carpenter",
                IconId = "carpenter",
                ExteriorMap = "maps/building_exteriors/carpenter_4",
                InteriorMap = "maps/interiors_new/carpenter_4",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:carpenter", new Vector3(36, 118, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });

            // Leatherworkers set no building proximity, so unlike carpenters and pottery they name
            // no nearby storage. The spot (52, 105, 0) is used only by this tier.
            buildingData.Add(new BuildingData()
            {
                Id = "building:leatherworker:0",
                BuildingTypeId = "leatherworker",
                IconId = "leatherworker",
                ExteriorMap = "maps/building_exteriors/leatherworker_1",
                InteriorMap = "maps/interiors_new/leather_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:leatherworker", new Vector3(52, 105, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesMeager
            });

            // From tier 1 the leatherworker moves to a different spot, (175, 75), because the
            // later interiors use a different layout. Tier 1 also skips Plain and goes straight to
            // Fine.
            buildingData.Add(new BuildingData()
            {
                Id = "building:leatherworker:1",
                BuildingTypeId = "leatherworker",
                IconId = "leatherworker",
                ExteriorMap = "maps/building_exteriors/leatherworker_2",
                InteriorMap = "maps/interiors_new/leather_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:leatherworker", new Vector3(175, 75, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            // Tier 2 keeps tier 1's (175, 75, 0). The leatherworker ceilings run Meager, Fine,
            // Opulent and never use Plain.
            buildingData.Add(new BuildingData()
            {
                Id = "building:leatherworker:2",
                BuildingTypeId = "leatherworker",
                IconId = "leatherworker",
                ExteriorMap = "maps/building_exteriors/leatherworker_3",
                InteriorMap = "maps/interiors_new/leather_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:leatherworker", new Vector3(175, 75, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });

            // Pottery has two tiers, Plain then Fine, and no Opulent tier. Its proximity block
            // matches the carpenter's, Radius 384 toward "material_storage", and must be kept in
            // step with it by hand.
            buildingData.Add(new BuildingData()
            {
                Id = "building:pottery:0",
                BuildingTypeId = "pottery",
                IconId = "pottery",
                ExteriorMap = "maps/building_exteriors/pottery_1",
                InteriorMap = "maps/interiors_new/potter_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:potter", new Vector3(133, 113, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality 
                { 
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // Pottery tier 1 moves its worker to (140, 100), away from tier 0's spot.
            buildingData.Add(new BuildingData()
            {
                Id = "building:pottery:1",
                BuildingTypeId = "pottery",
                IconId = "pottery",
                ExteriorMap = "maps/building_exteriors/pottery_2",
                InteriorMap = "maps/interiors_new/potter_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:potter", new Vector3(140, 100, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });

            // Merchants spawn in the World, not Inside, because markets have no interior map.
            // Their positions are therefore tied to each exterior map and shift slightly between
            // tiers.
            buildingData.Add(new BuildingData()
            {
                Id = "building:market:0",
                BuildingTypeId = "market",
                IconId = "market",
                ExteriorMap = "maps/building_exteriors/market_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:merchant", new Vector3(50, 73, 0), SpawnLocation.World)
                },
                MaxBuildingAppeal = chargesMeager
            });

            // The merchant moves from (50, 73) at tier 0 to (53, 75) here and (53, 73) at tier 2.
            // The offsets are small, so a new market exterior needs its own checked position.
            // Markets set no Input or Output.
            buildingData.Add(new BuildingData()
            {
                Id = "building:market:1",
                BuildingTypeId = "market",
                IconId = "market",
                ExteriorMap = "maps/building_exteriors/market_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:merchant", new Vector3(53, 75, 0), SpawnLocation.World)
                },
                MaxBuildingAppeal = chargesPlain
            });

            // The top market tier goes from Plain to Opulent and skips Fine, like the insula
            // chain.
            buildingData.Add(new BuildingData()
            {
                Id = "building:market:2",
                BuildingTypeId = "market",
                IconId = "market",
                ExteriorMap = "maps/building_exteriors/market_3",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:merchant", new Vector3(53, 73, 0), SpawnLocation.World)
                },
                MaxBuildingAppeal = chargesOpulent
            });

            // The bathhouse, barracks and tavern take their exteriors from the maps/buildings
            // folder and set nothing else.
            buildingData.Add(new BuildingData { Id = "building:bathhouse:0", BuildingTypeId = "bathhouse", IconId = "bathhouse", ExteriorMap = "maps/buildings/bathhouse_1" });

            // The trading post is the only entry using the TradingPost input and output settings.
            buildingData.Add(new BuildingData()
            {
                Id = "building:trading_post:0",
                BuildingTypeId = "trading_post",
                IconId = "trading_post",
                ExteriorMap = "maps/building_exteriors/tradepost_1",
                InteriorMap = "maps/interiors_new/tradepost_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:carrier", new Vector3(62, 156, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.TradingPostInput,
                Output = BuildingLogisticsConfig.TradingPostOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // The barracks is a single tier 0 record whose exterior is named bar_3 in
            // maps/buildings. It sets no workers, logistics or appeal, like the bathhouse and
            // tavern.
            buildingData.Add(new BuildingData { Id = "building:barracks:0", BuildingTypeId = "barracks", IconId = "barracks", ExteriorMap = "maps/buildings/bar_3" });

            // Watermill Ids add a facing, south, west, east or north, to the tier number, giving
            // four entries per tier. All four facings of a tier share one interior map, and desert
            // and volcanic are both keyed to string.Empty.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:0:south", 
                BuildingTypeId = "watermill", 
                IconId = "watermill", 
                ExteriorMap = "maps/building_exteriors/watermill_1_south", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_1",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // Watermill Ids have four segments, building:watermill:<tier>:<facing>, and are the
            // only such Ids here. Each facing is its own record with its own exterior map ending
            // in the facing name, while the interior map stays per tier.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:0:west", 
                BuildingTypeId = "watermill", 
                IconId = "watermill", 
                ExteriorMap = "maps/building_exteriors/watermill_1_west", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_1",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // The east facing differs from south and west only in its Id suffix and exterior map.
            // Its ItemProcessing Input and Output are the same pair the manual mill and doliums
            // use.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:0:east",
                BuildingTypeId = "watermill",
                IconId = "watermill",
                ExteriorMap = "maps/building_exteriors/watermill_1_east", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_1",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // North completes tier 0. Watermills set no CitizenSlots and no MaxBuildingAppeal, so
            // no charges local applies to any of the eight watermill records.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:0:north", 
                BuildingTypeId = "watermill", 
                IconId = "watermill", 
                ExteriorMap = "maps/building_exteriors/watermill_1_north", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_1",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });

            // Tier 1 repeats the four facings and points them at the watermill_2 maps.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:1:south",
                BuildingTypeId = "watermill",
                IconId = "watermill",
                ExteriorMap = "maps/building_exteriors/watermill_2_south", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_2",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // As in tier 0, every tier 1 facing points at one shared interior, watermill_2.
            // Editing that map affects all four tier 1 facings at once.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:1:west",
                BuildingTypeId = "watermill",
                IconId = "watermill",
                ExteriorMap = "maps/building_exteriors/watermill_2_west", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_2",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // Like every watermill, this record keys both desert and volcanic to string.Empty,
            // where the quarries and clay pits key them to real map paths.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:1:east",
                BuildingTypeId = "watermill",
                IconId = "watermill",
                ExteriorMap = "maps/building_exteriors/watermill_2_east", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_2",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });
            // This is the last watermill record. Watermill tiers stop at 1, so no watermill_3 map
            // is referenced in this method.
            buildingData.Add(new BuildingData() { 
                Id = "building:watermill:1:north",
                BuildingTypeId = "watermill",
                IconId = "watermill", 
                ExteriorMap = "maps/building_exteriors/watermill_2_north", 
                BiomeCategoryExteriorMaps = new Dictionary<string, string> { { "desert", string.Empty }, { "volcanic", string.Empty } },
                InteriorMap = "maps/interiors_new/watermill_2",
                Input = BuildingLogisticsConfig.ItemProcessingInput, 
                Output = BuildingLogisticsConfig.ItemProcessingOutput });

            // The university has no Meager or Plain tier. Its two tiers start at Fine and go up to
            // Opulent.
            buildingData.Add(new BuildingData() {
                Id = "building:university:0", 
                BuildingTypeId = "university", 
                IconId = "university", 
                ExteriorMap = "maps/building_exteriors/university_1", 
                InteriorMap = "maps/interiors_new/university_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:philosopher", new Vector3(28, 108, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesFine
            });
            // Tier 1 keeps the philosopher at (28, 108, 0) and the crafting Input and Output pair,
            // and only its maps and Opulent ceiling change. No proximity requirement is set on
            // either university tier.
            buildingData.Add(new BuildingData() {
                Id = "building:university:1", 
                BuildingTypeId = "university", 
                IconId = "university", 
                ExteriorMap = "maps/building_exteriors/university_2", 
                InteriorMap = "maps/interiors_new/university_2",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:philosopher", new Vector3(28, 108, 0), SpawnLocation.Inside)
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });
            
            // The tavern is a single record with exterior tav_3 from maps/buildings and no other
            // settings, so its Id ends in :0 even though its map name ends in 3.
            buildingData.Add(new BuildingData() { Id = "building:tavern:0", BuildingTypeId = "tavern", IconId = "tavern", ExteriorMap = "maps/buildings/tav_3" });

            // The sculptor reuses the university's worker position (28, 108) inside its own
            // interior.
            buildingData.Add(new BuildingData()
            {
                Id = "building:sculptor:0", 
                BuildingTypeId = "sculptor", 
                IconId = "sculptor", 
                ExteriorMap = "maps/building_exteriors/sculptor", 
                InteriorMap = "maps/interiors_new/sculptor_1",
                CitizenSlots = new List<CitizenSlotData>()
                {
                    new CitizenSlotData("job:sculptor", new Vector3(28, 108, 0), SpawnLocation.Inside)
                },
                BuildingProximityFunctionality = new BuildingProximityFunctionality
                {
                    Radius = 384f,
                    BuildingTypeId = "material_storage"
                },
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesPlain
            });

            // The temple has crafting input and output and an Opulent ceiling but no citizen
            // slots.
            buildingData.Add(new BuildingData()
            {
                Id = "building:temple:0",
                BuildingTypeId = "temple", 
                IconId = "temple", 
                ExteriorMap = "maps/building_exteriors/temple", 
                InteriorMap = "maps/interiors_new/temple_1",
                Input = BuildingLogisticsConfig.CraftingBuildingDefaultInput,
                Output = BuildingLogisticsConfig.CraftingBuildingDefaultOutput,
                MaxBuildingAppeal = chargesOpulent
            });

            // The concrete mixer and brick oven are the only entries using
            // ResourceProducingDefaultInput. Both have no interior and no workers.
            buildingData.Add(new BuildingData() { Id = "building:concrete_mixer:0", BuildingTypeId = "concrete_mixer", IconId = "concrete_mixer", ExteriorMap = "maps/building_exteriors/concrete_mixer", Input = BuildingLogisticsConfig.ResourceProducingDefaultInput, Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput });
            // The brick oven and the concrete mixer pair ResourceProducingDefaultInput with
            // ResourceProducingDefaultOutput. The clay pits and lumber yards use the same output
            // with no input.
            buildingData.Add(new BuildingData() { Id = "building:brick_oven:0", BuildingTypeId = "brick_oven", IconId = "brick_oven", ExteriorMap = "maps/building_exteriors/brick_oven", Input = BuildingLogisticsConfig.ResourceProducingDefaultInput, Output = BuildingLogisticsConfig.ResourceProducingDefaultOutput });

            #endregion

            #region Other

            // The logistics tent sets only Id, type, icon and exterior. It carries no Input or
            // Output of its own, and no worker or appeal values.
            buildingData.Add(new BuildingData { Id = "building:logistics_tent:0", BuildingTypeId = "logistics_tent", IconId = "logistics_tent", ExteriorMap = "maps/building_exteriors/logisticstent_1" });
            // The town core is the only entry that sets CanStartTown.
            buildingData.Add(new BuildingData { Id = "building:town_core:0", BuildingTypeId = "town_core", IconId = "town_core", ExteriorMap = "maps/building_exteriors/town_core", CanStartTown = true });

            #endregion

            // The caller receives the list that was just filled. A second call allocates every
            // record, list, dictionary and GUID array again and parses every GUID literal again.
            // Guid.Parse throws FormatException on a malformed literal, which would stop the whole
            // build before this return.
            return buildingData;
        }
    }
}
