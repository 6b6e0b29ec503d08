/*
 * Appends the description of the reward named by the unlock's RewardId, and appends nothing when
 * the unlock has no reward id.
 */
using System.Text;
using ObteRa.Database;
using Shared.Models.Gods;

namespace Calratec.Text;

public static class WorshipUnlockText
{
    public static void GetDescriptionText(this WorshipUnlock unlock, StringBuilder sb)
    {
        if (unlock.RewardId == null)
        {
            return;
        }

        var reward = RewardDataBase.GetRewardOrMissing(unlock.RewardId);
        reward.GetDescriptionText(sb);
    }
}
