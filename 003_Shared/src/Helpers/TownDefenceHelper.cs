/*
 * Derives two defence health values from progression tier and citizen count; the second is the
 * first times 1.3, truncated. Example: tier 2 with 16 citizens gives 210 and 273.
 */
namespace Shared.Helpers;

public static class TownDefenceHelper
{
    public static (int healthOne, int healthTwo) GetTownDefenceValues(HashSet<string> unlockedRewards, int amountOfCitizens)
    {
        int tierMultiplier = WorldTierHelper.GetProgressionTier(unlockedRewards);
        int lockedHealth = (int)(50 * (1+ tierMultiplier) + 5 * (1 + tierMultiplier) * MathF.Sqrt(amountOfCitizens));
        int unlockedHealth = (int)(lockedHealth * 1.3f);
        return (lockedHealth, unlockedHealth);
    }
}
