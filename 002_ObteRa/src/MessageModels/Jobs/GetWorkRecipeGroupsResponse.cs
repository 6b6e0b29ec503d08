namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// The recipe groups that a job works from, and the recipes of them that are unlocked.
/// </summary>
public class GetWorkRecipeGroupsResponse
{
    public List<string> WorkRecipeGroupIds = new();
    public List<string> UnlockedWorkRecipeIds = new();
}
