/*
 * Carries a reward id and its unlock type; RewardsServerService sends it to every player.
 */
namespace ObteRa.MessageModels;

public class RewardWasUnlockedMessage
{
    public string Id;
    public RewardUnlockType UnlockType;
}
