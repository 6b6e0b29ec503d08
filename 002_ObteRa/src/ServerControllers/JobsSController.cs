using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.Models;
using ObteRa.Models.Citizen;
using ObteRa.Models.Job;
using ObteRa.Models.WorkOrders;
using Shared.Data;
using Shared.Data.DataModels;

namespace ObteRa.ServerControllers;

/// <summary>
/// Thrown when a job cannot be created from its base data.
/// </summary>
public class ServerJobException : Exception
{
    public ServerJobException(string s) : base(s)
    {
    }
}

public static class JobsSController
{
    public static void CreateJob(Guid newId, string jobBaseId, Guid? buildingId)
    {
        var job = JobDataBase.GetJobOrNull(jobBaseId);
        if(job == null) 
        {
            throw new ServerJobException("Couldn't find Job with base ID: " + jobBaseId);
        }

        // Dictionary.Add throws if newId is already used as a job id.
        ServerGameState.Jobs.Add(newId,
            JobModel.FromJobData(job, newId, buildingId)
            );      
    }

    public static void RemoveJob(Guid jobId) 
    {
        if(!ServerGameState.TryGetJob(jobId, out var job))
        {
            return;
        }

        ServerServices.ServerState_JobsPlayerListenersController.RemoveJob(jobId);
        ServerGameState.Jobs.Remove(jobId);
    }

    public static bool TryCreateWorkOrder(Guid newGuid, string recipeId, Guid jobId, bool isRepeating)
    {
        if (!ServerGameState.TryGetJob(jobId, out var job))
        {
            return false;
        }

        // Each job's queue holds at most 10 work orders.
        if(job.WorkQueue.Count >= 10)
        {
            ServerWarningHelper.Warning($"Work queue is full for job with ID {jobId}");
            return false;
        }

        if(job.CitizenId == null)
        {
            ServerWarningHelper.Warning($"Job doesn't have a citizen.");
            return false;
        }

        if (!ServerGameState.Citizens.TryGetValue(job.CitizenId.Value, out var _))
        {
            ServerWarningHelper.Warning($"Couldn't find citizen with ID: {job.CitizenId.Value}");
            return false;
        }

        var recipe = WorkRecipeDataBase.GetRecipeOrMissing(recipeId);

        //Disallow work orders producing non repeatable things if we already have them unlocked
        if(recipe.Output.Type == WorkOrderType.Reward && ServerGameState.UnlockedRewards.Contains(recipe.Output.CraftedId))
        {
            ServerWarningHelper.Warning($"{nameof(TryCreateWorkOrder)}: We got a request to do {recipe.Id} producing reward id {recipe.Output.CraftedId} but we already have it unlocked.");
            return false;
        }

        // An unrepeatable recipe asked for as repeating is still queued, but as a one-off.
        if(recipe.Unrepeatable & isRepeating)
        {
            ServerWarningHelper.Warning($"TryCreateWorkOrder: We got a request to do {recipe.Id} as a repeated work order but it is set as unrepeatable in the database.");
            isRepeating = false;
        }

        var workOrder = WorkOrderModel.FromRecipe(recipe);
        workOrder.IsRepeatingWorkOrder = isRepeating;
        workOrder.Id = newGuid;

        // Here the queue keeps at most one repeating order, and it stays last. One-off orders go
        // in before it, and a new repeating order with a different recipe replaces it and is
        // appended at the end.
        int findRepeating = job.WorkQueue.FindIndex((wo) => wo.IsRepeatingWorkOrder);

        if (findRepeating != -1)
        {
            if (workOrder.IsRepeatingWorkOrder)
            {
                if (workOrder.RecipeId == job.WorkQueue[findRepeating].RecipeId)
                {
                    return false; //Don't add a duplicate repeating work order
                }

                job.WorkQueue.RemoveAt(findRepeating);
                job.WorkQueue.Add(workOrder);
            }
            else
            {
                job.WorkQueue.Insert(findRepeating, workOrder);
            }
        }
        else
        {
            job.WorkQueue.Add(workOrder);
        }

        return true;
    }

    /// <summary>
    /// Other systems will actually search for job orders that are flagged with removal and do the removing
    /// This prevents a crash - Jobs call TryGetCurrentWorkOrderInQueue by enumerating the workOrders
    /// and if this would attempt to remove it then whilst it's being enumerated, it would just create
    /// a crash
    /// </summary>
    public static bool FlagWorkOrderForRemoval(MessageModels.Jobs.CancelWorkOrderMessage msg)
    {
        if (!ServerGameState.TryGetJob(msg.JobId, out var job))
        {
            return false;
        }

        //Locate the work order
        var wo = job.WorkQueue.Find((wo) => wo.Id == msg.WorkOrderId);

        if (wo == null)
        {
            ServerWarningHelper.Warning($"Couldn't find work order with ID: {msg.WorkOrderId} on Job with ID: {job.Id}");
            return false;
        }

        //Flag for removal, the main Jobs tick loop will take care of this
        wo.ShouldBeRemoved = true;
        return true;
    }

    public static bool SetUserSettings(Guid jobId, JobUserSettings jobUserSettings)
    {
        if (!ServerGameState.TryGetJob(jobId, out var job))
        {
            return false;
        }

        job.UserSettings = jobUserSettings;

        return true;
    }

    [EventBus("servergamestate-loaded", true, "server-bus")]
    static void OnServerGameStateLoaded(GameDescription gameDescription)
    {
        //Update Job Sources
        foreach (var job in ServerGameState.Jobs.Values)
        {
            // Sources are rebuilt from scratch after a load by matching on building id.
            job.InfrastructureSources = new List<SourceModel>();
            foreach (var source in ServerGameState.Sources.Values)
            {
                if (source.BuildingId == job.BuildingId)
                {
                    job.InfrastructureSources.Add(source);
                }
            }
        }
    }

    public static void SetOrderStatus(JobModel job, WorkOrderModel workOrder, WorkOrderStatus status)
    {
        //Null out the current order if we might be starting a new one
        if(job.CurrentWorkOrderId == workOrder.Id && status != WorkOrderStatus.Executing) //Don't null it out if we're still running it and could potentially come back!
        {
            job.CurrentWorkOrderId = null;
        }

        workOrder.LatestEvaluatedStatus = status;
    }
}
