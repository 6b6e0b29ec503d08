using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Jobs;
using ObteRa.EventBus;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.Models.Job;
using Shared.Data;
using Tests.Shared;

namespace Tests.Calratec.Game;

[Collection(SharedDataCollection.Name)]
public class JobRecipesSyncTests
{
    [Fact]
    public void AJobsRecipesFromTheServerReplaceTheClientsAndReachTheJobWindowWithItsShops()
    {
        var bus = new EventBusManager();
        bus.Subscribe(typeof(GameState).Assembly);
        var job = new Job(new JobModel { Id = Guid.NewGuid() });
        job.Recipes.Add(WorkRecipeDataBase.MissingData);
        GameState.ActiveJobs[job.Model.Id] = job;
        string[] recipeIds = WorkRecipeDataBase.DataMap.Keys.Take(2).ToArray();
        GameStateJobRecipesChangedArgs? told = null;
        JobsController.GameStateActiveJobRecipesChanged listener = args => told = args;
        JobsController.JobRecipesChanged += listener;
        try
        {
            bus.SendEvent("job-update-job-recipes", new UpdateJobRecipesMessage
            {
                JobId = job.Model.Id, UnlockedWorkRecipeIds = [.. recipeIds], Shops = ["shop:test"],
            });

            Assert.Equal(recipeIds, job.Recipes.Select(recipe => recipe.Id));
            Assert.Same(job.Recipes, told!.JobRecipes);
            Assert.Equal(["shop:test"], told.Shops);
        }
        finally
        {
            JobsController.JobRecipesChanged -= listener;
            GameState.ActiveJobs.Remove(job.Model.Id);
        }
    }
}
