/*
 * Tests jobs both through messages and by driving the server managers directly. Two helpers
 * provide the staff: Baker puts a generic citizen on an existing job, and StaffedJob creates a
 * building from a construction at the spawn and fills its first citizen slot, which yields the job
 * the test uses. The message tests check what a job's window is sent, how work orders are queued,
 * committed and cancelled, and how slot changes by another player reach a listening window. One
 * test steps JobsServerManager.Update by hand to follow an order from missing ingredients to
 * output.
 */
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Helpers;
using ObteRa.MessageModels.Jobs;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Citizen;
using ObteRa.Models.Job;
using ObteRa.Models.WorkOrders;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;
using Shared.Data;
using Shared.Messages;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Models.Stats;
using Shared.Text;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class JobTests
{
    /// <summary>
    /// The generic citizen at the job: its efficiency, 10, is a progress of 1 a second.
    /// </summary>
    private static CitizenModel Baker(JobModel job)
    {
        // The citizen is also added to ServerGameState.Citizens, since the job refers to it only
        // by id.
        var citizen = CitizenServerManager.CreateCitizen(RandomCitizenGenerator.GenericCitizenId, Guid.NewGuid())!;
        ServerGameState.Citizens[citizen.Id] = citizen;
        job.CitizenId = citizen.Id;
        return citizen;
    }

    /// <summary>
    /// A building of the construction made at the spawn, the generic citizen put in its first slot.
    /// </summary>
    private static Guid StaffedJob(string construction, string exteriorMap)
    {
        ConstructionTests.BlankMaps(exteriorMap);
        var building = BuildingsServerManager.TryCreateBuilding(new ConstructionModel { Id = construction, SpawnedId = "building:" + construction },
            new Rectangle(ServerGameState.SpawnTile + new Point(4, 4), new Point(3, 3)), null, null)!;
        // The job returned is the one the first slot's model points at, after the citizen has been
        // set in that slot.
        var slot = ServerGameState.CitizenSlots[building.InstanceModel.CitizenSlots.First()];
        var citizen = CitizenServerManager.CreateCitizen(RandomCitizenGenerator.GenericCitizenId, Guid.NewGuid())!;
        ServerGameState.Citizens[citizen.Id] = citizen;
        TownsServerManager.SetCitizenSlot(citizen, slot);
        return slot.Model.AssociatedJobId!.Value;
    }

    [Fact]
    public void ABakerysJobIsMadeWithItSentToItsWindowWithItsRecipesAtItsCitizensLevelAndAnOrderQueuedThereIsToldAndCancelled()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        Guid jobId = default;
        // StaffedJob runs inside OnServer, and the job id is carried out through the captured
        // local.
        TestServer.OnServer(() => jobId = StaffedJob("bakery:0", "maps/building_exteriors/bakery_1"));

        var job = Assert.IsType<GetJobResponse>(client.Get("job-get-and-listen-on-job", new GetJobMessage { JobId = jobId }));
        // The baker has exactly one recipe group, which shares the job's id.
        Assert.Equal(("job:baker", "job:baker"), (job.BaseId, job.GetWorkRecipeGroupsResponse!.WorkRecipeGroupIds.Single()));
        // A citizen put in a job begins it at level 1, which the bread asks for.
        Assert.Equal((1, 1), (job.GetCitizenResponse!.JobExperience["job:baker"].Level, WorkRecipeDataBase.GetRecipeOrMissing("recipe:bread").LevelRequirement));
        Assert.NotNull(job.GetStorageInventoryAndAvailableStuff);
        var order = Guid.NewGuid();
        client.Send("job-create-work-order", new CreateWorkOrderMessage { JobId = jobId, NewGuid = order, RecipeId = "recipe:bread" });
        var queued = client.WaitForMessage<UpdateJobMessage>("job-update-job").WorkQueue.Single();
        // Creating the order commits its flour, the bread's one item ingredient, although no flour
        // was added in this test.
        Assert.Equal((order, "material:flour"), (queued.Id, queued.CommittedIngredients.ItemIngredients.Single().ItemId));

        client.Send("job-cancel-work-order", new CancelWorkOrderMessage { JobId = jobId, WorkOrderId = order });
        // The cancel is echoed back to the listening client, and the server's queue is left empty.
        Assert.Equal(order, client.WaitForMessage<CancelWorkOrderMessage>("job-cancel-work-order").WorkOrderId);
        Assert.Empty(ServerGameState.Jobs[jobId].WorkQueue);
    }

    [Fact]
    public void AStartedOrderKeepsNoCommitmentOfTheIngredientsItTookSoWhatIsLeftCoversASecondOrderOfTheSameRecipe()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        Guid jobId = default;
        SharedInventoryModel storage = null!;
        TestServer.OnServer(() =>
        {
            jobId = StaffedJob("bakery:0", "maps/building_exteriors/bakery_1");
            storage = ServerGameState.Inventories[ServerGameState.Buildings[ServerGameState.Jobs[jobId].BuildingId!.Value].InstanceModel.StorageInventoryId!.Value];
            // Two flour: the first order takes one as it starts, which leaves one for the second
            // order to commit.
            SimpleInventorySController.TryAddItemAmount(storage, "material:flour", 2, null, false, null, []);
        });
        client.Get("job-get-and-listen-on-job", new GetJobMessage { JobId = jobId });

        client.Send("job-create-work-order", new CreateWorkOrderMessage { JobId = jobId, NewGuid = Guid.NewGuid(), RecipeId = "recipe:bread" });
        // Waits for the update in which the first order is executing; its committed ingredients
        // are then empty, because they have been taken.
        var started = client.WaitForMessage<UpdateJobMessage>("job-update-job", update => update.WorkQueue.Single().LatestEvaluatedStatus == WorkOrderStatus.Executing).WorkQueue.Single();
        Assert.Empty(started.CommittedIngredients.ItemIngredients);
        client.Send("job-create-work-order", new CreateWorkOrderMessage { JobId = jobId, NewGuid = Guid.NewGuid(), RecipeId = "recipe:bread" });
        // The client counts the storage less the queue's commitments: the flour left, committed to the second.
        var queue = client.WaitForMessage<UpdateJobMessage>("job-update-job", update => update.WorkQueue.Count == 2).WorkQueue;
        // Storage holds 2 - 1 = 1 flour, and the queue commits 1 in all, the second order's, so
        // both sides read 1.
        Assert.Equal((1, 1), (storage.GetItemCount("material:flour"), queue.Sum(order => order.CommittedIngredients.ItemIngredients.Sum(item => item.Amount))));
    }

    [Fact]
    public void AnOrderWaitsForItsIngredientsTakesThemFromTheStorageAsItStartsAndPutsItsOutputIntoTheOutputOnceItsProgressIsWhole()
    {
        // Runs without a TestServer, straight on the static state: two four-slot inventories serve
        // as the storage and the output.
        var (storage, output) = (Guid.NewGuid(), Guid.NewGuid());
        foreach (Guid id in new[] { storage, output })
        {
            SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage { NewId = id, InventorySize = 4 }, false);
        }

        var building = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), StorageInventoryId = storage, OutputInventoryId = output } };
        ServerGameState.Buildings[building.InstanceModel.Id] = building;
        var jobId = Guid.NewGuid();
        JobsSController.CreateJob(jobId, "job:baker", building.InstanceModel.Id);
        var job = ServerGameState.Jobs[jobId];
        Baker(job);
        // The order is accepted even though the storage is still empty.
        Assert.True(JobsSController.TryCreateWorkOrder(Guid.NewGuid(), "recipe:bread", jobId, false));

        // With no flour, the order is still waiting after a one-second update.
        JobsServerManager.Update(TimeSpan.FromSeconds(1));
        Assert.Equal(WorkOrderStatus.MissingIngredients, job.WorkQueue.Single().LatestEvaluatedStatus);
        SimpleInventorySController.TryAddItemAmount(ServerGameState.Inventories[storage], "material:flour", 1, null, false, null, []);
        // With one flour in storage, the next second both takes it and starts the order, with
        // progress 1 from the baker's efficiency.
        JobsServerManager.Update(TimeSpan.FromSeconds(1));
        Assert.Equal((0, 1f, WorkOrderStatus.Executing), (ServerGameState.Inventories[storage].GetItemCount("material:flour"), job.WorkQueue.Single().CurrentProgress, job.WorkQueue.Single().LatestEvaluatedStatus));

        // 1 + 29 = 30 seconds of progress at 1 a second is enough to finish the bread: it lands in
        // the output, and the order leaves the queue.
        JobsServerManager.Update(TimeSpan.FromSeconds(29));
        Assert.Equal(1, ServerGameState.Inventories[output].GetItemCount("food:bread"));
        Assert.Empty(job.WorkQueue);
    }

    [Fact]
    public void AMarketsMerchantListsTheShopsUpToItsLevelInItsWindow()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        Guid jobId = default;
        TestServer.OnServer(() => jobId = StaffedJob("market:0", "maps/building_exteriors/market_1"));

        var job = Assert.IsType<GetJobResponse>(client.Get("job-get-and-listen-on-job", new GetJobMessage { JobId = jobId }));
        Assert.Equal("job:merchant", job.BaseId);
        // Its citizen begins the job at level 1: the first level's shops (a job with no level listed none).
        Assert.Contains("all:1", job.GetShopResponse!.ShopIds);
        // Every shop listed must be of merchant level exactly 1, so none above the citizen's level
        // gets in.
        Assert.All(job.GetShopResponse.ShopIds, shop => Assert.Equal(1, ShopDataBase.ShopDataMap[shop].MerchantLevel));
    }

    [Fact]
    public void AJobsWindowIsToldTheCitizenThatAnotherPlayerAssignsToItsSlotAndThatItHasNoneOnceUnassigned()
    {
        using var server = new TestServer();
        using var ann = new TestClient(server);
        using var bob = new TestClient(server);
        ann.LogIn();
        bob.LogIn();
        (Guid Workshop, Guid Slot, Guid Citizen) town = default;
        TestServer.OnServer(() =>
        {
            var (founded, workshop, slots) = TownTests.Town();
            town = (workshop, slots[0], TownTests.Citizen(founded).Id);
        });
        // Read from the slot directly: the slot's model points at the job that Ann's window
        // listens on.
        Guid jobId = ServerGameState.CitizenSlots[town.Slot].Model.AssociatedJobId!.Value;
        ann.Get("job-get-and-listen-on-job", new GetJobMessage { JobId = jobId });

        // Bob makes the change, and Ann, who is listening on the job, is told of it.
        bob.Send("town-assign-citizen-to-slot", new AssignCitizenToSlotMessage { CitizenId = town.Citizen, SlotId = town.Slot, BuildingId = town.Workshop });
        var changed = ann.WaitForMessage<JobChangedWithNewCitizenMessage>("job-changed-with-new-citizen");
        // The new citizen, the job update and the recipes update all refer to the same citizen and
        // job.
        Assert.Equal((town.Citizen, town.Citizen, jobId), (changed.NewCitizen.Id, changed.JobUpdateMessage.CitizenId, changed.JobRecipesUpdate.JobId));
        // The client registers the new citizen: it has none to register once the slot is empty.
        bob.Send("town-unassign-citizen-from-slot", new UnassignCitizenFromSlotMessage { CitizenId = town.Citizen, SlotId = town.Slot, BuildingId = town.Workshop });
        // After the unassign, Ann's next job update carries no citizen id.
        Assert.Null(ann.WaitForMessage<UpdateJobMessage>("job-update-job").CitizenId);
    }
}
