/*
 * Keeps GameState.UnlockedRewards in step with the server and raises RewardsChanged for each newly
 * unlocked reward unless IgnoreEvents is set. A full sync refills the collection without raising
 * any event.
 */
using ObteRa.ServerServices;

namespace Calratec.GameModels.Controllers;

public class GameStateRewardsChangedArgs
{
    public string RewardId;

    public GameStateRewardsChangedArgs(string rewardId)
    {
        RewardId = rewardId;
    }
}

public static class RewardsController
{
    /// <summary>
    /// Whether to ignore sending off the change event (useful for restoring a game for background world)
    /// </summary>
    public static bool IgnoreEvents = false;

    public delegate void GameStateRewardsChanged(GameStateRewardsChangedArgs args);

    public static event GameStateRewardsChanged RewardsChanged;

    public static void InvokeRewardsChanged(string rewardId)
    {
        if (IgnoreEvents)
        {
            return;
        }
        
        // Null-conditional, so with no subscribers nothing happens.
        RewardsChanged?.Invoke(new GameStateRewardsChangedArgs(rewardId));
    }

    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.UnlockedRewards.Clear();

        // Clear then refill, so rewards absent from the snapshot are dropped.
        foreach (var reward in model.UnlockedRewards)
        {
            GameState.UnlockedRewards.Add(reward);
        }
    }

    /// <summary>
    /// Unlike the full sync, a single unlock raises the change event.
    /// </summary>
    public static void SyncRewardWasUnlocked(string rewardId)
    {
        GameState.UnlockedRewards.Add(rewardId);
        InvokeRewardsChanged(rewardId);
    }
}
