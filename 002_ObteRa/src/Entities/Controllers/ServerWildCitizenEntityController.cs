using ObteRa.Helpers;

namespace ObteRa.Entities.Controllers;

/// <summary>
/// What the wild citizens' server controller shares: how good a wild citizen found in a place of
/// the difficulty is.
/// </summary>
public static class ServerWildCitizenEntityController
{
    /// <summary>
    /// The tiers of the legendary citizens, one for each trade.
    /// </summary>
    private static readonly CitizenTier[] LegendaryTiers =
    [
        CitizenTier.LegendaryBlacksmith,
        CitizenTier.LegendaryLeatherworker,
        CitizenTier.LegendaryMerchant,
        CitizenTier.LegendaryLumberjack,
    ];

    /// <summary>
    /// A random tier, better the harder the place: each difficulty step makes a legendary citizen
    /// (of any trade alike) half a percent likelier, a good one five percent likelier and a bad
    /// one five percent less likely; difficulty 0 gives no legendary one, 8 and above no bad one.
    /// </summary>
    public static CitizenTier GetTierFromDifficulty(int difficulty)
    {
        difficulty = Math.Max(0, difficulty);
        float roll = ServerGlobals.Random.NextSingle();
        float legendaryChance = 0.005f * difficulty;
        if (roll < legendaryChance)
        {
            return LegendaryTiers[ServerGlobals.Random.Next(LegendaryTiers.Length)];
        }

        roll -= legendaryChance;
        float goodChance = 0.1f + 0.05f * difficulty;
        if (roll < goodChance)
        {
            return CitizenTier.Good;
        }

        roll -= goodChance;
        return roll < Math.Max(0f, 0.4f - 0.05f * difficulty) ? CitizenTier.Bad : CitizenTier.Normal;
    }
}
