/*
 * Internal worship setup record; ShortId, Name and TierColumn must be set in any object
 * initializer.
 */
using Shared.Text;

namespace Shared.Data.Worship;

internal struct WorshipSetupData
{
    public required string ShortId;

    public required StringId Name;

    public string IconId;

    public string RewardId;

    public string UnlocksId;

    public required int TierColumn;

    public string RequiresReward;
}
