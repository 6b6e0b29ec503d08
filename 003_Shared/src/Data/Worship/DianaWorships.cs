/*
 * Defines Diana's worship unlocks, one list per UI column. GodWorshipSetup turns these into
 * unlocks with ids prefixed "diana_unlock:" and god id "diana". An entry's TierColumn sets both
 * its tier row and its worship point cost.
 */
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.Worship;

internal class DianaWorships : GodWorshipSetup
{
    internal override string IdPrefix => "diana_unlock:";
    internal override string God => "diana";

    /// <summary>
    /// lumber_yard:1 (tier 1) points at lumber_yard:2 (tier 3), which must be in this same row or
    /// setup throws. The tier 3 unlock then gets "diana_unlock:lumber_yard:1" as its RequiredId.
    /// </summary>
    protected override void Row1(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "wildlife_spawn_rate:0", Name = (StringId)"Encroaching Wilds", IconId = "skill:demon:0", RewardId = "reward:diana:wildlife_spawn_rate:0", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "lumber_yard:1", Name = (StringId)"Lumber Yard - Level 2", IconId = "lumber_yard", RewardId = "reward:diana:lumber_yard:1", TierColumn = 1, UnlocksId = "lumber_yard:2"});
        column.Add(new WorshipSetupData{ShortId = "lumber_yard:2", Name = (StringId)"Lumber Yard - Level 3", IconId = "lumber_yard", RewardId = "reward:diana:lumber_yard:2", TierColumn = 3});
    }

    /// <summary>
    /// Tier 2 is left empty here. Tiers 0, 1, 3 and 4 come out at 1, 1, 2 and 3 points.
    /// </summary>
    protected override void Row2(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "camping_tent", Name = (StringId)"Camping Tent", IconId = "placeable_tent", RewardId = "reward:diana:camping_tent", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "lumber_yard_rare_finds", Name = (StringId)"Rare Finds - Lumber Yard", IconId = "lumber_yard", RewardId = "reward:diana:lumber_yard_rare_finds", TierColumn = 1});
        column.Add(new WorshipSetupData{ShortId = "leatherworker:experience", Name = (StringId)"Proficient Leatherworker", IconId = "leatherworker:experience", RewardId = "reward:diana:leatherworker:experience", TierColumn = 3});
        column.Add(new WorshipSetupData{ShortId = "recipe_firescale_satchel", Name = (StringId)"Firescale Satchel", IconId = "firescale_satchel", RewardId = "reward:diana:recipe_firescale_satchel", TierColumn = 4, RequiresReward = "reward:diana:leatherworker:1"});
    }

    /// <summary>
    /// Uses only tiers 0 to 3, which cost 1, 1, 2 and 2 points. No entry chains to another.
    /// </summary>
    protected override void Row3(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "wild_crops_seed_amount", Name = (StringId)"Scavenger", IconId = "skill:hand:0", RewardId = "reward:diana:wild_crops_seed_amount", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "citizen_hunger_penalty", Name = (StringId)"Abstemious Citizens", IconId = "bread:white", RewardId = "reward:diana:citizen_hunger_penalty", TierColumn = 1});
        column.Add(new WorshipSetupData{ShortId = "mushroom_bonus_amount", Name = (StringId)"Plentiful Mushrooms", IconId = "mushroom:black", RewardId = "reward:diana:mushroom_bonus_amount", TierColumn = 2});
        column.Add(new WorshipSetupData{ShortId = "diana_blessing", Name = (StringId)"Blessing of Diana", IconId = "blessing:diana", RewardId = "reward:diana:blessing", TierColumn = 3});
    }

    /// <summary>
    /// Adds nothing, so Diana has no unlocks in UI column 3.
    /// </summary>
    protected override void Row4(List<WorshipSetupData> column)
    {

    }
}
