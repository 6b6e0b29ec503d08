/*
 * Stores reward definitions by Id. AddRewards reports a warning for a repeated Id and then
 * overwrites it, so the last entry wins. GetRewardOrMissing substitutes the shared MissingData
 * entry and GetRewardOrNull returns null, and both treat a null id as not found.
 */
using ObteRa.Data.DataModels;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public class RewardDataBase
{
    public static readonly Dictionary<string, RewardData> RewardsDataMap = new();

    /// <summary>
    /// A single shared placeholder, returned for every unknown or null id.
    /// </summary>
    public static readonly RewardData MissingData = new RewardData()
    {
        Id = "error:id_not_found"
    };
        
    public static void AddRewards(List<RewardData> rewardList)
    {
        foreach (var reward in rewardList)
        {
            var id = reward.Id;
            if (RewardsDataMap.ContainsKey(id))
                ServerWarningHelper.Warning($"Detected duplicate reward id '{id}'.");
            RewardsDataMap[id] = reward;
        }
    }

    public static RewardData GetRewardOrMissing(string? id)
    {
        if (id != null && RewardsDataMap.TryGetValue(id, out var reward))
        {
            return reward;
        }

        return MissingData;
    }

    public static RewardData? GetRewardOrNull(string? id)
    {
        if (id != null && RewardsDataMap.TryGetValue(id, out var reward))
        {
            return reward;
        }

        return null;
    }
}
