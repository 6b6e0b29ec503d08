/*
 * Returns the highest tier, checked from 4 down to 1, whose "reward:minerva:tier:N" key is in the
 * set, so holding tiers 1 and 3 gives 3; holding none gives 0.
 */
namespace Shared.Helpers;

public static class WorldTierHelper
{
    public static int GetProgressionTier(HashSet<string> unlockedRewards)
    {
        if (unlockedRewards.Contains("reward:minerva:tier:4"))
        {
            return 4;
        }

        if (unlockedRewards.Contains("reward:minerva:tier:3"))
        {
            return 3;
        }

        if (unlockedRewards.Contains("reward:minerva:tier:2"))
        {
            return 2;
        }

        if (unlockedRewards.Contains("reward:minerva:tier:1"))
        {
            return 1;
        }

        return 0;
    }
}
