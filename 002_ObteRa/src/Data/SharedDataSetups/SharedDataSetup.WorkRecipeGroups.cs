using ObteRa.Database;
using Shared.Constants;
using Shared.Data;
using Shared.Data.DataModels;

namespace ObteRa.Data.SharedDataSetups;

public partial class SharedDataSetup
{
    /// <summary>
    /// The plainest recipe groups for the job windows: one for each job that the work recipes name,
    /// under the job's id, holding the recipes of its profession's setup, and the gathering recipes
    /// whose work it does (lumbering, constructing for the carpenter, mining, digging, harvesting).
    /// </summary>
    public static List<WorkRecipeGroupData> SetupWorkRecipeGroups()
    {
        WorkRecipeGroupData Group(string jobId, Action<List<WorkRecipeModel>>? setup, string? prefix = null)
        {
            var recipes = new List<WorkRecipeModel>();
            setup?.Invoke(recipes);
            return new WorkRecipeGroupData
            {
                Id = jobId,
                RecipeIds = recipes.Select(recipe => recipe.Id).Concat(WorkRecipeDataBase.DataMap.Keys.Where(id => prefix != null && id.StartsWith(prefix))).ToArray(),
            };
        }

        return
        [
            Group(JobIds.Blacksmith, Shared.Data.SharedDataSetup.SetupBlacksmithRecipes),
            Group(JobIds.Leatherworker, Shared.Data.SharedDataSetup.SetupLeatherworkerRecipes),
            Group(JobIds.Carpenter, Shared.Data.SharedDataSetup.SetupCarpenterRecipes, "recipe:constructing"),
            Group(JobIds.Baker, Shared.Data.SharedDataSetup.SetupBakeryRecipes),
            Group(JobIds.Philosopher, Shared.Data.SharedDataSetup.SetupPhilosopherRecipes),
            Group("job:potter", Shared.Data.SharedDataSetup.SetupPotteryRecipes),
            Group(JobIds.Priest, Shared.Data.SharedDataSetup.SetupPriestRecipes),
            Group("job:lumberjack", null, "recipe:lumbering"),
            Group("job:miner", null, "recipe:mining:"),
            Group("job:digger", null, "recipe:digging:"),
            Group(JobIds.Farmer, null, "recipe:harvest"),
        ];
    }
}
