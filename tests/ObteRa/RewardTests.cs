/*
 * Checks the reward unlock cheats in three steps. First they are refused while cheats are off;
 * then one reward is unlocked along with its world stat bonus; then every reward in RewardDataBase
 * is unlocked.
 */
using ObteRa;
using ObteRa.Database;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Players;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class RewardTests
{
    [Fact]
    public void TheRewardCheatsUnlockRewardsForEveryoneOnlyWithCheatsOnAndAWorshipRewardsAuraRaisesTheWorldsStat()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();

        client.Send("reward-unlock-cheat", "reward:ceres:harvest");
        // The version check is a round trip answered after the cheat, so the empty set shows the
        // cheat was refused rather than still pending.
        client.Get("check-version", new CheckVersionRequest { Version = GameplayGlobals.Version });
        Assert.Empty(ServerGameState.UnlockedRewards);

        ServerGameState.Config.CheatsEnabled = true;
        client.Send("reward-unlock-cheat", "reward:ceres:harvest");
        var unlocked = client.WaitForMessage<RewardWasUnlockedMessage>("reward-was-unlocked");
        Assert.Equal(("reward:ceres:harvest", RewardUnlockType.TownBuildLicense), (unlocked.Id, unlocked.UnlockType));
        // This reward sets the crop harvest bonus chance to 0.1, compared to three decimal places.
        Assert.Equal(0.1f, client.WaitForMessage<UpdateWorldStatsMessage>("world-stats-update").WorldStats["WorldStats_CropHarvestBonusChance"], 3);

        client.Send("reward-unlock-all-cheat", "");
        Assert.Equal(RewardUnlockType.UnlockSpell, client.WaitForMessage<RewardWasUnlockedMessage>("reward-was-unlocked", m => m.Id == "reward:recipe:velites:head").UnlockType);
        // Waiting for the map's last key lets the unlocks arrive before they are counted.
        client.WaitForMessage<RewardWasUnlockedMessage>("reward-was-unlocked", m => m.Id == RewardDataBase.RewardsDataMap.Keys.Last());
        Assert.Equal(RewardDataBase.RewardsDataMap.Count, ServerGameState.UnlockedRewards.Count);
    }
}
