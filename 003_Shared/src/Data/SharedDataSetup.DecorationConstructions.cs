/*
 * Builds the decoration part of the shared construction catalogue by appending ConstructionModel
 * records to a list the caller supplies. Each record gives a construction Id, the SpawnedId of the
 * object it produces, a material cost keyed by resource id, a required progress amount, and a
 * rectangular tile footprint. Several families come in three levels that are chained through
 * UpgradeForId, and each link names the SpawnedId of the level below rather than its construction
 * Id. Entries are added in source order, and this method makes no check for duplicate Ids or
 * broken upgrade links.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Shared.Models;
using Shared.Models.Construction;
using Shared.Text;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        #region Construction Setup

        /// <summary>
        /// Appends every decoration entry to Constructions in the order written. It never clears,
        /// reads or deduplicates the list, so calling it twice adds each entry twice, and anything
        /// already in the list stays ahead of these entries. A null list fails on the first Add
        /// with a NullReferenceException. Each entry builds its own dictionary and area array, so
        /// no two models share those objects, and editing one entry's cost or footprint cannot
        /// change another's.
        /// </summary>
        private static void SetupDecorationsConstructions(List<ConstructionModel> Constructions)
        {
            // Base level of the big bush family. It has no UpgradeForId, so it is the root of the
            // chain that big_bush:1 points at. Its Id is "decoration_" followed by the SpawnedId,
            // and every entry in this method follows that pattern. The cost dictionary is filled
            // by a collection initializer, which calls Dictionary.Add. Repeating a resource key
            // inside one entry would therefore throw ArgumentException when this method runs, not
            // when the data is read.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_big_bush:0",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:lumber", 1},
                        {"resource:stone", 2},
                    },
                },
                IconId = "big_bush_0",
                UpgradeLevel = 0,
                Name = "Big Bush Decoration",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // The XNA Rectangle constructor takes x, y, width and height in that
                        // order. This footprint starts at offset (0,0) and covers 2 by 2 = 4
                        // tiles, from (0,0) to (1,1). Right and Bottom both come out as 2, one
                        // past the last covered tile.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"big_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Second big bush level. UpgradeForId holds "big_bush:0", the SpawnedId of the level
            // below, not its construction Id "decoration_big_bush:0". Writing the construction Id
            // there would match no SpawnedId in this data. UpgradeLevel counts from 0 while the
            // Name suffix counts from 1, so UpgradeLevel 1 is shown as "Level 2". The cost moves
            // from lumber to brick: 2 brick plus 2 stone.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_big_bush:1",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:brick", 2},
                        {"resource:stone", 2},
                    },
                },
                IconId = "big_bush_1",
                UpgradeLevel = 1,
                Name = "Big Bush Decoration - Level 2",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same 2 by 2 area as level 0. Every chain in this method gives all of its
                        // levels one identical footprint, so a size change for a family has to be
                        // repeated on each level.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"big_bush:1",
                UpgradeForId = "big_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Top big bush level. It points at big_bush:1, and no entry here names big_bush:2 as
            // its UpgradeForId, so the chain ends here. Its cost is one resource, 3 concrete,
            // where both lower levels listed two resources each.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_big_bush:2",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:concrete", 3},
                    },
                },
                IconId = "big_bush_2",
                UpgradeLevel = 2,
                Name = "Big Bush Decoration - Level 3",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Third copy of the 2 by 2 footprint for this family, matching big_bush:0
                        // and big_bush:1.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"big_bush:2",
                UpgradeForId = "big_bush:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The horizontal bush repeats the three-level pattern with a smaller footprint and
            // cost: 1 lumber plus 1 stone here, against 1 lumber plus 2 stone for the big bush
            // base. It has no UpgradeForId, so it is the root that horizontal_bush:1 refers to.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_horizontal_bush:0",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:lumber", 1},
                        {"resource:stone", 1},
                    },
                },
                IconId = "horizontal_bush_0",
                UpgradeLevel = 0,
                Name = "Horizontal Bush Decoration",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Width 2, height 1, so the area is a single row covering tiles (0,0) and
                        // (1,0). Swapping the last two arguments gives the column used by the
                        // vertical bush.
                        TileBounds = new Rectangle(0, 0, 2, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"horizontal_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Middle horizontal level. It links back through the SpawnedId "horizontal_bush:0". It
            // costs 1 brick plus 2 stone, one brick fewer than the big bush at the same level.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_horizontal_bush:1",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:brick", 1},
                        {"resource:stone", 2},
                    },
                },
                IconId = "horizontal_bush_1",
                UpgradeLevel = 1,
                Name = "Horizontal Bush Decoration - Level 2",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same single-row 2 by 1 area as the base level.
                        TileBounds = new Rectangle(0, 0, 2, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"horizontal_bush:1",
                UpgradeForId = "horizontal_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // End of the horizontal chain, costing 2 concrete against 3 for the big bush top
            // level. Compared with the level below, only Id, IconId, UpgradeLevel, Name,
            // SpawnedId, UpgradeForId and the cost change.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_horizontal_bush:2",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:concrete", 2},
                    },
                },
                IconId = "horizontal_bush_2",
                UpgradeLevel = 2,
                Name = "Horizontal Bush Decoration - Level 3",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Still the 2 by 1 row, matching the two lower horizontal levels.
                        TileBounds = new Rectangle(0, 0, 2, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"horizontal_bush:2",
                UpgradeForId = "horizontal_bush:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The vertical bush mirrors the horizontal family value for value, including the cost
            // at each of the three levels. Only the ids, the names and the transposed footprint
            // differ. It has no UpgradeForId, so it is the root of its own chain.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_vertical_bush:0",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:lumber", 1},
                        {"resource:stone", 1},
                    },
                },
                IconId = "vertical_bush_0",
                UpgradeLevel = 0,
                Name = "Vertical Bush Decoration",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Width 1, height 2, so the area is a single column covering tiles (0,0)
                        // and (0,1).
                        TileBounds = new Rectangle(0, 0, 1, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"vertical_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Middle vertical level. It costs 1 brick plus 2 stone, as the horizontal counterpart
            // does, and links back to the SpawnedId "vertical_bush:0".
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_vertical_bush:1",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:brick", 1},
                        {"resource:stone", 2},
                    },
                },
                IconId = "vertical_bush_1",
                UpgradeLevel = 1,
                Name = "Vertical Bush Decoration - Level 2",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same 1 by 2 column as the base level.
                        TileBounds = new Rectangle(0, 0, 1, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"vertical_bush:1",
                UpgradeForId = "vertical_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // End of the vertical chain with 2 concrete. No entry here names vertical_bush:2 as
            // its UpgradeForId.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_vertical_bush:2",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:concrete", 2},
                    },
                },
                IconId = "vertical_bush_2",
                UpgradeLevel = 2,
                Name = "Vertical Bush Decoration - Level 3",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Still the 1 by 2 column, matching the two lower vertical levels.
                        TileBounds = new Rectangle(0, 0, 1, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"vertical_bush:2",
                UpgradeForId = "vertical_bush:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // The big tree sets RequiredConstructionProgress to the literal 110 on all three
            // levels instead of StandardConstructionProgress. Its costs and 2 by 2 footprint match
            // the big bush level for level: 1 lumber plus 2 stone, then 2 brick plus 2 stone, then
            // 3 concrete. Progress, ids and names are its only differences from that family in
            // this data.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_big_tree:0",
                RequiredConstructionProgress = 110,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:lumber", 1},
                        {"resource:stone", 2},
                    },
                },
                IconId = "big_tree_0",
                UpgradeLevel = 0,
                Name = "Big Tree Decoration",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same 2 by 2 footprint as the big bush, covering 4 tiles.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"big_tree:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Middle big tree level. It points at the SpawnedId "big_tree:0" and keeps the literal
            // progress of 110.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_big_tree:1",
                RequiredConstructionProgress = 110,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:brick", 2},
                        {"resource:stone", 2},
                    },
                },
                IconId = "big_tree_1",
                UpgradeLevel = 1,
                Name = "Big Tree Decoration - Level 2",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Footprint unchanged from big_tree:0.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"big_tree:1",
                UpgradeForId = "big_tree:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Top big tree level, costing a single resource of 3 concrete. It closes the chain
            // through "big_tree:1".
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_big_tree:2",
                RequiredConstructionProgress = 110,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:concrete", 3},
                    },
                },
                IconId = "big_tree_2",
                UpgradeLevel = 2,
                Name = "Big Tree Decoration - Level 3",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Footprint unchanged across all three big tree levels.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"big_tree:2",
                UpgradeForId = "big_tree:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });

            #region Small Bush variants
            // The small bush uses a progress of 70, the lowest literal in this method. Its cost of
            // a single lumber ties with the brazier base for the cheapest here. It has no
            // UpgradeForId, so it roots the small bush chain.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_small_bush:0",
                RequiredConstructionProgress = 70,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:lumber", 1},
                    },
                },
                IconId = "small_bush",
                UpgradeLevel = 0,
                Name = "Small Bush Decoration",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // A 1 by 1 rectangle at (0,0) covers exactly one tile.
                        TileBounds = new Rectangle(0, 0, 1, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"small_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Middle small bush level. It costs 1 brick plus 1 stone, keeps progress 70 and links
            // back to "small_bush:0".
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_small_bush:1",
                RequiredConstructionProgress = 70,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:brick", 1},
                        {"resource:stone", 1},
                    },
                },
                IconId = "small_bush_1",
                UpgradeLevel = 1,
                Name = "Small Bush Decoration - Level 2",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Single tile, as at level 0.
                        TileBounds = new Rectangle(0, 0, 1, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"small_bush:1",
                UpgradeForId = "small_bush:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Top small bush level with 1 concrete, the smallest concrete amount used by any chain
            // end here. The brazier top level also uses 1.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_small_bush:2",
                RequiredConstructionProgress = 70,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:concrete", 1},
                    },
                },
                IconId = "small_bush_2",
                UpgradeLevel = 2,
                Name = "Small Bush Decoration - Level 3",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Single tile again, so all three small bush levels fit the same spot.
                        TileBounds = new Rectangle(0, 0, 1, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"small_bush:2",
                UpgradeForId = "small_bush:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            #endregion Small Bush variants

            #region Brazier variants
            // The braziers set Description, and all three carry the same text. Their costs follow
            // the small bush chain: 1 lumber, then 1 brick plus 1 stone, then 1 concrete. Unlike
            // the small bush, they use StandardConstructionProgress instead of 70.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_brazier:0",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:lumber", 1},
                    },
                },
                IconId = "brazier_0",
                UpgradeLevel = 0,
                Name = "Brazier",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // One-tile footprint, as for the small bush.
                        TileBounds = new Rectangle(0, 0, 1, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"brazier:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Middle brazier level. It links to "brazier:0" through the SpawnedId, not through
            // "decoration_brazier:0".
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_brazier:1",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:brick", 1},
                        {"resource:stone", 1},
                    },
                },
                IconId = "brazier_1",
                UpgradeLevel = 1,
                Name = "Brazier - Level 2",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same single tile as the base brazier.
                        TileBounds = new Rectangle(0, 0, 1, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"brazier:1",
                UpgradeForId = "brazier:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations,
            });
            // Top brazier level. It points at "brazier:1", and no entry in this method points at
            // brazier:2.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_brazier:2",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {"resource:concrete", 1},
                    },
                },
                IconId = "brazier_2",
                UpgradeLevel = 2,
                Name = "Brazier - Level 3",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Single tile across all brazier levels.
                        TileBounds = new Rectangle(0, 0, 1, 1),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"brazier:2",
                UpgradeForId = "brazier:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            #endregion Brazier variants

            #region Bonfire variants
            // The four bonfire entries share the same Description, a cost of 4 lumber, progress,
            // Name and 2 by 2 footprint. They differ only in the numeric suffix of Id, IconId and
            // SpawnedId. None of them sets UpgradeForId, so no bonfire is linked to another as an
            // upgrade in this data.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_bonfire:0",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 4 },
                    },
                },
                IconId = "bonfire_0",
                UpgradeLevel = 2,
                Name = "Bonfire",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // The 2 by 2 footprint covers 4 tiles, the same size as the big bush and
                        // big tree.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"bonfire:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Second bonfire entry. It matches the first except for the suffix 1 on Id, IconId and
            // SpawnedId.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_bonfire:1",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 4 },
                    },
                },
                IconId = "bonfire_1",
                UpgradeLevel = 2,
                Name = "Bonfire",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same 2 by 2 area as bonfire:0.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"bonfire:1",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Third bonfire entry, differing from the others only by the suffix 2 in its three id
            // strings.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_bonfire:2",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 4 },
                    },
                },
                IconId = "bonfire_2",
                UpgradeLevel = 2,
                Name = "Bonfire",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same 2 by 2 area.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"bonfire:2",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Last bonfire entry, with the suffix 3. Because no entry links bonfires through
            // UpgradeForId, changing one of their ids touches no other entry here.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_bonfire:3",
                Description = "Provides light",
                RequiredConstructionProgress = StandardConstructionProgress,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        { "resource:lumber", 4 },
                    },
                },
                IconId = "bonfire_3",
                UpgradeLevel = 2,
                Name = "Bonfire",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[] { new ConstructionTileArea() {
                        // Same 2 by 2 area as the other three bonfires.
                        TileBounds = new Rectangle(0, 0, 2, 2),
                        Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture,
                    }},
                    PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable,
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"bonfire:3",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            #endregion Bonfire variants

            #region Statues

            // All four statue entries share one cost and progress: 2 concrete, 2 stone and 3
            // lumber, which is 7 units across three resources, at progress 180. Each is a
            // standalone UpgradeLevel 0 entry with no UpgradeForId. IconId is assigned before
            // RequiredConstructionProgress here, but these properties are independent, so the
            // order of assignments in the object initializer makes no difference.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_monument:0",
                IconId = "monument_0",
                RequiredConstructionProgress = 180,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {
                            "resource:concrete",
                            2
                        },
                        {
                            "resource:stone",
                            2
                        },
                        {
                            "resource:lumber",
                            3
                        },
                    }
                },
                UpgradeLevel = 0,
                Name = "Monument",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[]
                    {
                        new ConstructionTileArea()
                        {
                            // A 3 by 3 rectangle from (0,0) covers 9 tiles, up to (2,2), and both
                            // Right and Bottom are 3. This is the largest footprint in the method
                            // and is shared by the statues and fountains.
                            TileBounds = new Rectangle(0, 0, 3, 3),
                            Requirements =
                                ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }
                    },
                    PlacingStyle =
                        ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"monument:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Second statue, identical to the monument in cost, progress, footprint and placement
            // values. Only its Id, IconId, Name and SpawnedId change.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_torch_bearer_statue:0",
                IconId = "torch_bearer_statue",
                RequiredConstructionProgress = 180,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {
                            "resource:concrete",
                            2
                        },
                        {
                            "resource:stone",
                            2
                        },
                        {
                            "resource:lumber",
                            3
                        },
                    }
                },
                UpgradeLevel = 0,
                Name = "Torch Bearer Statue",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[]
                    {
                        new ConstructionTileArea()
                        {
                            // Same 9-tile square as the monument.
                            TileBounds = new Rectangle(0, 0, 3, 3),
                            Requirements =
                                ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }
                    },
                    PlacingStyle =
                        ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"torch_bearer_statue:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Third statue, again a standalone level 0 entry with the shared 7-unit cost.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_cyclop_statue:0",
                IconId = "cyclop_statue",
                RequiredConstructionProgress = 180,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {
                            "resource:concrete",
                            2
                        },
                        {
                            "resource:stone",
                            2
                        },
                        {
                            "resource:lumber",
                            3
                        },
                    }
                },
                UpgradeLevel = 0,
                Name = "Cyclop Statue",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[]
                    {
                        new ConstructionTileArea()
                        {
                            // 3 by 3 footprint, as for every statue.
                            TileBounds = new Rectangle(0, 0, 3, 3),
                            Requirements =
                                ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }
                    },
                    PlacingStyle =
                        ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"cyclop_statue:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });
            // Fourth and last statue, using the same values as the other three apart from its id
            // strings and Name.
            Constructions.Add(new ConstructionModel()
            {
                Id = "decoration_vulcan_statue:0",
                IconId = "vulcan_statue",
                RequiredConstructionProgress = 180,
                ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                {
                    MaterialAmounts = new Dictionary<string, int>()
                    {
                        {
                            "resource:concrete",
                            2
                        },
                        {
                            "resource:stone",
                            2
                        },
                        {
                            "resource:lumber",
                            3
                        },
                    }
                },
                UpgradeLevel = 0,
                Name = "Vulcan Statue",
                ConstructionSpaceInfo = new ConstructionSpaceInfo()
                {
                    Areas = new[]
                    {
                        new ConstructionTileArea()
                        {
                            // Same 9-tile square as the other statues.
                            TileBounds = new Rectangle(0, 0, 3, 3),
                            Requirements =
                                ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }
                    },
                    PlacingStyle =
                        ConstructionSpaceInfo.PlacementStyle.Draggable
                },
                Type = ConstructionType.Decoration,
                SpawnedId = $"vulcan_statue:0",
                ConstructionUiCategory = ConstructionUiCategory.Decorations
            });

            #endregion Statues

            #region Fountains
            // Root of the fountain chain, at UpgradeLevel 0 with no UpgradeForId. The numeric part
            // of its SpawnedId is just text, and fountain:3 refers to this entry by the exact
            // string "fountain:2", so renumbering one means editing the other's UpgradeForId too.
            // Its cost is one resource, 8 stone, the largest single amount in this method.
            Constructions.Add(new ConstructionModel()
                {
                    Id = "decoration_fountain:2",
                    IconId = "fountain",
                    RequiredConstructionProgress = 180,
                    ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                    {
                        MaterialAmounts = new Dictionary<string, int>()
                        {
                            {"resource:stone", 8},
                        }
                    },
                    UpgradeLevel = 0,
                    Name = "Fountain",
                    ConstructionSpaceInfo = new ConstructionSpaceInfo()
                    {
                        Areas = new[] {new ConstructionTileArea()
                        {
                            // The 3 by 3 area covers 9 tiles, the same as the statues.
                            TileBounds = new Rectangle(0,0,3,3),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }},
                        PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                    },
                    Type = ConstructionType.Decoration,
                    SpawnedId = $"fountain:2",
                    ConstructionUiCategory = ConstructionUiCategory.Decorations
                }          
            );
            // Upgrade of fountain:2 with the same 8 stone cost, progress 180 and footprint. It
            // reuses the IconId "fountain", so both levels give the same icon key. No entry names
            // fountain:3 as its UpgradeForId, so this two-level chain ends here.
            Constructions.Add(new ConstructionModel()
                {
                    Id = "decoration_fountain:3",
                    IconId = "fountain",
                    RequiredConstructionProgress = 180,
                    ConstructionMaterialsRequirement = new ConstructionMaterialsAggregate()
                    {
                        MaterialAmounts = new Dictionary<string, int>()
                        {
                            {"resource:stone", 8},
                        }
                    },
                    UpgradeLevel = 1,
                    Name = "Fountain - Level 2",
                    ConstructionSpaceInfo = new ConstructionSpaceInfo()
                    {
                        Areas = new[] {new ConstructionTileArea()
                        {
                            // Same 9-tile square as fountain:2.
                            TileBounds = new Rectangle(0,0,3,3),
                            Requirements = ConstructionSpaceInfo.PlacementRequirements.FreeTilesAndNoFurniture
                        }},
                        PlacingStyle = ConstructionSpaceInfo.PlacementStyle.Draggable
                    },
                    Type = ConstructionType.Decoration,
                    SpawnedId = $"fountain:3",
                    ConstructionUiCategory = ConstructionUiCategory.Decorations,
                    UpgradeForId = "fountain:2"
                }          
            );
            #endregion Fountains
        }
        #endregion Construction Setup
    }
}
