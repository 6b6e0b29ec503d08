/*
 * Declares Ceres's worship tree for GodWorshipSetup. Each RowN method fills one UI column with
 * entries, and each entry's TierColumn picks its tier and its worship point cost. The base class
 * prefixes each ShortId with "ceres_unlock:" to form the unlock id. Within a row, no two entries
 * may share a TierColumn, and an UnlocksId must name a ShortId in the same row; otherwise setup
 * throws.
 */
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.Worship;

internal class CeresWorships : GodWorshipSetup
{
    internal override string IdPrefix => "ceres_unlock:";
    internal override string God => "ceres";


    /// <summary>
    /// farmstead:1 names farmstead:2 in its UnlocksId, so setup makes "ceres_unlock:farmstead:1"
    /// the RequiredId of "ceres_unlock:farmstead:2". Tiers 0, 2 and 3 cost 1, 2 and 2 points.
    /// </summary>
    protected override void Row1(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "harvest", Name = (StringId)"Plentiful Harvests", IconId = "wheat", RewardId = "reward:ceres:harvest", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "farmstead:1", Name = (StringId)"Farmstead - Level 2", IconId = "farmstead", RewardId = "reward:ceres:farmstead:1", TierColumn = 2, UnlocksId = "farmstead:2", RequiresReward = "reward:ceres:farmstead:0"});
        column.Add(new WorshipSetupData{ShortId = "farmstead:2", Name = (StringId)"Farmstead - Level 3", IconId = "farmstead", RewardId = "reward:ceres:farmstead:2", TierColumn = 3});
    }

    /// <summary>
    /// Tiers 0, 1, 2 and 4 are used here, costing 1, 1, 2 and 3 points. Leaving tier 3 empty is
    /// allowed, because setup only requires tiers to be distinct.
    /// </summary>
    protected override void Row2(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "dolium_olive_oil:0", Name = (StringId)"Dolium - Olive Oil", IconId = "dolium_olive_oil", RewardId = "reward:ceres:olive_oil_dolium", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "baker:experience:0", Name = (StringId)"Proficient Baker", IconId = "baker:experience", RewardId = "reward:ceres:baker:experience", TierColumn = 1});
        column.Add(new WorshipSetupData{ShortId = "bakery:1", Name = (StringId)"Bakery - Level 2", IconId = "bakery", RewardId = "reward:ceres:bakery:1", TierColumn = 2, RequiresReward = "reward:ceres:bakery:0"});
        column.Add(new WorshipSetupData{ShortId = "watermill:1", Name = (StringId)"Watermill - Level 2", IconId = "watermill", RewardId = "reward:ceres:watermill:1", TierColumn = 4, RequiresReward = "reward:ceres:watermill:0"});
    }

    /// <summary>
    /// Fills tiers 0 through 4 with one entry each, costing 1, 1, 2, 2 and 3 worship points.
    /// </summary>
    protected override void Row3(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "manual_mill_speed", Name = (StringId)"Faster Manual Mill", IconId = "manual_mill", RewardId = "reward:ceres:manual_mill_speed", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "beehive", Name = (StringId)"Beehive", IconId = "recipe_unlock:beehive", RewardId = "reward:ceres:beehive", TierColumn = 1});
        column.Add(new WorshipSetupData{ShortId = "watering_farmstead", Name = (StringId)"Watering Farmstead", IconId = "farmstead", RewardId = "reward:ceres:watering_farmstead", TierColumn = 2, RequiresReward = "reward:ceres:farmstead:0"});
        column.Add(new WorshipSetupData{ShortId = "blessing_of_ceres", Name = (StringId)"Blessing of Ceres", IconId = "blessing:ceres", RewardId = "reward:ceres:blessing", TierColumn = 3});
        column.Add(new WorshipSetupData{ShortId = "farmer:experience", Name = (StringId)"Proficient Farmer", IconId = "baker:experience", RewardId = "reward:ceres:farmer:experience", TierColumn = 4});
    }

    /// <summary>
    /// Adds nothing, so Ceres has no unlocks in UI column 3.
    /// </summary>
    protected override void Row4(List<WorshipSetupData> column)
    {

    }
}
