/*
 * Supplies the Vulcan worship tree as data: the ID prefix, the god key and three filled rows of
 * WorshipSetupData entries, with Row4 left empty. Entries link in two ways. UnlocksId names the
 * ShortId of a later entry in the same row, while RequiresReward names a reward ID in the
 * "reward:vulcan:" form. Each row method only appends to the list it receives.
 */
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.Worship
{
    internal class VulcanWorships : GodWorshipSetup
    {
        internal override string IdPrefix => "vulcan_unlock:";

        internal override string God => "vulcan";

        /// <summary>
        /// Four entries at columns 0, 2, 3 and 4; column 1 is left empty.
        /// </summary>
        protected override void Row1(List<WorshipSetupData> column)
        {
            column.Add(new WorshipSetupData
            {
                ShortId = "wall_health",
                Name = "Stronger Walls",
                IconId = "wall_health",
                RewardId = "reward:vulcan:wall_health",
                TierColumn = 0,
            });
            // RequiresReward holds a full reward ID, not a ShortId, so this prerequisite uses the
            // reward namespace rather than an UnlocksId link.
            column.Add(new WorshipSetupData
            {
                ShortId = "ballista:1",
                Name = "Automatic Scorpio - Level 2",
                IconId = "ballista_lv1",
                RewardId = "reward:vulcan:ballista:1",
                RequiresReward = "reward:vulcan:ballista:0",
                TierColumn = 2
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "blessing_of_vulcan",
                Name = "Blessing of Vulcan",
                IconId = "blessing:vulcan",
                RewardId = "reward:vulcan:blessing",
                TierColumn = 3,
            });
            // This entry requires the reward of "ballista:1" two columns to its left, so the
            // ballista levels chain through RequiresReward: level 2 at column 2, then level 3 at
            // column 4.
            column.Add(new WorshipSetupData
            {
                ShortId = "ballista:2",
                Name = "Automatic Scorpio - Level 3",
                IconId = "ballista_lv2",
                RewardId = "reward:vulcan:ballista:2",
                RequiresReward = "reward:vulcan:ballista:1",
                TierColumn = 4
            });
        }
        /// <summary>
        /// Four entries fill columns 0 to 3, one each.
        /// </summary>
        protected override void Row2(List<WorshipSetupData> column)
        {
            // This shares its prerequisite with "ballista:1", so it depends on the same ballista
            // reward even though it sits in column 0.
            column.Add(new WorshipSetupData
            {
                ShortId = "ballista_consume_no_arrow",
                Name = "Extra Arrows",
                IconId = "skill:reload_crossbow:0",
                RewardId = "reward:vulcan:ballista_consume_no_arrow",
                RequiresReward = "reward:vulcan:ballista:0",
                TierColumn = 0,
            });
            // The prerequisite is given as a reward ID, "reward:vulcan:quarry:0".
            column.Add(new WorshipSetupData
            {
                ShortId = "quarry_rare_finds",
                Name = "Rare Finds - Quarry",
                IconId = "quarry",
                RewardId = "reward:vulcan:quarry_rare_finds",
                RequiresReward = "reward:vulcan:quarry:0",
                TierColumn = 1,
            });
            // This entry at column 2 unlocks "quarry:2" at column 3 through UnlocksId, unlike the
            // ballista levels, which use RequiresReward.
            column.Add(new WorshipSetupData
            {
                ShortId = "quarry:1",
                Name = "Quarry - Level 2",
                IconId = "quarry",
                RewardId = "reward:vulcan:quarry:1",
                TierColumn = 2,
                UnlocksId = "quarry:2"
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "quarry:2",
                Name = "Quarry - Level 3",
                IconId = "quarry",
                RewardId = "reward:vulcan:quarry:2",
                TierColumn = 3,
            });
        }
        /// <summary>
        /// Four entries fill columns 0 to 3 without gaps.
        /// </summary>
        protected override void Row3(List<WorshipSetupData> column)
        {
            // The ShortId and the tail of the RewardId differ here, so the two are set on their
            // own and not derived from each other.
            column.Add(new WorshipSetupData
            {
                ShortId = "stone_wall_upgrade",
                Name = "Stone Wall Upgrade",
                IconId = "wall_stone",
                RewardId = "reward:vulcan:stone_wall",
                TierColumn = 0,
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "blacksmith:experience",
                Name = "Proficient Blacksmith",
                IconId = "blacksmith:experience",
                RewardId = "reward:vulcan:blacksmith:experience",
                TierColumn = 1,
            });
            // This unlocks "volcanic_furnaces", a ShortId with no level suffix, at column 3.
            column.Add(new WorshipSetupData
            {
                ShortId = "longer_lasting_furnaces",
                Name = "Longer Lasting Furnaces",
                IconId = "fire",
                RewardId = "reward:vulcan:longer_lasting_furnaces",
                TierColumn = 2,
                UnlocksId = "volcanic_furnaces"
            });
            column.Add(new WorshipSetupData
            {
                ShortId = "volcanic_furnaces",
                Name = "Volcanic Furnaces",
                IconId = "volcanic_furnaces",
                RewardId = "reward:vulcan:volcanic_furnaces",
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
