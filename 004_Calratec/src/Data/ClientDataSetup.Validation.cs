/*
 * Cross-checks the loaded game data tables against each other and reports every id that points at
 * nothing, plus amounts or weights that are zero or negative, through WarningHelper.Warning.
 * ValidateData walks the tables in a fixed order and hands repeated shapes to helpers:
 * ValidateIcon for icon ids, ValidateDroptable and ValidateItemDrops for drop tables, and the
 * recursive ValidateSpawnTable for nested spawn lists. Its two flags go into static fields first,
 * which lets ValidateIcon skip its checks without a flag parameter. Data records are only read, so
 * this must run after every table it consults is filled; an empty target table would make each
 * reference to it look invalid.
 */
using System;
using System.Linq;
using Calratec.Database;
using Calratec.Database.Doodad;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.Models;
using ObteRa.Models.Dungeons;
using ObteRa.Models.SpawnSystem;
using ObteRa.World;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.Construction;
using Shared.Models.DropTables;
using Shared.Models.Items;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Runs every cross-reference check in sequence, one foreach per source table. Each check
    /// builds a suffix naming the owning record, which ends up at the end of the warning text.
    /// ignoreIcons silences all icon checks; ignoreDroptables only gates the loop over server drop
    /// table records, so drop tables embedded in crops and entities are still checked.
    /// </summary>
    private static void ValidateData(bool ignoreIcons, bool ignoreDroptables)
    {
        // Stored before any loop runs because ValidateIcon reads the field rather than taking a
        // parameter.
        _ignoreIconIdValidation = ignoreIcons;
        _ignoreDroptableValidation = ignoreDroptables;


        // Items: icon, optional worship god, optional equip display and optional use spell.
        foreach (var item in ItemDataBase.DataMap.Values)
        {
            var suffix = $"item '{item.Id}'";
            // Item ids that start with "tile:" skip the icon check; the other checks below still
            // apply to them.
            if (!item.Id.StartsWith("tile:"))
            {
                ValidateIcon(item.Icon, suffix);
            }

            // A null god id means no god; the literal "*all*" is also accepted even though it is
            // not a key in GodsDataBase.
            var godId = item.Worship.AssociatedGodId;
            if (godId != null && !GodsDataBase.DataMap.ContainsKey(godId) && godId != "*all*")
            {
                WarningHelper.Warning($"Invalid god id '{godId}' for {suffix}");
            }

            // The property pattern binds equippable only when Equippable is not null, so items
            // without equip data are skipped.
            if (item.Equippable is { } equippable)
            {
                var displayId = equippable.DisplayId;
                if (displayId != null && !CharacterDisplayDataBase.DisplayDataMap.ContainsKey(equippable.DisplayId))
                {
                    WarningHelper.Warning(
                        $"Invalid display id '{displayId}' for {suffix}");
                }
            }

            // Only items with usable data are checked, and their SpellId must be a key in
            // SpellDataBase.
            if (item.Usable is { } usable && !SpellDataBase.DataMap.ContainsKey(usable.SpellId))
            {
                WarningHelper.Warning(
                    $"Invalid spell id '{usable.SpellId}' for {suffix}");
            }
        }

        foreach (var cropData in CropDataBase.CropDataMap.Values)
        {
            // Unlike the item suffix, this one already starts with "for", so the warning texts
            // read "... {suffix}" with no extra "for". ValidateItemDrops appends it after "in
            // droptable", giving e.g. "Invalid item id 'x' in droptable for crop 'y'".
            var suffix = $"for crop '{cropData.Id}'";

            if (!CropDisplayDataBase.DisplayDataMap.ContainsKey(cropData.DisplayId))
            {
                WarningHelper.Warning($"Invalid display id '{cropData.DisplayId}' {suffix}");
            }

            // A crop can carry a normal and a wild drop table; either may be null and each present
            // one is checked separately with the same suffix.
            var dropTable = cropData.DropTable;
            if (dropTable != null)
            {
                ValidateDroptable(dropTable, suffix);
            }

            var wildDropTable = cropData.WildDropTable;
            if (wildDropTable != null)
            {
                ValidateDroptable(wildDropTable, suffix);
            }
        }

        // The flag is checked here once instead of inside ValidateDroptable, which is why only
        // these standalone records are affected by it.
        if (!ignoreDroptables)
        {
            foreach (var dropTableRecord in ServerDropTablesDataBase.ServerDropTableDataMap.Values)
            {
                var suffix = $"for droptable '{dropTableRecord.Id}'";

                ValidateDroptable(dropTableRecord.DropTable, suffix);
            }
        }

        // Entities are checked only when their mask has the DropTable flag; the guard comes first
        // so DropTableComponent[0] is read only for entities that carry that component.
        foreach (var entity in DoodadDatabaseManager.EntitySystems.Values)
        {
            if (entity.Mask[0].HasFlags(Component.DropTable))
            {
                // The suffix includes both the entity name and its BaseGuid, so two entities
                // sharing a name can still be told apart in the warning.
                ValidateDroptable(entity.DropTableComponent[0].DropTable,
                    $"for entity '{entity.General[0].Name}' ({entity.General[0].BaseGuid})");
            }
        }

        // Crafting recipes: the crafted item must exist, the station is optional (null means
        // none), and every required ingredient id must exist. Ingredient amounts are not checked
        // in this loop.
        foreach (var recipe in ItemRecipeDataBase.ItemRecipeDataMap.Values)
        {
            if (!ItemDataBase.DataMap.ContainsKey(recipe.CraftedItemId))
            {
                WarningHelper.Warning($"Invalid crafted item id '{recipe.CraftedItemId}' for recipe '{recipe.Id}'");
            }

            var requiredStationId = recipe.RequiredCraftingStation;
            if (requiredStationId != null && !CraftingStationDataBase.DataMap.ContainsKey(requiredStationId))
            {
                WarningHelper.Warning(
                    $"Invalid crafting station id '{requiredStationId}' for recipe '{recipe.Id}'");
            }

            foreach (var itemAmount in recipe.ItemsAmounts)
            {
                if (!ItemDataBase.DataMap.ContainsKey(itemAmount.ItemId))
                {
                    WarningHelper.Warning(
                        $"Invalid required item id '{itemAmount.ItemId}' for recipe '{recipe.Id}'");
                }
            }
        }

        // Work recipes get stricter checks than crafting recipes: ingredient and resource amounts
        // must be positive, and the output is checked against a different table depending on its
        // type.
        foreach (var workRecipe in WorkRecipeDataBase.DataMap.Values)
        {
            var suffix = $"for work recipe '{workRecipe.Id}'";
            ValidateIcon(workRecipe.Icon, suffix);

            foreach (var materialRequirement in workRecipe.ItemIngredients)
            {
                if (!ItemDataBase.DataMap.ContainsKey(materialRequirement.ItemId))
                {
                    WarningHelper.Warning($"Invalid required item id '{materialRequirement.ItemId}' {suffix}");
                }

                // Zero counts as invalid as well as negatives, so an ingredient with Amount 0
                // warns even when its item id is valid.
                if (materialRequirement.Amount <= 0)
                {
                    WarningHelper.Warning(
                        $"Invalid required item amount {materialRequirement.Amount} for required item '{materialRequirement.ItemId}' {suffix}");
                }
            }

            foreach (var resourceAmount in workRecipe.ResourceAmounts)
            {
                if (!ConstructionResourcesDataBase.DataMap.ContainsKey(resourceAmount.ResourceId))
                {
                    WarningHelper.Warning($"Invalid required resource id '{resourceAmount.ResourceId}' {suffix}");
                }

                if (resourceAmount.Amount <= 0)
                {
                    WarningHelper.Warning(
                        $"Invalid required item amount {resourceAmount.Amount} for required resource '{resourceAmount.ResourceId}' {suffix}");
                }
            }

            // Output types other than Item, Resource, Entity and RewardUnlock fall through every
            // branch and are not checked.
            if (workRecipe.Output.Type == WorkOrderType.Item)
            {
                if (!ItemDataBase.DataMap.ContainsKey(workRecipe.Output.CraftedId))
                {
                    WarningHelper.Warning($"Invalid crafted item id '{workRecipe.Output.CraftedId}' {suffix}");
                }

                if (workRecipe.Output.Amount <= 0)
                {
                    WarningHelper.Warning(
                        $"Invalid crafted amount {workRecipe.Output.Amount} {suffix}");
                }

                // A separate TryGetValue is used because a missing item already warned above; this
                // check only runs when the item exists. MaxStackSize 1 with auras passes, while
                // MaxStackSize 20 with any PossibleItemAuras map, even an empty one, warns.
                if (ItemDataBase.DataMap.TryGetValue(workRecipe.Output.CraftedId, out var itemData))
                {
                    if (itemData.MaxStackSize > 1 && workRecipe.PossibleItemAuras != null)
                    {
                        WarningHelper.Warning(
                            $"Work recipe that creates a stackable item has possible item auras set '{workRecipe.Output.CraftedId}' {suffix}");
                    }
                }
            }
            else if (workRecipe.Output.Type == WorkOrderType.Resource)
            {
                if (!ConstructionResourcesDataBase.DataMap.ContainsKey(workRecipe.Output.CraftedId))
                {
                    WarningHelper.Warning($"Invalid crafted resource id '{workRecipe.Output.CraftedId}' {suffix}");
                }

                if (workRecipe.Output.Amount <= 0)
                {
                    WarningHelper.Warning(
                        $"Invalid crafted amount {workRecipe.Output.Amount} {suffix}");
                }
            }
            else if (workRecipe.Output.Type == WorkOrderType.Entity)
            {
                // Entity outputs store a GUID as text. A string that does not parse and a parsed
                // GUID that has no entity give the same warning; because of short-circuiting,
                // ContainsKey only runs after a successful parse.
                if (!Guid.TryParse(workRecipe.Output.CraftedId, out var entityGuid) ||
                    !DoodadDatabaseManager.EntitySystems.ContainsKey(entityGuid))
                {
                    WarningHelper.Warning($"Invalid crafted entity id '{workRecipe.Output.CraftedId}' {suffix}");
                }
            }
            else if (workRecipe.Output.Type == WorkOrderType.RewardUnlock && !RewardDataBase.RewardsDataMap.ContainsKey(
                         workRecipe.Output.CraftedId))
            {
                WarningHelper.Warning($"Invalid reward id '{workRecipe.Output.CraftedId}' {suffix}");
            }

            // PossibleItemAuras maps keys to lists of aura ids; a null list is skipped and the
            // entry "none" is accepted without a lookup in ItemAuraDataBase.
            var possibleItemAuras = workRecipe.PossibleItemAuras;
            if (possibleItemAuras != null)
            {
                foreach (var auraRelativeId in possibleItemAuras.Values)
                {
                    if (auraRelativeId == null) continue;
                    foreach (var auraId in auraRelativeId)
                    {
                        if (auraId == "none")
                            continue;
                        if (!ItemAuraDataBase.AuraDataMap.ContainsKey(auraId))
                        {
                            WarningHelper.Warning($"Invalid item aura id '{auraId}' {suffix}");
                        }
                    }
                }
            }
        }

        // Every item id listed by every shop must exist in ItemDataBase.
        foreach (var shop in ShopDataBase.ShopDataMap.Values)
        {
            foreach (string itemId in shop.ItemIds)
            {
                if (!ItemDataBase.DataMap.ContainsKey(itemId))
                    WarningHelper.Warning($"Invalid item id '{itemId}' for shop '{shop.Id}'");
            }
        }


        // Dictionary entries are deconstructed and the key is discarded; the biome id is taken
        // from the record itself.
        foreach (var (_, biomeSpawnTable) in BiomeSpawnTableDataBase.SpawnDataMap)
        {
            if (!BiomeDataBase.Data.ContainsKey(biomeSpawnTable.BiomeId))
            {
                WarningHelper.Warning(
                    $"Invalid biome id '{biomeSpawnTable.BiomeId}' for biome spawntable '{biomeSpawnTable.BiomeId}'");
            }

            // Each difficulty maps to a day and a night spawn table. Either side may be missing,
            // or may have no id; the null-conditional access turns both cases into null, which
            // skips the lookup.
            foreach (var timeSpawnTable in biomeSpawnTable.DifficultyToSpawnTables.Values)
            {
                {
                    var dayId = timeSpawnTable.Day?.SpawnTableId;
                    if (dayId != null && !SpawnTableDataBase.SpawnDataMap.ContainsKey(dayId))
                    {
                        WarningHelper.Warning(
                            $"Invalid day spawntable id '{dayId}' for biome spawntable '{biomeSpawnTable.BiomeId}'");
                    }
                }
                {
                    var nightId = timeSpawnTable.Night?.SpawnTableId;
                    if (nightId != null && !SpawnTableDataBase.SpawnDataMap.ContainsKey(nightId))
                    {
                        WarningHelper.Warning(
                            $"Invalid night spawntable id '{nightId}' for biome spawntable '{biomeSpawnTable.BiomeId}'");
                    }
                }
            }
        }

        // Spawn tables can nest sub-tables, so each top-level table is handed to the recursive
        // helper along with its own id.
        foreach (var spawnTable in SpawnTableDataBase.SpawnDataMap.Values)
        {
            ValidateSpawnTable(spawnTable.Spawns, spawnTable.Id);
        }

        foreach (var boss in BossDataBase.DataMap.Values)
        {
            // An empty DropTableId means the boss has no drop table; any other value must be a
            // server drop table key.
            if (boss.DropTableId != string.Empty &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(boss.DropTableId))
            {
                WarningHelper.Warning(
                    $"Invalid droptable id '{boss.DropTableId}' for boss '{boss.Id}'");
            }
        }

        // Constructions: each required material key, the icon, and the spawned target, which is
        // looked up in a table chosen by the construction type.
        foreach (var construction in ConstructionDataBase.DataMap.Values)
        {
            var suffix = $"construction '{construction.Id}'";
            // Only material ids are checked; the required amounts are discarded here.
            foreach (var (materialId, _) in construction.ConstructionMaterialsRequirement.MaterialAmounts)
            {
                if (!ConstructionResourcesDataBase.DataMap.ContainsKey(materialId))
                {
                    WarningHelper.Warning($"Invalid construction material id '{materialId}' for {suffix}");
                }
            }

            ValidateIcon(construction.IconId, suffix);

            var spawnedId = construction.SpawnedId;
            // A null SpawnedId skips the whole type-dependent check.
            if (spawnedId != null)
            {
                if (construction.Type == ConstructionType.Building)
                {
                    if (!BuildingDataBase.BuildingDataMap.ContainsKey(spawnedId))
                    {
                        WarningHelper.Warning($"Invalid building id '{spawnedId}' for {suffix}");
                    }
                }
                else if (construction.Type == ConstructionType.Entity)
                {
                    // Entity spawns are only checked for parseable GUID text; the result is
                    // discarded.
                    if (!Guid.TryParse(spawnedId, out _))
                    {
                        WarningHelper.Warning($"Invalid entity id '{spawnedId}' for {suffix}");
                    }
                }
                else if (construction.Type == ConstructionType.Decoration)
                {
                    if (!DecorationsDataBase.DecorationDataMap.ContainsKey(spawnedId))
                    {
                        WarningHelper.Warning($"Invalid decoration id '{spawnedId}' for {suffix}");
                    }
                }
            }
        }

        // Buildings: the interior map is optional, the exterior map is required, and
        // per-biome-category exterior overrides are checked entry by entry.
        foreach (var building in BuildingDataBase.BuildingDataMap.Values)
        {
            var suffix = $"building '{building.Id}'";
            var interiorMap = building.InteriorMap;
            if (interiorMap != null && !ServerWorldDataManager.WorldData.ContainsKey(interiorMap))
            {
                WarningHelper.Warning($"Invalid interior map id '{interiorMap}' for {suffix}");
            }

            if (!ServerWorldDataManager.WorldData.ContainsKey(building.ExteriorMap))
            {
                WarningHelper.Warning($"Invalid exterior map id '{building.ExteriorMap}' for {suffix}");
            }

            if (building.BiomeCategoryExteriorMaps != null)
                foreach (var (categoryId, mapId) in building.BiomeCategoryExteriorMaps)
                {
                    // An override with an empty map id is skipped entirely, including the check of
                    // its category id.
                    if (mapId == string.Empty) continue;
                    if (!BiomeCategoryDataBase.DataMap.ContainsKey(categoryId))
                    {
                        WarningHelper.Warning($"Invalid exterior map biome category '{categoryId}' for {suffix}");
                    }

                    if (!ServerWorldDataManager.WorldData.ContainsKey(mapId))
                    {
                        WarningHelper.Warning(
                            $"Invalid exterior map id '{mapId}' for biome category '{categoryId}' for {suffix}");
                    }
                }
        }

        foreach (var poi in PoiDataBase.Data.Values)
        {
            var suffix = $"poi '{poi.Id}'";
            // Ids containing ":boss:" mark POIs that never spawn, which lets them have no biomes
            // and an empty weight map without a warning.
            var neverSpawns = poi.Id.Contains(":boss:");
            // With neverSpawns true and no biomes the else branch runs, but its loop has nothing
            // to visit.
            if (poi.BiomeIds.Length == 0 && !neverSpawns)
            {
                WarningHelper.Warning($"Missing biome ids for {suffix}");
            }
            else
            {
                foreach (var biome in poi.BiomeIds)
                {
                    if (!BiomeDataBase.Data.ContainsKey(biome))
                        WarningHelper.Warning($"Invalid biome id '{biome}' for {suffix}");
                }
            }

            // A null weight map skips every weight check; only a non-null empty one can raise the
            // missing-weights warning.
            if (poi.DifficultyWeights != null)
            {
                if (poi.DifficultyWeights.Count == 0 && !neverSpawns)
                {
                    WarningHelper.Warning($"Missing difficulty weights for {suffix}");
                }
                else
                {
                    foreach (var (difficulty, weight) in poi.DifficultyWeights)
                    {
                        // Zero is rejected as well as negatives, so a weight of 0 warns.
                        if (weight <= 0)
                        {
                            WarningHelper.Warning($"Invalid difficulty weight '{difficulty}, {weight}' for {suffix}");
                        }
                    }
                }
            }

            // Each of the four drop table slots is optional; a non-null id must be a server drop
            // table key.
            if (poi.DropTables.Supplies != null &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(poi.DropTables.Supplies))
            {
                WarningHelper.Warning($"Invalid supplies droptable id '{poi.DropTables.Supplies}' for {suffix}");
            }

            if (poi.DropTables.Major != null &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(poi.DropTables.Major))
            {
                WarningHelper.Warning($"Invalid poi droptable id '{poi.DropTables.Major}' for {suffix}");
            }

            if (poi.DropTables.Poi != null &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(poi.DropTables.Poi))
            {
                WarningHelper.Warning($"Invalid minor droptable id '{poi.DropTables.Poi}' for {suffix}");
            }

            if (poi.DropTables.Minor != null &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(poi.DropTables.Minor))
            {
                WarningHelper.Warning($"Invalid major droptable id '{poi.DropTables.Minor}' for {suffix}");
            }

            // The POI type decides which table TypeDataId or Map is checked against; other types
            // get no check here.
            if (poi.PoiType == PoiType.outside)
            {
                if (!ServerWorldDataManager.WorldData.ContainsKey(poi.Map))
                {
                    WarningHelper.Warning($"Invalid world map id '{poi.Map}' for outside {suffix}");
                }
            }
            else if (poi.PoiType == PoiType.challengeDungeon)
            {
                if (poi.TypeDataId == null)
                {
                    WarningHelper.Warning($"Invalid challenge dungeon id 'null' for {suffix}");
                }
                else if (!ChallengeDungeonDataBase.DataMap.ContainsKey(poi.TypeDataId))
                {
                    WarningHelper.Warning($"Invalid challenge dungeon id '{poi.TypeDataId}' for {suffix}");
                }
            }
            else if (poi.PoiType == PoiType.dungeon)
            {
                if (poi.TypeDataId == null)
                {
                    WarningHelper.Warning($"Invalid challenge dungeon id 'null' for {suffix}");
                }
                else if (!DungeonRoomDataBase.DataMap.ContainsKey(poi.TypeDataId))
                {
                    WarningHelper.Warning($"Invalid dungeon id '{poi.TypeDataId}' for {suffix}");
                }
            }
        }

        // Dungeon rooms: the exterior map is optional and the interior map is required.
        foreach (var room in DungeonRoomDataBase.DataMap.Values)
        {
            var suffix = $"dungeon room '{room.Id}'";
            var exteriorWorldMapId = room.ExteriorWorldMapId;
            if (exteriorWorldMapId != null && !ServerWorldDataManager.WorldData.ContainsKey(exteriorWorldMapId))
            {
                WarningHelper.Warning($"Invalid exterior world map id '{exteriorWorldMapId}' for {suffix}");
            }

            if (!ServerWorldDataManager.WorldData.ContainsKey(room.InteriorWorldMapId))
            {
                WarningHelper.Warning($"Invalid interior world map id '{room.InteriorWorldMapId}' for {suffix}");
            }

            ValidateIcon(room.IconId, suffix);

            // IsNullOrEmpty treats both null and an empty string as no loot table.
            if (!string.IsNullOrEmpty(room.LootTableId) &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(room.LootTableId))
            {
                WarningHelper.Warning($"Invalid droptable id '{room.LootTableId}' for {suffix}");
            }
        }

        // Each challenge dungeon must name an existing config; configs are checked on their own in
        // the next loop.
        foreach (var challengeDungeon in ChallengeDungeonDataBase.DataMap.Values)
        {
            var suffix = $"challenge dungeon '{challengeDungeon.Id}'";

            if (!ChallengeDungeonConfigDataBase.DataMap.ContainsKey(challengeDungeon.ChallengeDungeonConfig))
            {
                WarningHelper.Warning(
                    $"Invalid config id '{challengeDungeon.ChallengeDungeonConfig}' for {suffix}");
            }

            if (!string.IsNullOrEmpty(challengeDungeon.LootTableId) &&
                !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(challengeDungeon.LootTableId))
            {
                WarningHelper.Warning($"Invalid droptable id '{challengeDungeon.LootTableId}' for {suffix}");
            }
        }

        // A config must point at existing enemy, destructable and props base configs and at
        // existing dungeon rooms for the entrance, every enemy room and every final room.
        foreach (var challengeDungeonConfig in ChallengeDungeonConfigDataBase.DataMap.Values)
        {
            var suffix = $"challenge dungeon config '{challengeDungeonConfig.Id}'";

            if (!EnemiesBaseConfigDataBase.Data.ContainsKey(challengeDungeonConfig.EnemyBaseConfig))
            {
                WarningHelper.Warning($"Invalid enemies base config id '{challengeDungeonConfig.EnemyBaseConfig}' for {suffix}");
            }

            if (!DestructablesBaseConfigDataBase.Data.ContainsKey(challengeDungeonConfig.DestructablesBaseConfig))
            {
                WarningHelper.Warning($"Invalid destructables base config id '{challengeDungeonConfig.DestructablesBaseConfig}' for {suffix}");
            }

            if (!PropsBaseConfigDataBase.Data.ContainsKey(challengeDungeonConfig.PropsBaseConfig))
            {
                WarningHelper.Warning($"Invalid props base config id '{challengeDungeonConfig.PropsBaseConfig}' for {suffix}");
            }

            if (!DungeonRoomDataBase.DataMap.ContainsKey(challengeDungeonConfig.EntranceRoomDataId))
            {
                WarningHelper.Warning($"Invalid entrance room id '{challengeDungeonConfig.EntranceRoomDataId}' for {suffix}");
            }

            foreach (var enemyRoomConfig in challengeDungeonConfig.EnemyRoomConfigs)
            {
                if (!DungeonRoomDataBase.DataMap.ContainsKey(enemyRoomConfig.RoomId))
                {
                    WarningHelper.Warning($"Invalid enemy room id '{enemyRoomConfig.RoomId}' for {suffix}");
                }
            }

            foreach (var roomId in challengeDungeonConfig.FinalRoomDataIds)
            {
                if (!DungeonRoomDataBase.DataMap.ContainsKey(roomId))
                {
                    WarningHelper.Warning($"Invalid final room id '{roomId}' for {suffix}");
                }
            }
        }
    }

    /// <summary>
    /// Returns quietly when icon checks are off or when no icon is set; null and empty both count
    /// as no icon.
    /// </summary>
    private static void ValidateIcon(string? iconId, string suffix)
    {
        if (_ignoreIconIdValidation) return;
        if (string.IsNullOrEmpty(iconId)) return;
        if (!IconDataBase.IconDataMap.ContainsKey(iconId))
        {
            WarningHelper.Warning($"Invalid icon id '{iconId}' for {suffix}");
        }
    }

    /// <summary>
    /// Walks a spawn list and recurses into each entry's SubSpawnTables. parentId is passed down
    /// unchanged, so a bad id found at any depth is reported under the top-level table's id. Spawn
    /// chances are not checked.
    /// </summary>
    private static void ValidateSpawnTable(
        (float chance, SpawnModel spawn)[] spawns,
        string parentId)
    {
        foreach (var spawn in spawns)
        {
            // Entries left at the default entity id are not looked up; their sub-tables are still
            // walked below.
            if (spawn.spawn.EntityBaseId != default &&
                !DoodadDatabaseManager.EntitySystems.ContainsKey(spawn.spawn.EntityBaseId))
            {
                WarningHelper.Warning(
                    $"Invalid entity id '{spawn.spawn.EntityBaseId}' in spawn table '{parentId}'");
            }

            if (spawn.spawn.SubSpawnTables != null)
                foreach (var ss in spawn.spawn.SubSpawnTables)
                {
                    ValidateSpawnTable(ss.spawns, parentId);
                }
        }
    }

    /// <summary>
    /// A drop table has drops at its top level plus per-slot drops; both arrays go through the same
    /// item and nested-table checks. Referenced drop tables are only checked for existence, not
    /// walked into.
    /// </summary>
    private static void ValidateDroptable(DropTableSystem dropTable, string suffix)
    {
        ValidateItemDrops(dropTable._itemDrops, suffix);

        foreach (var dropTableSlot in dropTable._dropTableSlots.Values)
        {
            ValidateItemDrops(dropTableSlot.ItemDrops, suffix);
        }
    }

    /// <summary>
    /// "(empty)" is accepted as an item id without a lookup, and a null DropTableId means the drop
    /// refers to no nested table.
    /// </summary>
    private static void ValidateItemDrops(ItemDrop[] itemDrops, string suffix)
    {
        foreach (var itemDrop in itemDrops)
        {
            if (itemDrop.ItemId != "(empty)" && !ItemDataBase.DataMap.ContainsKey(itemDrop.ItemId))
            {
                WarningHelper.Warning(
                    $"Invalid item id '{itemDrop.ItemId}' in droptable {suffix}");
            }

            var dropTableId = itemDrop.DropTableId;
            if (dropTableId != null && !ServerDropTablesDataBase.ServerDropTableDataMap.ContainsKey(dropTableId))
            {
                WarningHelper.Warning(
                    $"Invalid droptable id '{dropTableId}' in droptable {suffix}");
            }
        }
    }
}
