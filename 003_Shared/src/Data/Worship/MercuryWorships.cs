/*
 * Supplies Mercury's worship tree to GodWorshipSetup. Unlock ids become "mercury_unlock:" plus the
 * ShortId. Cost follows TierColumn: tiers 0 and 1 cost 1 point, tiers 2 and 3 cost 2, and tier 4
 * costs 3.
 */
using System.Collections.Generic;
using Shared.Text;

namespace Shared.Data.Worship;

internal class MercuryWorships : GodWorshipSetup
{
    internal override string IdPrefix => "mercury_unlock:";
    internal override string God => "mercury";

    /// <summary>
    /// Five entries fill tiers 0 through 4, so this row has no free tier. Three of them set a
    /// RequiresReward.
    /// </summary>
    protected override void Row1(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "leatherworker_scrolls", Name = (StringId)"Basic Scrolls", IconId = "leatherworker_scrolls_worship", RewardId = "reward:mercury:leatherworker_scrolls", TierColumn = 0});
        column.Add(new WorshipSetupData{ShortId = "market_extra_goods", Name = (StringId)"Extra Goods", IconId = "market", RewardId = "reward:mercury:market_extra_goods", TierColumn = 1, RequiresReward = "reward:mercury:market:0"});
        column.Add(new WorshipSetupData{ShortId = "altar_teleport", Name = (StringId)"Altar Teleport", IconId = "void", RewardId = "reward:mercury:altar_teleport", TierColumn = 2});
        column.Add(new WorshipSetupData{ShortId = "university_scrolls", Name = (StringId)"Intermediate Scrolls", IconId = "university_scrolls_worship", RewardId = "reward:mercury:university_scrolls", TierColumn = 3, RequiresReward = "reward:mercury:university:0"});
        column.Add(new WorshipSetupData{ShortId = "trading_post_speed", Name = (StringId)"Faster Trades", IconId = "trading_post", RewardId = "reward:mercury:trading_post_speed", TierColumn = 4, RequiresReward = "reward:mercury:trading_post:0"});
    }

    /// <summary>
    /// Tier 0 is left empty. The entries at tiers 1, 2 and 3 cost 1, 2 and 2 points.
    /// </summary>
    protected override void Row2(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "cheaper_prices", Name = (StringId)"Cheaper Prices", IconId = "sell", RewardId = "reward:mercury:cheaper_prices", TierColumn = 1});
        column.Add(new WorshipSetupData{ShortId = "merchant:experience", Name = (StringId)"Proficient Merchant", IconId = "merchant:experience", RewardId = "reward:mercury:merchant:experience", TierColumn = 2});
        column.Add(new WorshipSetupData{ShortId = "market:1", Name = (StringId)"Market - Level 2", IconId = "market", RewardId = "reward:mercury:market:1", TierColumn = 3, RequiresReward = "reward:mercury:market:0"});
    }

    /// <summary>
    /// roads_boost names brick_road, which sits in this same row at tier 2, so
    /// "mercury_unlock:brick_road" gets "mercury_unlock:roads_boost" as its RequiredId.
    /// </summary>
    protected override void Row3(List<WorshipSetupData> column)
    {
        column.Add(new WorshipSetupData{ShortId = "roads_boost", Name = (StringId)"Better Roads", IconId = "road", RewardId = "reward:mercury:roads_boost", TierColumn = 0, UnlocksId = "brick_road"});
        column.Add(new WorshipSetupData{ShortId = "brick_road", Name = (StringId)"Brick Roads", IconId = "brick_road_worship", RewardId = "reward:mercury:brick_road", TierColumn = 2});
        column.Add(new WorshipSetupData{ShortId = "blessing", Name = (StringId)"Blessing of Mercury", IconId = "blessing:mercury", RewardId = "reward:mercury:blessing", TierColumn = 3});
        column.Add(new WorshipSetupData{ShortId = "cart_capacity", Name = (StringId)"Increased Cart Capacity", IconId = "wooden_cart", RewardId = "reward:mercury:cart_capacity", TierColumn = 4});
    }

    /// <summary>
    /// Adds nothing, so Mercury has no unlocks in UI column 3.
    /// </summary>
    protected override void Row4(List<WorshipSetupData> column)
    {

    }
}
