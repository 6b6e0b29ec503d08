/*
 * Tests the job-update-job-recipes event. The server's recipe list must replace the client job's
 * recipes, and listeners and an open job window must get the result. Each test registers a job
 * under a fresh id in GameState.ActiveJobs and removes it in finally.
 */
using Calratec.CandideUI.JobUiNew;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Jobs;
using Calratec.Multiplayer.Models;
using ObteRa.Database;
using ObteRa.EventBus;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.Models.Job;
using Shared.Data;
using Shared.Models.Player;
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
        // MissingData is put in first, so the test shows that the server's list replaces the
        // client's recipes instead of adding to them.
        job.Recipes.Add(WorkRecipeDataBase.MissingData);
        GameState.ActiveJobs[job.Model.Id] = job;
        string[] recipeIds = WorkRecipeDataBase.DataMap.Keys.Take(2).ToArray();
        GameStateJobRecipesChangedArgs? told = null;
        // The listener keeps only the last arguments it receives.
        JobsController.GameStateActiveJobRecipesChanged listener = args => told = args;
        JobsController.JobRecipesChanged += listener;
        try
        {
            bus.SendEvent("job-update-job-recipes", new UpdateJobRecipesMessage
            {
                JobId = job.Model.Id, UnlockedWorkRecipeIds = [.. recipeIds], Shops = ["shop:test"],
            });

            Assert.Equal(recipeIds, job.Recipes.Select(recipe => recipe.Id));
            // Same: the event carries the job's own recipe list, not a copy of it.
            Assert.Same(job.Recipes, told!.JobRecipes);
            Assert.Equal(["shop:test"], told.Shops);
        }
        finally
        {
            JobsController.JobRecipesChanged -= listener;
            GameState.ActiveJobs.Remove(job.Model.Id);
        }
    }

    /// <summary>
    /// A recipe that is both in the job's recipe group and unlocked on its own stands once in an
    /// open job window's recipes (adding it a second time threw in the window's handler).
    /// </summary>
    [Fact]
    public void ARecipeInTheJobsGroupAndUnlockedTooReachesAnOpenJobWindowOnce()
    {
        var bus = new EventBusManager();
        bus.Subscribe(typeof(GameState).Assembly);
        var job = new Job(new JobModel { Id = Guid.NewGuid() });
        GameState.ActiveJobs[job.Model.Id] = job;
        // The test picks a group with at least one recipe, so that its first recipe can also be
        // sent as unlocked on its own.
        var group = WorkRecipeGroupDataBase.DataMap.Values.First(group => group.RecipeIds.Length > 0);
        GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = new PlayerCharacterModel() };
        // Activates the job window state for this job, so that the recipe update reaches
        // RecipesState.
        JobUiContext.Activate(job.Model.Id);
        try
        {
            bus.SendEvent("job-update-job-recipes", new UpdateJobRecipesMessage
            {
                JobId = job.Model.Id, WorkRecipeGroupIds = [group.Id], UnlockedWorkRecipeIds = [group.RecipeIds[0]],
            });

            // Distinct allows the job's list to hold the recipe twice, but the window must show
            // each id exactly once.
            Assert.Equal(job.Recipes.Select(recipe => recipe.Id).Distinct().Order(), JobUiContext.State.RecipesState!.Recipes.Keys.Order());
        }
        finally
        {
            JobUiContext.Deactivate();
            GameState.ActiveJobs.Remove(job.Model.Id);
        }
    }
}
