/*
 * Broadcasts reward unlocks and world stats to every player, and runs two reward cheats, but only
 * while the game config has cheats enabled.
 */
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// Tells everyone of a reward unlocked and of the world's stats, and takes the reward cheats
/// (when cheats are on).
/// </summary>
public static class RewardsServerService
{
    public static void Send_RewardWasUnlocked(RewardWasUnlockedMessage msg)
    {
        // Every reward unlock reaches all players through SendToAll.
        BaseServer.Instance.SendHostMessage("reward-was-unlocked", msg, SyncStrategy.SendToAll);
    }

    public static void Send_UpdateWorldStats(UpdateWorldStatsMessage msg)
    {
        BaseServer.Instance.SendHostMessage("world-stats-update", msg, SyncStrategy.SendToAll);
    }

    [EventBus("reward-unlock-all-cheat")]
    public static void OnReceive_UnlockAllCheat(string _)
    {
        if (ServerGameState.Config.CheatsEnabled)
        {
            // Everything is left to UnlockAllRewards; this handler only checks the cheat flag.
            RewardsServerManager.UnlockAllRewards();
        }
    }

    [EventBus("reward-unlock-cheat")]
    public static void OnReceive_UnlockCheat(string rewardId)
    {
        if (ServerGameState.Config.CheatsEnabled)
        {
            // The entity id is null when the sender has no character. SyncStrategy.Everyone() is
            // the sync strategy handed to UnlockReward.
            RewardsServerManager.UnlockReward(rewardId, ServerGlobals.CurrentPlayerCharacter?.Character.EntityId, SyncStrategy.Everyone());
        }
    }
}
