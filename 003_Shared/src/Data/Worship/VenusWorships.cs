/*
 * Supplies the Venus worship tree as data: the ID prefix, the god key and three filled rows of
 * WorshipSetupData entries, with Row4 left empty. Each row method appends entries to the list it
 * is given, and TierColumn places each entry within that row. Some entries name, through
 * UnlocksId, the ShortId of a later entry in the same row, which forms a two-step chain.
 */
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.Worship
{
    internal class VenusWorships : GodWorshipSetup
    {
        /// <summary>
        /// The value ends with a colon, while the ShortId values below carry no such prefix.
        /// </summary>
        internal override string IdPrefix => "venus_unlock:";

        internal override string God => "venus";

        /// <summary>
        /// Three entries sit at tier columns 0, 2 and 3, leaving column 1 empty, so a row need not
        /// fill every column.
        /// </summary>
        protected override void Row1(List<WorshipSetupData> column)
        {
            // UnlocksId "decoration_big_tree:1" matches the ShortId of the next entry, which sits
            // two columns to the right (0 to 2).
            column.Add(new WorshipSetupData
            {
                ShortId = "decoration_big_tree:0",
                Name = "Big Tree Decoration",
                IconId = "big_tree_0",
                RewardId = "reward:schematic:decoration_big_tree:0",
                TierColumn = 0,
                UnlocksId = "decoration_big_tree:1"
            });
            // There is no UnlocksId here, so this entry ends the big tree chain.
            column.Add(new WorshipSetupData
            {
                ShortId = "decoration_big_tree:1",
                Name = "Big Tree Decoration",
                IconId = "big_tree_1",
                RewardId = "reward:schematic:decoration_big_tree:1",
                TierColumn = 2,
            });
            // RewardId follows the pattern "reward:venus:" plus ShortId, unlike the schematic
            // rewards above.
            column.Add(new WorshipSetupData
            {
                ShortId = "gifting_bonus",
                Name = "The Spirit of Giving",
                IconId = "skill:cushion:0",
                RewardId = "reward:venus:gifting_bonus",
                TierColumn = 3,
            });
        }
        /// <summary>
        /// Four entries at columns 0, 1, 3 and 4; column 2 stays empty in this row.
        /// </summary>
        protected override void Row2(List<WorshipSetupData> column)
        {
            column.Add(new WorshipSetupData
            {
                ShortId = "citizen_health",
                Name = "Healthy Ideals",
                IconId = "skill:heart:0",
                RewardId = "reward:venus:citizen_health",
                TierColumn = 0,
            });
            // This entry at column 1 unlocks "fountain:1" at column 3; both use IconId "fountain",
            // so only Name tells them apart.
            column.Add(new WorshipSetupData
            {
                ShortId = "fountain:0",
                Name = "Fountain",
                IconId = "fountain",
                RewardId = "reward:schematic:decoration_fountain:2",
                TierColumn = 1,
                UnlocksId = "fountain:1"
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "fountain:1",
                Name = "Fountain - Level 2",
                IconId = "fountain",
                RewardId = "reward:schematic:decoration_fountain:3",
                TierColumn = 3,
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "citizen_expertise",
                Name = "Prosperous Ideals",
                IconId = "spirit_luck",
                RewardId = "reward:venus:citizen_expertise",
                TierColumn = 4,
            });
        }
        /// <summary>
        /// Columns 0 to 3 are filled without gaps here, one entry each.
        /// </summary>
        protected override void Row3(List<WorshipSetupData> column)
        {
            column.Add(new WorshipSetupData
            {
                ShortId = "dolium_speed",
                Name = "Faster Doliums",
                IconId = "dolium_speed",
                RewardId = "reward:venus:dolium_speed",
                TierColumn = 0,
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "max_building_appeal",
                Name = "Decorative Ideals",
                IconId = "unlock:building_appeal",
                RewardId = "reward:venus:max_building_appeal",
                TierColumn = 1,
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "carpenter:experience",
                Name = "Proficient Carpenter",
                IconId = "carpenter:experience",
                RewardId = "reward:venus:carpenter:experience",
                TierColumn = 2,
            });
            // This row's entries all use the "reward:venus:" plus ShortId pattern for RewardId.
            column.Add(new WorshipSetupData
            {
                ShortId = "blessing",
                Name = "Blessing of Venus",
                IconId = "blessing:venus",
                RewardId = "reward:venus:blessing",
                TierColumn = 3,
            });
        }
        /// <summary>
        /// Adds nothing, so the list passed in stays as it was.
        /// </summary>
        protected override void Row4(List<WorshipSetupData> column)
        {
        }
    }
}
