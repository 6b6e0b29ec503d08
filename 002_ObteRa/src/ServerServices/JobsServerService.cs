using ObteRa.EventBus;
using ObteRa.InventoryActions;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.MessageModels.Jobs;
using ObteRa.Models.Job;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players ask of the towns' jobs (to look at one, queue and cancel its work orders), and
/// what they are told of them.
/// </summary>
public static class JobsServerService
{
    public static void Send_JobRecipesChanged(UpdateJobRecipesMessage message)
    {
        BaseServer.Instance.SendHostMessage("job-update-job-recipes", message, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// Tells the players that listen to the job who works it, its current order and its queue.
    /// </summary>
    public static void Send_UpdateJob(JobModel job)
    {
        SendToListeners(job.Id, "job-update-job", UpdateJobMessage(job));
    }

    private static UpdateJobMessage UpdateJobMessage(JobModel job) =>
        new() { Id = job.Id, CitizenId = job.CitizenId, CurrentWorkOrderId = job.CurrentWorkOrderId, WorkQueue = job.WorkQueue };

    /// <summary>
    /// Tells the players that listen to the job its new citizen, with the job and its recipes for
    /// that citizen; with none, the job and its recipes alone.
    /// </summary>
    public static void Send_JobCitizenChanged(JobModel job)
    {
        var citizen = job.CitizenId is { } citizenId ? ServerGameState.Citizens.GetValueOrDefault(citizenId) : null;
        var recipes = new UpdateJobRecipesMessage(job.Id, citizen);
        if (citizen == null)
        {
            Send_UpdateJob(job);
            SendToListeners(job.Id, "job-update-job-recipes", recipes);
            return;
        }

        SendToListeners(job.Id, "job-changed-with-new-citizen",
            new JobChangedWithNewCitizenMessage { JobUpdateMessage = UpdateJobMessage(job), JobRecipesUpdate = recipes, NewCitizen = GetCitizenResponse.FromCitizenModel(citizen) });
    }

    public static void Send_CancelWorkOrder(CancelWorkOrderMessage message) => SendToListeners(message.JobId, "job-cancel-work-order", message);

    public static void Send_WorkOrderFinished(WorkOrderFinishedMessage message) => SendToListeners(message.JobId, "job-finished-work-order", message);

    private static void SendToListeners(Guid jobId, string key, object message)
    {
        foreach (var peer in ServerRunState.JobsPlayerListeners.GetValueOrDefault(jobId) ?? [])
        {
            BaseServer.Instance.SendHostMessageToPeer(key, message, peer);
        }
    }

    /// <summary>
    /// A player opens a job's window: it is sent the job with what the window shows beside it, and
    /// hears of the job's changes, and of its building's resource storage's, until it stops.
    /// </summary>
    [EventBus("job-get-and-listen-on-job")]
    public static void OnReceive_GetAndListenOnJob(GetJobMessage message, EventBusArgs args)
    {
        if (!ServerGameState.TryGetJob(message.JobId, out var job))
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        var response = JobsServerManager.GetJobResponse(job);
        ServerState_JobsPlayerListenersController.AddListener(job.Id, args.Peer);
        if (response.GetResourceStorageAndAvailableStuff is { } storage)
        {
            ServerState_InternalResourceStoragePlayerListenersController.AddListener(storage.Model.Id, args.Peer);
        }

        BaseServer.Instance.SendGetResponseMessage(args, response);
    }

    [EventBus("job-unregister-listener-for-job")]
    public static void OnReceive_StopListeningOnJob(StopListeningOnJobMessage message, EventBusArgs args)
    {
        ServerState_JobsPlayerListenersController.RemoveListener(message.JobId, args.Peer);
        if (ServerGameState.Jobs.TryGetValue(message.JobId, out var job) && job.BuildingId is { } buildingId
            && ServerGameState.Buildings.TryGetValue(buildingId, out var building) && building.InstanceModel.ResourceStorageId is { } storageId)
        {
            ServerState_InternalResourceStoragePlayerListenersController.RemoveListener(storageId, args.Peer);
        }
    }

    /// <summary>
    /// A player queues a work order at a job, with the items it hands over for it (moved into the
    /// job's storage as its client moved them); a one-off order commits its recipe's ingredients.
    /// </summary>
    [EventBus("job-create-work-order")]
    public static void OnReceive_CreateWorkOrder(CreateWorkOrderMessage message, EventBusArgs args)
    {
        if (message.InventoryApplyManyDelta is { } delta)
        {
            ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta(delta.Actions, args.Peer);
        }

        if (!ServerGameState.TryGetJob(message.JobId, out var job))
        {
            return;
        }

        if (JobsSController.TryCreateWorkOrder(message.NewGuid, message.RecipeId, job.Id, message.RepeatingWorkOrder)
            && job.WorkQueue.Find(order => order.Id == message.NewGuid) is { IsRepeatingWorkOrder: false } order)
        {
            var recipe = Shared.Data.WorkRecipeDataBase.GetRecipeOrMissing(order.RecipeId);
            order.CommittedIngredients = new() { ItemIngredients = recipe.ItemIngredients, ResourceAmounts = recipe.ResourceAmounts, Money = recipe.MoneyCost ?? 0 };
        }

        Send_UpdateJob(job);
    }

    /// <summary>
    /// The order is flagged; the jobs' update takes it off the queue and tells the listeners.
    /// </summary>
    [EventBus("job-cancel-work-order")]
    public static void OnReceive_CancelWorkOrder(CancelWorkOrderMessage message)
    {
        JobsSController.FlagWorkOrderForRemoval(message);
    }
}
