/*
 * Ranks a citizen as bad, normal, good or one of four legendary trades.
 */
namespace ObteRa.Helpers
{
    public enum CitizenTier
    {
        Bad,
        Normal,
        Good,
        LegendaryBlacksmith,
        LegendaryLeatherworker,
        LegendaryMerchant,
        LegendaryLumberjack,
    }
}
