/*
 * Records which work recipes are unlocked, either for a job type everywhere or as extras for one
 * building, and tells the affected citizens' clients. Each unlock is a set insert, so a repeated
 * unlock stops early and sends nothing. Sending is also skipped when the caller asks for no
 * network traffic, or while the server is starting up.
 */
using System;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.ServerServices;
using Shared.Data;

namespace ObteRa.ServerManagers;

public static class WorkRecipesServerManager
{
    /// <summary>
    /// Unlocks a recipe for every job of the given base id. The first recipe for a job creates its
    /// set.
    /// </summary>
    public static void AddRecipe(string workRecipeId, string jobId, bool sendToNetwork)
    {
        if (ServerRunState.UnlockedJobRecipes.ContainsKey(jobId))
        {
            if (!ServerRunState.UnlockedJobRecipes[jobId].Add(workRecipeId))
            {
                // Already unlocked
                return;
            }
        }
        else
        {
            ServerRunState.UnlockedJobRecipes[jobId] = [workRecipeId];
        }
        
        if (!sendToNetwork)
            return;

        if (ServerTempState.ServerIsStartingUp)
            return;
        
        // Sends to all connected cities to take changes into account
        foreach ((Guid jobInstanceId, var job) in ServerGameState.Jobs)
        {
            if (job.BaseId == jobId &&
                job.CitizenId != null && 
                ServerGameState.TryGetCitizen(job.CitizenId.Value, out var result))
            {
                JobsServerService.Send_JobRecipesChanged(new UpdateJobRecipesMessage(jobInstanceId, result));
            }
        }
    }

    /// <summary>
    /// Unlocks a recipe as an extra for one building. The building must have a citizen slot for the
    /// job, but the recipe is stored per building and not per slot.
    /// </summary>
    public static void AddRecipeForSpecificBuilding(
        Guid buildingId, 
        string workRecipeId,
        string jobId,
        bool sendToNetwork)
    {
        // Building must exist
        if (!ServerGameState.TryGetBuilding(buildingId, out var building))
        {
            return;
        }

        // Find job among slots
        ObteRa.SimulationModels.CitizenSlotSimulationModel? citizenSlot = null;
        // The first slot whose job base id matches is used. If any slot id before it fails to
        // resolve, the whole call ends without a warning.
        foreach (var citizenSlotId in building.InstanceModel.CitizenSlots)
        {
            if (!ServerGameState.TryGetCitizenSlot(citizenSlotId, out var citizenSlot2))
            {
                return;
            }
            // It must match jobId
            if (citizenSlot2.Model.JobBaseId != jobId)
            {
                continue;
            }

            citizenSlot = citizenSlot2;
            break;
        }

        if (citizenSlot == null)
        {
            ServerWarningHelper.Warning($"{nameof(AddRecipeForSpecificBuilding)}: Tried adding work recipe ID {workRecipeId} to job {jobId} but the building does not have any slots matching the job.");
            return;
        }

        if (ServerRunState.BuildingExtraJobRecipes.TryGetValue(buildingId, out var unlockedJobRecipe))
        {
            // Does the building already work it?
            if (!unlockedJobRecipe.Add(workRecipeId))
            {
                // Already unlocked
                return;
            }
        }
        else
        {
            ServerRunState.BuildingExtraJobRecipes[buildingId] = [workRecipeId];
        }

        if (!sendToNetwork) return;

        if (ServerTempState.ServerIsStartingUp) return;

        // Only the job tied to the matching slot is notified, and only when that job exists and
        // has a citizen who can be found.
        if (citizenSlot.Model.AssociatedJobId == null)
            return;
        
        if (!ServerGameState.TryGetJob(citizenSlot.Model.AssociatedJobId.Value, out var job))
        {
            return;
        }

        if (job.CitizenId.HasValue && 
            ServerGameState.TryGetCitizen(job.CitizenId.Value, out var citizen))
        {
            JobsServerService.Send_JobRecipesChanged(new UpdateJobRecipesMessage(job.Id, citizen));
        }
    }
}
