using ObteRa.Database;
using ObteRa.SyncStrategies;
using Shared.Data;

namespace ObteRa.ServerManagers;

/// <summary>
/// The rewards that the world unlocks.
/// </summary>
public static class RewardsServerManager
{
    /// <summary>
    /// The quest's reward is unlocked once, and its strategies applied (for the player named, if
    /// any); a quest without a reward unlocks nothing.
    /// </summary>
    public static void UnlockQuestReward(string questId, Guid? playerCharacterId, SyncStrategy syncStrategy)
    {
        if (QuestsDataBase.GetQuestOrNull(questId)?.RewardId is not { } rewardId || !ServerGameState.UnlockedRewards.Add(rewardId))
            return;

        foreach (var strategy in RewardDataBase.GetRewardOrMissing(rewardId).RewardStrategies)
        {
            strategy.ApplyReward(playerCharacterId, syncStrategy.Type != SyncStrategyType.NoSynching);
        }
    }
}
