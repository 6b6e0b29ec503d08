/*
 * Bridges the job system to the network. Outgoing calls either send messages or make
 * request-response gets on named routes. Methods tagged with EventBus attributes receive server
 * messages and pass them to JobsController and related controllers. Creating or cancelling a work
 * order also changes local state right after sending, while other job changes arrive only through
 * the incoming handlers.
 */
namespace Calratec.GameModels.Services;

using System;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Network;
using ObteRa.EventBus;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.MessageModels.Jobs;
using ObteRa.ServerServices;

public static class JobsService
{
    /// <summary>
    /// Returns the handler from NetworkManager.Get. onResponse gets the typed response, onError
    /// gets a byte code, and timeOut defaults to 3. SendStopListeningOnJob sends on the matching
    /// unregister route.
    /// </summary>
    public static GetResponseHandler GetAndListenOnJob(
        GetJobMessage msg,
        Action<GetJobResponse> onResponse,
        Action<byte>? onError = null,
        float timeOut = 3
    )
    {
        return NetworkManager.Get<GetJobResponse>(
            "job-get-and-listen-on-job",
            msg,
            onResponse,
            timeOut,
            onError
        );
    }

    public static void SendStopListeningOnJob(StopListeningOnJobMessage msg)
    {
        NetworkManager.SendMessage("job-unregister-listener-for-job", msg);
    }

    public static void SendCreateWorkOrder(CreateWorkOrderMessage createWorkOrderMessage)
    {
        NetworkManager.SendMessage("job-create-work-order", createWorkOrderMessage);

        // Adds the work order to local state straight after sending, without waiting for a server
        // reply.
        JobsController.SyncCreateWorkOrder(createWorkOrderMessage);
    }

    public static void SendCancelWorkOrder(CancelWorkOrderMessage msg)
    {
        NetworkManager.SendMessage("job-cancel-work-order", msg);
        // Reuses the incoming cancel handler, so a local cancel takes the same path as one pushed
        // by the server.
        OnReceive_CancelWorkOrder(msg);
    }

    public static void SendCraftFurnitureMessage(
        GetTryCraftFurnitureMessage msg,
        Action<GetTryCraftFurnitureResponse> onSuccess,
        Action<byte> onError
    )
    {
        // The timeout is fixed at 1 and the returned handler is discarded.
        NetworkManager.Get<GetTryCraftFurnitureResponse>(
            "try-get-craft-furniture",
            msg,
            onSuccess,
            1,
            onError
        );
    }

    [EventBus("job-update-job")]
    static void OnReceive_UpdateJob(UpdateJobMessage msg)
    {
        JobsController.SyncUpdateJob(msg);
    }

    [EventBus("job-changed-with-new-citizen")]
    static void OnReceive_JobChangedWithNewCitizen(JobChangedWithNewCitizenMessage msg)
    {
        // One message carries three updates, applied in order: the citizen first, then the job,
        // then the recipes through their handler so any reward unlock is handled too.
        CitizenController.SyncRegisterOrUpdateActiveCitizen(msg.NewCitizen);
        JobsController.SyncUpdateJob(msg.JobUpdateMessage);
        OnReceive_UpdateJobRecipes(msg.JobRecipesUpdate);
    }

    [EventBus("job-update-job-recipes")]
    static void OnReceive_UpdateJobRecipes(UpdateJobRecipesMessage msg)
    {
        // The reward unlock is optional and, when present, is handled before the recipes are
        // synced.
        if (msg.RewardWasUnlockedMessage != null)
        {
            RewardService.OnReceive_RewardWasUnlocked(msg.RewardWasUnlockedMessage);
        }
        JobsController.SyncUpdateJobRecipes(msg);
    }

    [EventBus("job-cancel-work-order")]
    static void OnReceive_CancelWorkOrder(CancelWorkOrderMessage msg)
    {
        JobsController.SyncCancelWorkOrder(msg);
    }

    [EventBus("job-update-job-user-settings")]
    public static void OnReceive_UpdateJobUserSettings(UpdateJobUserSettingsMessage msg)
    {
        JobsController.SetUserSettings(msg.Id, msg.UserSettings);
    }

    [EventBus("job-finished-work-order")]
    static void OnReceive_JobFinishedWorkOrder(WorkOrderFinishedMessage msg)
    {
        JobsController.SyncJobFinishedWOrkOrder(msg);
        // Storage updates are optional; the finished work order is synced either way.
        if (msg.StorageUpdates != null)
        {
            InternalResourceStorageController.UpdateActiveStorages(msg.StorageUpdates);
        }
    }
}
