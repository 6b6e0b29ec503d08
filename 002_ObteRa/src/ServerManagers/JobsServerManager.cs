using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.MessageModels.Jobs;
using ObteRa.Models;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using ObteRa.Models.Job;
using ObteRa.Models.WorkOrders;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

/// <summary>
/// The towns' jobs at work, and what a job's window is sent of one.
/// </summary>
public static class JobsServerManager
{
    /// <summary>
    /// The job as its window shows it: its shops and recipe groups, its citizen, its building's
    /// output and storage inventories and resource storage (with what the building can draw on),
    /// its sources and its queue.
    /// </summary>
    public static GetJobResponse GetJobResponse(JobModel job)
    {
        var building = Building(job);
        var citizen = job.CitizenId is { } citizenId ? ServerGameState.Citizens.GetValueOrDefault(citizenId) : null;
        var recipes = new UpdateJobRecipesMessage(job.Id, citizen);
        var available = building != null ? LogisticsServerManager_Requesting.GetAvailableStuff(building, true, true) : default;
        var output = Inventory(building?.OutputInventoryId);
        var storage = Inventory(building?.StorageInventoryId);
        var resources = ResourceStorage(building?.ResourceStorageId);
        return new GetJobResponse
        {
            Id = job.Id, BaseId = job.BaseId, BuildingId = job.BuildingId, CitizenId = job.CitizenId, CurrentWorkOrderId = job.CurrentWorkOrderId,
            UserSettings = job.UserSettings,
            GetShopResponse = new GetShopResponse { ShopIds = recipes.Shops },
            GetWorkRecipeGroupsResponse = new GetWorkRecipeGroupsResponse { WorkRecipeGroupIds = recipes.WorkRecipeGroupIds, UnlockedWorkRecipeIds = recipes.UnlockedWorkRecipeIds },
            GetCitizenResponse = citizen != null ? GetCitizenResponse.FromCitizenModel(citizen) : null,
            GetOutputInventoryResponse = output != null ? new GetSimpleInventoryResponse { Model = output } : null,
            GetStorageInventoryAndAvailableStuff = storage != null ? new GetInventoryAndAvailableStuffResponse { Model = storage, AvailableItemIds = available.Items } : null,
            GetResourceStorageAndAvailableStuff = resources != null ? new GetResourceStorageAndAvailableStuffResponse { Model = resources, AvailableResources = available.Resources } : null,
            GetSourcesResponse = new GetSourcesResponse { InfrastructureSources = job.InfrastructureSources },
            GetWorkQueueResponse = new GetWorkQueueResponse { WorkQueue = job.WorkQueue },
        };
    }

    /// <summary>
    /// Each update: the orders flagged for removal leave their job's queue, and the citizen of a
    /// job works its order: the one it works, or one finished that waits for room, or else the
    /// first of the queue whose ingredients its building holds (asked for along its requesting
    /// connections when short), which it takes. The order grows by the citizen's job progress tick
    /// each second up to the recipe's progress, then puts its output into the building (a one-off
    /// leaves the queue, a repeating one starts over). The listeners hear of each change of status.
    /// </summary>
    public static void Update(TimeSpan elapsed)
    {
        foreach (var job in ServerGameState.Jobs.Values.ToArray())
        {
            foreach (var order in job.WorkQueue.Where(order => order.ShouldBeRemoved).ToList())
            {
                job.WorkQueue.Remove(order);
                JobsSController.SetOrderStatus(job, order, WorkOrderStatus.Ok);
                JobsServerService.Send_CancelWorkOrder(new CancelWorkOrderMessage { JobId = job.Id, WorkOrderId = order.Id });
            }

            if (job.CitizenId is { } citizenId && ServerGameState.Citizens.TryGetValue(citizenId, out var citizen) && Building(job) is { } building)
            {
                Work(job, citizen, building, (float)elapsed.TotalSeconds);
            }
        }
    }

    private static void Work(JobModel job, CitizenModel citizen, BuildingInstanceModel building, float seconds)
    {
        var order = job.WorkQueue.Find(order => order.Id == job.CurrentWorkOrderId || order.LatestEvaluatedStatus == WorkOrderStatus.OutputIsFull)
            ?? job.WorkQueue.Find(order => TryStart(job, order, citizen, building));
        if (order == null)
        {
            return;
        }

        order.CurrentProgress = Math.Min(order.RequiredProgress, order.CurrentProgress + order.ProgressVelocity * seconds);
        if (order.CurrentProgress < order.RequiredProgress)
        {
            return;
        }

        if (!TryPutOutput(WorkRecipeDataBase.GetRecipeOrMissing(order.RecipeId).Output, building))
        {
            SetStatus(job, order, WorkOrderStatus.OutputIsFull);
            return;
        }

        JobsServerService.Send_WorkOrderFinished(new WorkOrderFinishedMessage { JobId = job.Id, WorkOrderId = order.Id, RecipeId = order.RecipeId, QualityValue = order.QualityValue });
        order.CurrentProgress = 0;
        if (!order.IsRepeatingWorkOrder)
        {
            job.WorkQueue.Remove(order);
        }

        SetStatus(job, order, WorkOrderStatus.Ok);
    }

    private static bool TryStart(JobModel job, WorkOrderModel order, CitizenModel citizen, BuildingInstanceModel building)
    {
        if (!TryTakeIngredients(WorkRecipeDataBase.GetRecipeOrMissing(order.RecipeId), building))
        {
            SetStatus(job, order, WorkOrderStatus.MissingIngredients);
            return false;
        }

        order.CommittedIngredients = new() { ItemIngredients = [], ResourceAmounts = [] };
        job.CurrentWorkOrderId = order.Id;
        order.ProgressVelocity = citizen.CitizenStats.GetJobProgressTick();
        SetStatus(job, order, WorkOrderStatus.Executing);
        return true;
    }

    /// <summary>
    /// The listeners hear of the job when the order's status changes.
    /// </summary>
    private static void SetStatus(JobModel job, WorkOrderModel order, WorkOrderStatus status)
    {
        if (order.LatestEvaluatedStatus == status)
        {
            return;
        }

        JobsSController.SetOrderStatus(job, order, status);
        JobsServerService.Send_UpdateJob(job);
    }

    private static bool TryTakeIngredients(WorkRecipeModel recipe, BuildingInstanceModel building)
    {
        var inventory = Inventory(building.StorageInventoryId);
        var storage = ResourceStorage(building.ResourceStorageId);
        var shortItems = recipe.ItemIngredients.Select(item => new ItemAmount(item.ItemId, item.Amount - (inventory?.GetItemCount(item.ItemId) ?? 0))).Where(item => item.Amount > 0).ToArray();
        var shortResources = recipe.ResourceAmounts.Select(resource => new ResourceAmount(resource.ResourceId, resource.Amount - (storage?.GetResourceAmount(resource.ResourceId) ?? 0)))
            .Where(resource => resource.Amount > 0).ToArray();
        if (shortItems.Length + shortResources.Length > 0)
        {
            LogisticsServerManager_Requesting.Unsafe_TryRequestIngredients(inventory, storage, building.Id, building.InputConnectionIds, shortItems, shortResources, 0, true);
            return false;
        }

        var slots = new HashSet<int>();
        foreach (var item in recipe.ItemIngredients)
        {
            SimpleInventorySController.ExpendItemAmount(inventory!, item.ItemId, item.Amount, slots);
        }

        var resourceIds = new HashSet<string>();
        foreach (var resource in recipe.ResourceAmounts)
        {
            InternalResourceStorageSController.TryDepleteResource(storage!, resource.ResourceId, resource.Amount, resourceIds);
        }

        if (slots.Count > 0)
        {
            SimpleInventoryServerManager.OnInventoryChanged(inventory!.Id, slots);
        }

        if (resourceIds.Count > 0)
        {
            InternalResourceStorageServerService.Send_StorageChanged(new UpdateInternalResourceStorageChangedMessage
            {
                StorageId = storage!.Id,
                ResourceAmountsUpdates = resourceIds.Select(id => (id, storage.GetResourceAmount(id))).ToArray(),
            });
        }

        return true;
    }

    /// <summary>
    /// An item goes into the building's output (else storage) inventory, a resource into its output
    /// (else) resource storage, a reward is unlocked; false when there is no room.
    /// </summary>
    private static bool TryPutOutput(WorkOutputModel output, BuildingInstanceModel building)
    {
        switch (output.Type)
        {
            case WorkOrderType.Item:
                return Inventory(building.OutputInventoryId ?? building.StorageInventoryId) is { } inventory
                       && SimpleInventoryServerManager.TryAddItemAmount(inventory, output.CraftedId, output.Amount, null!, false, null);
            case WorkOrderType.Resource:
                if (ResourceStorage(building.OutputResourceStorageId ?? building.ResourceStorageId) is not { } storage
                    || InternalResourceStorageSController.TryAddToStorage(storage, output.CraftedId, output.Amount) is not { } change)
                {
                    return false;
                }

                InternalResourceStorageServerService.Send_StorageChanged(change);
                return true;
            case WorkOrderType.RewardUnlock:
                RewardsServerManager.UnlockReward(output.CraftedId, null, SyncStrategy.SendToAll);
                return true;
            default:
                return true;
        }
    }

    private static BuildingInstanceModel? Building(JobModel job) =>
        job.BuildingId is { } buildingId ? ServerGameState.Buildings.GetValueOrDefault(buildingId)?.InstanceModel : null;

    private static SharedInventoryModel? Inventory(Guid? id) => id is { } found ? ServerGameState.Inventories.GetValueOrDefault(found) : null;

    private static InternalResourceStorageModel? ResourceStorage(Guid? id) => id is { } found ? ServerGameState.InternalResourceStorages.GetValueOrDefault(found) : null;
}
