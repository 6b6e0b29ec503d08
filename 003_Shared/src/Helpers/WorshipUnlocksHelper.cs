/*
 * Tier count 7, with a seven-entry points table starting at 0.
 */
namespace Shared.Helpers;

public static class WorshipUnlocksHelper
{
    public const int MaxTiers = 7;
    public static readonly int[] RequiredPointsAmountPerTier = { 0, 1, 2, 4, 6, 9, 12 };
}
