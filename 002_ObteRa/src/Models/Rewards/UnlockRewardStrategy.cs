using System.Text;
using ObteRa.MessageModels;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Shared.Text;

namespace ObteRa.Models.Rewards;

/// <summary>
/// The reward unlocks what its id names, as the kind of unlock that gives it (a university's
/// research, a recipe's scroll, a building's licence): the game keeps the id among the rewards
/// unlocked, and the players are told. A worship reward sets its world flag as well (WorldFlagNames'
/// "worship_flag:" entries), which everyone is told of.
/// </summary>
public class UnlockRewardStrategy(string rewardId, RewardUnlockType unlockType, StringId name, string? worldFlag = null) : IRewardStrategy
{
    public void ApplyReward(Guid? playerCharacterId = null, bool sendToNetwork = true)
    {
        if (worldFlag != null)
        {
            WorldFlagsServerManager.SetFlagValue(worldFlag, 1);
        }

        if (sendToNetwork)
        {
            RewardsServerService.Send_RewardWasUnlocked(new RewardWasUnlockedMessage { Id = rewardId, UnlockType = unlockType });
        }
    }

    public void GetTextDescription(StringBuilder sb)
    {
        GetName(sb);
    }

    public void GetName(StringBuilder sb)
    {
        sb.Append(name.GetTranslation());
    }
}
