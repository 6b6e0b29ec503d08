using ObteRa.Database;
using ObteRa.Models.Citizen;
using Shared.Data;
using Shared.Data.DataModels;

namespace ObteRa.MessageModels.Citizens.Jobs;

/// <summary>
/// The recipes a job can work now, for the citizen who works it: the recipe groups and the recipes
/// unlocked for its kind of job and for its building, and the shops it has.
/// </summary>
public class UpdateJobRecipesMessage
{
    public Guid JobId;
    public List<string> WorkRecipeGroupIds = new();
    public List<string> UnlockedWorkRecipeIds = new();
    public List<string> Shops = new();
    /// <summary>A reward that the change unlocked, told with the recipes; null if none.</summary>
    public RewardWasUnlockedMessage? RewardWasUnlockedMessage;

    public UpdateJobRecipesMessage()
    {
    }

    /// <summary>
    /// The job's group is the one of its kind's id; a job with a shop keeps the shops of its
    /// building's biome (or of none) up to its citizen's level in the job (the first without one).
    /// </summary>
    public UpdateJobRecipesMessage(Guid jobId, CitizenModel? citizen)
    {
        JobId = jobId;
        if (!ServerGameState.Jobs.TryGetValue(jobId, out var job))
        {
            return;
        }

        if (WorkRecipeGroupDataBase.DataMap.ContainsKey(job.BaseId))
        {
            WorkRecipeGroupIds.Add(job.BaseId);
        }

        if (JobDataBase.GetJobOrMissing(job.BaseId).UiJobControlFlags.HasFlag(UiJobControls.Shop))
        {
            int level = citizen?.JobExperience.GetValueOrDefault(job.BaseId)?.Level ?? 1;
            string? biome = job.BuildingId is { } homeId ? ServerGameState.Buildings.GetValueOrDefault(homeId)?.InstanceModel.BiomeCategory : null;
            Shops.AddRange(ShopDataBase.ShopDataMap.Values.Where(shop => shop.MerchantLevel <= level && (shop.BiomeCategory == null || shop.BiomeCategory == biome))
                .Select(shop => shop.Id));
        }

        UnlockedWorkRecipeIds.AddRange(ServerRunState.UnlockedJobRecipes.GetValueOrDefault(job.BaseId) ?? []);
        if (job.BuildingId is { } buildingId && ServerRunState.BuildingExtraJobRecipes.TryGetValue(buildingId, out var extra))
        {
            UnlockedWorkRecipeIds.AddRange(extra.Except(UnlockedWorkRecipeIds).ToList());
        }
    }
}
