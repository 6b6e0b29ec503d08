/*
 * Lists Mars's worship unlocks per UI column for GodWorshipSetup. The setup prefixes each ShortId
 * with "mars_unlock:" and derives each unlock's worship point cost from its TierColumn.
 */
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.Worship;

internal class MarsWorships : GodWorshipSetup
{
    internal override string IdPrefix => "mars_unlock:";
    internal override string God => "mars";

    /// <summary>
    /// catapult:1 at tier 1 leads to catapult:2 at tier 3, so the Level 3 unlock gets
    /// "mars_unlock:catapult:1" as its RequiredId. The three entries cost 1, 1 and 2 points.
    /// </summary>
    protected override void Row1(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "town_defence", Name = (StringId)"Battle Plan", IconId = "skill:map:0", RewardId = "reward:mars:town_defence", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "catapult:1", Name = (StringId)"Catapult - Level 2", IconId = "catapult", RewardId = "reward:mars:catapult:1", TierColumn = 1, UnlocksId = "catapult:2"});
        column.Add(new WorshipSetupData{ShortId = "catapult:2", Name = (StringId)"Catapult - Level 3", IconId = "catapult", RewardId = "reward:mars:catapult:2", TierColumn = 3});
    }
    /// <summary>
    /// Starts at tier 1. clay_pit:2 at tier 4 depends on clay_pit:1 through UnlocksId and costs 3
    /// points. clay_pit:1 also sets a RequiresReward.
    /// </summary>
    protected override void Row2(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "clay_pit_rare_finds", Name = (StringId)"Rare Finds - Claypit", IconId = "clay_pit", RewardId = "reward:mars:clay_pit_rare_finds", TierColumn = 1, RequiresReward = "reward:mars:clay_pit:0"});
        column.Add(new WorshipSetupData{ShortId = "clay_pit:1", Name = (StringId)"Clay Pit - Level 2", IconId = "clay_pit", RewardId = "reward:mars:clay_pit:1", TierColumn = 2, RequiresReward = "reward:mars:clay_pit:0", UnlocksId = "clay_pit:2"});
        column.Add(new WorshipSetupData{ShortId = "clay_pit:2", Name = (StringId)"Clay Pit - Level 3", IconId = "clay_pit", RewardId = "reward:mars:clay_pit:2", TierColumn = 4});
    }

    /// <summary>
    /// Tier 1 is unused. The four entries at tiers 0, 2, 3 and 4 cost 1, 2, 2 and 3 points.
    /// </summary>
    protected override void Row3(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "ballista_catapult_health", Name = (StringId)"Fortified Armaments", IconId = "skill:construction_hammer:0", RewardId = "reward:mars:ballista_catapult_health", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "reduced_raids", Name = (StringId)"Intimidating Presence", IconId = "skill:soldier:0", RewardId = "reward:mars:reduced_raids", TierColumn = 2});
        column.Add(new WorshipSetupData{ShortId = "blessing_of_mars", Name = (StringId)"Blessing of Mars", IconId = "blessing:mars", RewardId = "reward:mars:blessing", TierColumn = 3});
        column.Add(new WorshipSetupData{ShortId = "ballista_catapult_damage", Name = (StringId)"Forceful Armaments", IconId = "skill:crosshair:0", RewardId = "reward:mars:ballista_catapult_damage", TierColumn = 4});
    }

    /// <summary>
    /// Adds nothing, so Mars has no unlocks in UI column 3.
    /// </summary>
    protected override void Row4(List<WorshipSetupData> column)
    {

    }
}
