using ObteRa.Database;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.Models.Rewards;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Data;

namespace ObteRa.ServerManagers;

/// <summary>
/// The rewards that the world unlocks, and the world's stats that their auras (and the world
/// ordinance) change.
/// </summary>
public static class RewardsServerManager
{
    private static readonly Guid OrdinanceModifierId = Guid.NewGuid();

    /// <summary>
    /// The quest's reward is unlocked once, and its strategies applied (for the player named, if
    /// any); a quest without a reward unlocks nothing.
    /// </summary>
    public static void UnlockQuestReward(string questId, Guid? playerCharacterId, SyncStrategy syncStrategy)
    {
        if (QuestsDataBase.GetQuestOrNull(questId)?.RewardId is { } rewardId)
        {
            UnlockReward(rewardId, playerCharacterId, syncStrategy);
        }
    }

    /// <summary>
    /// A reward is unlocked once, and its strategies applied (for the player named, if any); the
    /// players are told unless the sync strategy sends nothing. False when it was unlocked already.
    /// </summary>
    public static bool UnlockReward(string rewardId, Guid? playerCharacterId, SyncStrategy syncStrategy)
    {
        if (!ServerGameState.UnlockedRewards.Add(rewardId))
            return false;

        foreach (var strategy in RewardDataBase.GetRewardOrMissing(rewardId).RewardStrategies)
        {
            strategy.ApplyReward(playerCharacterId, syncStrategy.Type != SyncStrategyType.NoSynching);
        }

        return true;
    }

    /// <summary>
    /// The cheat: every reward of the data, for no player in particular.
    /// </summary>
    public static void UnlockAllRewards()
    {
        foreach (string rewardId in RewardDataBase.RewardsDataMap.Keys)
        {
            UnlockReward(rewardId, null, SyncStrategy.Everyone());
        }
    }

    /// <summary>
    /// The world's stats from their base values, with the world stat auras of the rewards
    /// unlocked and the world ordinance in force; the players are told when sendToNetwork.
    /// </summary>
    public static void RecalculateWorldStats(bool sendToNetwork)
    {
        ServerRunState.WorldStats.ResetModifiers();
        if (WorldOrdinancesDataBase.GetWorldOrdinanceOrNull(ServerGameState.CurrentOrdinance)?.Stats is { } ordinanceStats)
        {
            ServerRunState.WorldStats.AddOrdinanceStats(OrdinanceModifierId, ordinanceStats);
        }

        foreach (string rewardId in ServerGameState.UnlockedRewards)
        {
            foreach (var strategy in RewardDataBase.GetRewardOrMissing(rewardId).RewardStrategies.OfType<WorldStatAuraRewardStrategy>())
            {
                ServerRunState.WorldStats.AddWorldStatAura(strategy.Aura);
            }
        }

        if (sendToNetwork)
        {
            RewardsServerService.Send_UpdateWorldStats(new UpdateWorldStatsMessage { WorldStats = CalculatedWorldStats() });
        }
    }

    /// <summary>
    /// Each of the world's stats by its value as it stands.
    /// </summary>
    public static Dictionary<string, float> CalculatedWorldStats()
    {
        return ServerRunState.WorldStats.Stats.ToDictionary(stat => stat.Key, stat => stat.Value.CalculatedValue);
    }

    /// <summary>
    /// Once a game is loaded (or made), its stats follow the rewards it has unlocked.
    /// </summary>
    [EventBus("servergamestate-loaded", true, "server-bus")]
    private static void OnServerGameStateLoaded(GameDescription gameDescription)
    {
        RecalculateWorldStats(false);
    }
}
