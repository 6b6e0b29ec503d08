using ObteRa.Models.Citizen;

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

    public UpdateJobRecipesMessage(Guid jobId, CitizenModel citizen)
    {
        JobId = jobId;
        if (!ServerGameState.Jobs.TryGetValue(jobId, out var job))
        {
            return;
        }

        UnlockedWorkRecipeIds.AddRange(ServerRunState.UnlockedJobRecipes.GetValueOrDefault(job.BaseId) ?? []);
        if (job.BuildingId is { } buildingId && ServerRunState.BuildingExtraJobRecipes.TryGetValue(buildingId, out var extra))
        {
            UnlockedWorkRecipeIds.AddRange(extra.Except(UnlockedWorkRecipeIds).ToList());
        }
    }
}
