/*
 * Keeps the crafting jobs held in GameState in step with server messages, and checks and sends the
 * player's requests to queue work orders, craft furniture or cancel orders. Sync* methods change
 * GameState.ActiveJobs, a job's WorkOrders list or its recipe list, then raise static events
 * through the Invoke* helpers. Request methods check the job, its assigned citizen, the ten-order
 * queue limit, the citizen's level and the materials on hand. When a player inventory and the
 * job's storage inventory are both given, they build an inventory delta for the ingredients the
 * player must supply and send it with the message through JobsService. CanAffordWorkOrder runs the
 * same material test with no warnings and no side effects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Calratec.CandideUI;
using Calratec.CandideUI.JobUiNew;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models.Jobs;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.Text;
using Calratec.Toolkit;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Database;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Citizens.Jobs;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.Jobs;
using ObteRa.Models;
using ObteRa.Models.Job;
using ObteRa.Models.WorkOrders;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Data.Furniture;
using Shared.Inventory.DeltaModels;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Controllers;

public static class JobsController
{
    /// <summary>
    /// While true, the public Invoke* helpers return without raising their events;
    /// InvokeRecipesChanged does not check this flag, so JobRecipesChanged still fires.
    /// </summary>
    public static bool IgnoreEvents;

    /// <summary>
    /// Raised with the live Job after an update, and with a null job when the job leaves the state
    /// (SyncUnregisterJob, SyncFullGameState).
    /// </summary>
    public static event GameStateActiveJobsChanged? JobsChanged;
    public static event GameStateActiveJobsWorkOrdersChanged? WorkOrdersChanged;
    public static event GameStateActiveJobFinishedOrder? JobFinishedOrder;
    public static event GameStateActiveJobRecipesChanged? JobRecipesChanged;

    public delegate void GameStateActiveJobsChanged(GameStateActiveJobsChangedArgs args);
    public delegate void GameStateActiveJobsWorkOrdersChanged(GameStateActiveJobsWorkOrdersChangedArgs args);
    public delegate void GameStateActiveJobFinishedOrder(GameStateActiveJobFinishedOrderArgs args);
    public delegate void GameStateActiveJobRecipesChanged(GameStateJobRecipesChangedArgs args);

    /// <summary>
    /// Takes the event id from the job's own model id, so listeners can key on the same Guid that
    /// GameState.ActiveJobs uses.
    /// </summary>
    public static void InvokeJobsChanged(Job job)
    {
        InvokeJobsChanged(job.Model.Id, job);
    }

    /// <summary>
    /// A null job tells listeners that the job with this id has been removed; callers pass null
    /// only after or while dropping the job.
    /// </summary>
    public static void InvokeJobsChanged(Guid id, Job? job)
    {
        if (!IgnoreEvents)
        {
            JobsChanged?.Invoke(new GameStateActiveJobsChangedArgs(id, job));
        }
    }

    /// <summary>
    /// SyncJobFinishedWOrkOrder passes the job's own WorkOrders list here, so listeners receive
    /// that list itself and not a snapshot.
    /// </summary>
    public static void InvokeWorkOrdersChanged(Guid jobId, List<WorkOrder>? workOrders)
    {
        if (!IgnoreEvents)
        {
            WorkOrdersChanged?.Invoke(new GameStateActiveJobsWorkOrdersChangedArgs(jobId, workOrders));
        }
    }

    public static void InvokeJobFinishedOrder(Guid jobId, string recipeId)
    {
        if (!IgnoreEvents)
        {
            JobFinishedOrder?.Invoke(new GameStateActiveJobFinishedOrderArgs(jobId, recipeId));
        }
    }

    /// <summary>
    /// Item ingredients are counted as character inventory plus storage inventory minus items
    /// reserved by queued orders, and resources as AvailableResources minus reserved resources. A
    /// recipe with neither kind passes even when every state argument is null. Example: a recipe
    /// needs 3 planks, storage holds 4, the character holds 1 and 2 are reserved, so 4 + 1 - 2 = 3
    /// and the check passes.
    /// </summary>
    public static bool CanAffordWorkOrder(WorkRecipeModel workRecipe, SimpleInventory? characterInventory, JobInventoryStorageState? inventoryStorageState, JobOrdersState? jobOrdersState, JobResourceStorageState? resourceStorageState)
    {
        if (workRecipe.ItemIngredients.Length > 0)
        {
            // The storage state is required for any item recipe, even if the character inventory
            // alone could cover every ingredient.
            if (inventoryStorageState == null)
            {
                return false;       // Can't afford ingredient
            }

            ItemMaterialsAggregate allMaterialsAggr = new ItemMaterialsAggregate();
            // The reserved amounts go in as negative values first; the later inventory additions
            // are summed on top, so the order of these steps does not change the total.
            ItemMaterialsAggregate reservedMaterialsAggr = jobOrdersState?.GetReservedItemsAggregate();
            if (reservedMaterialsAggr != null)
            {
                foreach (var (itemId, amount) in reservedMaterialsAggr.MaterialAmounts)
                {
                    allMaterialsAggr.AddMaterialAmount(itemId, -amount);
                }
            }

            if (characterInventory != null)
            {
                allMaterialsAggr.AddMaterialAmounts(characterInventory.Model.ToItemAmountsDictionary());
            }

            // When the storage inventory is not active in GameState, only the character inventory
            // (less reservations) counts toward the total.
            if (GameState.TryGetActiveInventory(inventoryStorageState.InventoryId, out SimpleInventory? sourceInventory))
            {
                allMaterialsAggr.AddMaterialAmounts(sourceInventory.Model.ToItemAmountsDictionary());
            }

            foreach (ItemAmount materialRequirement in workRecipe.ItemIngredients)
            {
                int amount;
                // An ingredient missing from every source has no entry in the aggregate, so
                // TryGetValue fails and the check returns false.
                if (!allMaterialsAggr.MaterialAmounts.TryGetValue(materialRequirement.ItemId, out amount) || amount < materialRequirement.Amount)
                {
                    return false;
                }
            }
        }

        if (workRecipe.ResourceAmounts.Length > 0)
        {
            if (resourceStorageState == null)
            {
                return false;
            }

            // Resources come only from the internal resource storage; the character inventory
            // plays no part on this side.
            ConstructionMaterialsAggregate allMaterialsAggr = new ConstructionMaterialsAggregate();
            allMaterialsAggr.AddMaterialAmounts(resourceStorageState.AvailableResources);
            ConstructionMaterialsAggregate reservedMaterialsAggr = jobOrdersState?.GetReservedResourceAggregate();
            if (reservedMaterialsAggr != null)
            {
                foreach (var (resourceId, amount) in reservedMaterialsAggr.MaterialAmounts)
                {
                    allMaterialsAggr.AddMaterialAmount(resourceId, -amount);
                }
            }

            foreach (ResourceAmount materialRequirement in workRecipe.ResourceAmounts)
            {
                int amount;
                if (!allMaterialsAggr.MaterialAmounts.TryGetValue(materialRequirement.ResourceId, out amount) || amount < materialRequirement.Amount)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The local work order list is not changed here; only SyncCreateWorkOrder adds orders. Checks
    /// run in a fixed order and the first failure returns false, most of them with a player
    /// warning. Repeating orders are sent without any material check or delta. One-off orders go
    /// through the item split and the resource check before the message is sent.
    /// </summary>
    public static bool MakeWorkOrder(Guid jobId, string recipeId, Guid? playerInventoryId, Guid? storageInventoryId, Guid? internalResourceStorage, bool repeat, JobOrdersState? jobOrdersState, JobResourceStorageState? resourceStorageState)
    {
        // Validate the preconditions and gather the necessary variables
        if (!GameState.TryGetActiveJob(jobId, out Job job))
        {
            return false;
        }

        // A given storage id must be the job's own storage inventory. Passing null skips this
        // test, but an item recipe then fails at the check that both inventories are present.
        if (storageInventoryId.HasValue && storageInventoryId != job.StorageInventoryId)
        {
            WarningHelper.Warning($"Storage inventory with id {storageInventoryId} doesn't exist on job with ID {job.Model.Id}");
            return false;
        }

        // Same ten-order limit as CheckCanPerformFurnitureCraft and SyncCreateWorkOrder; the full
        // queue, repeating order included, counts toward it.
        if (job.WorkOrders.Count >= 10)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_WorkQueueFull"));
            return false;
        }

        // The citizen must be assigned and active in GameState, because its job experience
        // supplies the level check below.
        if (!job.Model.CitizenId.HasValue || !GameState.TryGetActiveCitizen(job.Model.CitizenId.Value, out Citizen? citizen))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Job_NoCitizenAssigned"));
            return false;
        }
        
        WorkRecipeModel? recipeOrNull = WorkRecipeDataBase.GetRecipeOrNull(recipeId);
        if (recipeOrNull == null)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Ui_Error"));
            WarningHelper.Warning("Failed to find work recipe with ID: " + recipeId);
            return false;
        }
        WorkRecipeModel recipe = recipeOrNull;

        // An Unrepeatable recipe asked for as repeating is turned into a one-off order and goes on
        // through the material checks.
        if (recipe.Unrepeatable && repeat)
        {
            repeat = false;
        }
        // The level comes from the citizen's experience entry for its CurrentJob, compared against
        // the recipe's LevelRequirement.
        if (citizen.Model.JobExperience[citizen.Model.CurrentJob].Level < recipe.LevelRequirement)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Job_CitizenLevelTooLow"));
            return false;
        }

        // A second repeating order for the same recipe is refused without a warning. A repeating
        // order for another recipe is sent, and SyncCreateWorkOrder then swaps out the old one.
        if (repeat)
        {
            // If a repeating work order for this recipe already exists, abort
            if (job.WorkOrders.Exists(wo => wo.Model.RecipeId == recipe.Id && wo.Model.IsRepeatingWorkOrder))
            {
                return false;
            }
            JobsService.SendCreateWorkOrder(new CreateWorkOrderMessage
            {
                JobId = job.Model.Id,
                InventoryApplyManyDelta = null,
                NewGuid = Guid.NewGuid(),
                RecipeId = recipe.Id,
                RepeatingWorkOrder = true
            });
            PlayWorkOrderSound(job.Model.BaseId);
            return true;
        }
        
        SimpleInventory? playerInventory = null;
        SimpleInventory? workshopInventory = null;
        if (playerInventoryId.HasValue)
        {
            GameState.TryGetActiveInventory(playerInventoryId.Value, out playerInventory);
        }
        if (storageInventoryId.HasValue)
        {
            GameState.TryGetActiveInventory(storageInventoryId.Value, out workshopInventory);
        }

        bool sendDeltaInventoryAction = false;
        DeltaComplexResult deltaResult = default;

        // Each ingredient is taken from storage first and the rest from the player. Example: 5 ore
        // needed, storage holds 6 with 4 committed by one-off orders, so 2 come from storage and 3
        // from the player; a player holding only 2 leaves 1 short, which gives the warning and
        // returns false.
        if (recipe.ItemIngredients is { Length: > 0 })
        {
            (string itemId, int amountFromStorage, int amountFromPlayer)[] actions = new (string, int, int)[recipe.ItemIngredients.Length];
            for (var index = 0; index < recipe.ItemIngredients.Length; index++)
            {
                ItemAmount materialMakeRequirement = recipe.ItemIngredients[index];
                actions[index].itemId = materialMakeRequirement.ItemId;

                int workshopInventoryCount = workshopInventory?.Model.GetItemCount(materialMakeRequirement.ItemId) ?? 0;

                // Remove the reserved amount from the total workshopInventoryCount
                int reserved = 0;
                foreach (WorkOrder workOrder in job.WorkOrders)
                {
                    // Only one-off orders count as holding items; CommittedIngredients of
                    // repeating orders are not subtracted.
                    if (!workOrder.Model.IsRepeatingWorkOrder)
                    {
                        foreach (ItemAmount ingredient in workOrder.Model.CommittedIngredients.ItemIngredients)
                        {
                            if (ingredient.ItemId == materialMakeRequirement.ItemId)
                            {
                                reserved += ingredient.Amount;
                            }
                        }
                    }
                }
                workshopInventoryCount -= reserved;

                // Without a storage inventory the storage share is 0, so the player must cover the
                // whole amount.
                actions[index].amountFromStorage = workshopInventory != null ? Math.Min(workshopInventoryCount, materialMakeRequirement.Amount) : 0;
                int remainingRequirement = materialMakeRequirement.Amount - actions[index].amountFromStorage;
                if (remainingRequirement > 0)
                {
                    if (playerInventory != null)
                    {
                        actions[index].amountFromPlayer = Math.Min(playerInventory.Model.GetItemCount(materialMakeRequirement.ItemId), remainingRequirement);
                        remainingRequirement -= actions[index].amountFromPlayer;
                    }
                    if (remainingRequirement > 0)
                    {
                        PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
                        return false;
                    }
                }
                else
                {
                    actions[index].amountFromPlayer = 0;
                }
            }

            // Both inventories are needed to build the delta even when the player gives nothing,
            // and this return comes with no player warning.
            if (playerInventory == null || workshopInventory == null)
            {
                return false;
            }

            List<ItemAmount> transferTo = new List<ItemAmount>();

            // Only nonzero player shares go into the transfer; storage shares are already where
            // the job uses them and need no move.
            foreach ((string itemId, int amountFromStorage, int amountFromPlayer) tuple in actions)
            {
                if (tuple.amountFromPlayer < 0)
                {
                    // A negative player share throws instead of returning false.
                    throw new IxbelioDevelopmentException("Wtf happened here!?");
                }
                if (tuple.amountFromPlayer != 0)
                {
                    transferTo.Add(new ItemAmount
                    {
                        Amount = tuple.amountFromPlayer,
                        ItemId = tuple.itemId,
                    });
                }
            }

            // Only the delta's Actions are sent on; a non-success result returns before any
            // message goes out.
            deltaResult = SimpleInventoryManager.MoveItemsFromInventoryToInventory(playerInventory, workshopInventory, transferTo, false);
            if (deltaResult.Result != InventoryResult.Success)
            {
                return false;
            }

            sendDeltaInventoryAction = true;
        }

        // This resource check matches CanAffordWorkOrder, but it gives the player a warning and
        // also requires jobOrdersState.
        if (recipe.ResourceAmounts is { Length: > 0 })
        {
            if (jobOrdersState == null)
            {
                return false;
            }
            if (resourceStorageState == null)
            {
                return false;
            }

            ConstructionMaterialsAggregate allMaterialsAggr = new ConstructionMaterialsAggregate();
            allMaterialsAggr.AddMaterialAmounts(resourceStorageState.AvailableResources);
            ConstructionMaterialsAggregate reservedMaterialsAggr = jobOrdersState?.GetReservedResourceAggregate();
            if (reservedMaterialsAggr != null)
            {
                foreach (var (resourceId, amount) in reservedMaterialsAggr.MaterialAmounts)
                {
                    allMaterialsAggr.AddMaterialAmount(resourceId, -amount);
                }
            }

            foreach (ResourceAmount materialRequirement in recipe.ResourceAmounts)
            {
                int amount;
                if (!allMaterialsAggr.MaterialAmounts.TryGetValue(materialRequirement.ResourceId, out amount) || amount < materialRequirement.Amount)
                {
                    PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
                    return false;
                }
            }
        }

        // The inventory delta is attached only when the item step ran; a recipe with only
        // resources sends a null delta.
        CreateWorkOrderMessage msg = new CreateWorkOrderMessage
        {
            JobId = job.Model.Id,
            NewGuid = Guid.NewGuid(),
            RecipeId = recipe.Id,
            RepeatingWorkOrder = false,
            InventoryApplyManyDelta = sendDeltaInventoryAction ? new InventoryApplyManyDeltaMessage
            {
                Actions = deltaResult.Actions
            } : null
        };
        
        // The sound plays after the send, without waiting for any answer from the server.
        JobsService.SendCreateWorkOrder(msg);
        PlayWorkOrderSound(job.Model.BaseId);
        return true;
    }

    /// <summary>
    /// Runs CheckCanPerformFurnitureCraft and sends nothing when it fails. On success it attaches
    /// the delta, if one was built, and hands onSuccess and onError to JobsService, which receives
    /// the server's reply.
    /// </summary>
    public static bool MakeFurnitureCraft(Guid jobId, string furnitureId, Guid? playerInventoryId, Guid? storageInventoryId, Guid? internalResourceStorage, JobOrdersState? jobOrdersState, JobResourceStorageState? resourceStorageState, Action<GetTryCraftFurnitureResponse> onSuccess, Action<byte> onError)
    {
        if (!CheckCanPerformFurnitureCraft(jobId, furnitureId, playerInventoryId, storageInventoryId, jobOrdersState, resourceStorageState, out Job? job, out bool sendDeltaResult, out DeltaComplexResult deltaResult))
        {
            return false;
        }
        
        GetTryCraftFurnitureMessage msg = new GetTryCraftFurnitureMessage
        {
            JobId = job.Model.Id,
            FurnitureId = furnitureId,
            InventoryApplyManyDelta = sendDeltaResult ? new InventoryApplyManyDeltaMessage
            {
                Actions = deltaResult.Actions
            } : null
        };
        
        JobsService.SendCraftFurnitureMessage(msg, onSuccess, onError);
        return true;
    }
    
    /// <summary>
    /// Follows the same checks as a one-off MakeWorkOrder, but takes the recipe from
    /// FurnitureDataBase and has no repeat handling. The out values are reset at entry, and a false
    /// return after the item step can still carry a filled deltaResult or a true sendDeltaResult,
    /// so callers read them only when the method returns true; job is then non-null.
    /// </summary>
    public static bool CheckCanPerformFurnitureCraft(Guid jobId, string furnitureId, Guid? playerInventoryId, Guid? storageInventoryId, JobOrdersState? jobOrdersState, JobResourceStorageState? resourceStorageState, [NotNullWhen(true)] out Job? job, out bool sendDeltaResult, out DeltaComplexResult deltaResult)
    {
        sendDeltaResult = false;
        deltaResult = default;
        
        if (!GameState.TryGetActiveJob(jobId, out job))
        {
            sendDeltaResult = false;
            return false;
        }

        // An unknown furniture id returns false with no player warning.
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out FurnitureData? furnitureData))
        {
            sendDeltaResult = false;
            return false;
        }
        
        if (storageInventoryId.HasValue && storageInventoryId != job.StorageInventoryId)
        {
            WarningHelper.Warning($"Storage inventory with id {storageInventoryId} doesn't exist on job with ID {job.Model.Id}");
            sendDeltaResult = false;
            return false;
        }

        if (job.WorkOrders.Count >= 10)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_WorkQueueFull"));
            sendDeltaResult = false;
            return false;
        }

        if (!job.Model.CitizenId.HasValue || !GameState.TryGetActiveCitizen(job.Model.CitizenId.Value, out Citizen? citizen))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Job_NoCitizenAssigned"));
            sendDeltaResult = false;
            return false;
        }

        // Furniture data with no Recipe is reported to the player as a generic UI error.
        if (furnitureData.Recipe is not { } furnitureRecipe)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Ui_Error"));
            WarningHelper.Warning("Failed to find recipe for furniture with ID: " + furnitureId);
            sendDeltaResult = false;
            return false;
        }

        if (citizen.Model.JobExperience[citizen.Model.CurrentJob].Level < furnitureRecipe.LevelRequirement)
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Job_CitizenLevelTooLow"));
            sendDeltaResult = false;
            return false;
        }
        
        SimpleInventory? playerInventory = null;
        SimpleInventory? workshopInventory = null;
        if (playerInventoryId.HasValue)
        {
            GameState.TryGetActiveInventory(playerInventoryId.Value, out playerInventory);
        }
        if (storageInventoryId.HasValue)
        {
            GameState.TryGetActiveInventory(storageInventoryId.Value, out workshopInventory);
        }
        
        // The item split works as in MakeWorkOrder: storage first, less what one-off queued orders
        // have committed, then the player inventory.
        if (furnitureRecipe.ItemIngredients is { Length: > 0 })
        {
            (string itemId, int amountFromStorage, int amountFromPlayer)[] actions = new (string, int, int)[furnitureRecipe.ItemIngredients.Length];
            for (var index = 0; index < furnitureRecipe.ItemIngredients.Length; index++)
            {
                ItemAmount materialMakeRequirement = furnitureRecipe.ItemIngredients[index];
                actions[index].itemId = materialMakeRequirement.ItemId;

                int workshopInventoryCount = workshopInventory?.Model.GetItemCount(materialMakeRequirement.ItemId) ?? 0;

                // Remove the reserved amount from the total workshopInventoryCount
                int reserved = 0;
                foreach (WorkOrder workOrder in job.WorkOrders)
                {
                    if (!workOrder.Model.IsRepeatingWorkOrder)
                    {
                        foreach (ItemAmount ingredient in workOrder.Model.CommittedIngredients.ItemIngredients)
                        {
                            if (ingredient.ItemId == materialMakeRequirement.ItemId)
                            {
                                reserved += ingredient.Amount;
                            }
                        }
                    }
                }
                workshopInventoryCount -= reserved;

                actions[index].amountFromStorage = workshopInventory != null ? Math.Min(workshopInventoryCount, materialMakeRequirement.Amount) : 0;
                int remainingRequirement = materialMakeRequirement.Amount - actions[index].amountFromStorage;
                if (remainingRequirement > 0)
                {
                    if (playerInventory != null)
                    {
                        actions[index].amountFromPlayer = Math.Min(playerInventory.Model.GetItemCount(materialMakeRequirement.ItemId), remainingRequirement);
                        remainingRequirement -= actions[index].amountFromPlayer;
                    }
                    if (remainingRequirement > 0)
                    {
                        PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
                        return false;
                    }
                }
                else
                {
                    actions[index].amountFromPlayer = 0;
                }
            }

            if (playerInventory == null || workshopInventory == null)
            {
                return false;
            }

            List<ItemAmount> transferTo = new List<ItemAmount>();

            foreach ((string itemId, int amountFromStorage, int amountFromPlayer) tuple in actions)
            {
                if (tuple.amountFromPlayer < 0)
                {
                    throw new IxbelioDevelopmentException("Wtf happened here!?");
                }
                if (tuple.amountFromPlayer != 0)
                {
                    transferTo.Add(new ItemAmount
                    {
                        Amount = tuple.amountFromPlayer,
                        ItemId = tuple.itemId,
                    });
                }
            }

            deltaResult = SimpleInventoryManager.MoveItemsFromInventoryToInventory(playerInventory, workshopInventory, transferTo, false);
            if (deltaResult.Result != InventoryResult.Success)
            {
                return false;
            }

            sendDeltaResult = true;
        }

        // Here jobOrdersState may be null; nothing reserved is then subtracted, and only
        // AvailableResources is compared against the recipe.
        if (furnitureRecipe.ResourceAmounts is { Length: > 0 })
        {
            if (resourceStorageState == null)
            {
                return false;
            }

            ConstructionMaterialsAggregate allMaterialsAggr = new ConstructionMaterialsAggregate();
            allMaterialsAggr.AddMaterialAmounts(resourceStorageState.AvailableResources);
            ConstructionMaterialsAggregate reservedMaterialsAggr = jobOrdersState?.GetReservedResourceAggregate();
            if (reservedMaterialsAggr != null)
            {
                foreach (var (resourceId, amount) in reservedMaterialsAggr.MaterialAmounts)
                {
                    allMaterialsAggr.AddMaterialAmount(resourceId, -amount);
                }
            }

            foreach (ResourceAmount materialRequirement in furnitureRecipe.ResourceAmounts)
            {
                int amount;
                if (!allMaterialsAggr.MaterialAmounts.TryGetValue(materialRequirement.ResourceId, out amount) || amount < materialRequirement.Amount)
                {
                    PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NotEnoughMaterials"));
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Plays the general order-start event first, then at most one event picked by the job's base
    /// id. Null or unlisted ids hear only the general event.
    /// </summary>
    public static void PlayWorkOrderSound(string? jobBaseId)
    {
        SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_order_start", 1f, 1f);
        switch (jobBaseId)
        {
            case "job:blacksmith":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_blacksmith", 1f, 1f);
                break;
            case "job:carpenter":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_sawmill", 1f, 1f);
                break;
            case "job:leatherworker":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_leatherworker", 1f, 1f);
                break;
            case "job:digger":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_claypit", 1f, 1f);
                break;
            case "job:philosopher":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_university", 1f, 1f);
                break;
            case "job:potter":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_pottery", 1f, 1f);
                break;
            case "job:miner":
                SoundPlayer.PlayEventOneShot("event:/interface/Crafting/ui_crafting_quarry", 1f, 1f);
                break;
            case "job:lumberjack":
                SoundPlayer.PlayEventOneShot("event:/interface/crafting/ui_crafting_sawmill", 1f, 1f);
                break;
            case "job:sculptor":
                SoundPlayer.PlayEventOneShot("event:/interface/crafting/ui_crafting_quarry", 1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Keeps the citizen id from before the update so it can tell when the worker was cleared or
    /// replaced. It then unregisters the old citizen and raises JobsChanged. An unknown job returns
    /// null and raises no event.
    /// </summary>
    public static Job? SyncUpdateJob(UpdateJobMessage msg)
    {
        if (!GameState.TryGetActiveJob(msg.Id, out Job? existing))
        {
            return null;
        }

        Guid? previousCitizenId = existing.Model.CitizenId;
        existing.UpdateFromMessage(msg);

        if (previousCitizenId != null && (existing.Model.CitizenId == null || existing.Model.CitizenId != previousCitizenId))
        {
            // Citizen stopped working at this job!
            CitizenController.SyncUnregisterActiveCitizens(previousCitizenId.Value);
        }
        
        InvokeJobsChanged(existing);
        return existing;
    }

    /// <summary>
    /// Adds recipes to the list without clearing it: first every recipe in each group, then each
    /// separately unlocked id. A recipe with Unique output is left out once its CraftedId is in
    /// GameState.UnlockedRewards. The code does not check for duplicates, so an id found both in a
    /// group and in unlockedIds is added twice.
    /// </summary>
    private static void InsertRecipes(
        List<WorkRecipeModel> list, IReadOnlyCollection<string> groupIds, IEnumerable<string> unlockedIds)
    {
        foreach (string groupId in groupIds)
        {
            WorkRecipeGroupData group = WorkRecipeGroupDataBase.GetRecipesOrMissing(groupId);
            foreach (string recipeId in group.RecipeIds)
            {
                WorkRecipeModel workRecipe = WorkRecipeDataBase.GetRecipeOrMissing(recipeId);
                if (workRecipe.Output.Type != WorkOrderType.Unique ||
                    !GameState.UnlockedRewards.Contains(workRecipe.Output.CraftedId))
                {
                    list.Add(workRecipe);
                }
            }
        }

        foreach (string recipeId in unlockedIds)
        {
            WorkRecipeModel workRecipe = WorkRecipeDataBase.GetRecipeOrMissing(recipeId);
            if (workRecipe.Output.Type != WorkOrderType.Unique ||
                !GameState.UnlockedRewards.Contains(workRecipe.Output.CraftedId))
            {
                list.Add(workRecipe);
            }
        }
    }

    /// <summary>
    /// Builds the Job from the response and adds it to ActiveJobs before it registers the citizen,
    /// the inventories and the resource storage that the response carries. JobsChanged fires last,
    /// so listeners see those parts already in place.
    /// </summary>
    public static Job SyncRegisterActiveJob(GetJobResponse msg)
    {
        JobModel model = msg.ToJobModel();
        Job job = new Job(model);

        // Makes sure the recipe list exists before InsertRecipes adds to it.
        job.Recipes ??= new List<WorkRecipeModel>();
        if (msg.GetWorkRecipeGroupsResponse != null)
        {
            InsertRecipes(job.Recipes, msg.GetWorkRecipeGroupsResponse.WorkRecipeGroupIds, msg.GetWorkRecipeGroupsResponse.UnlockedWorkRecipeIds);
        }

        GameState.ActiveJobs.Add(model.Id, job);

        if (msg.GetCitizenResponse != null)
        {
            CitizenController.SyncRegisterOrUpdateActiveCitizen(msg.GetCitizenResponse);
        }
        
        if (msg.GetOutputInventoryResponse != null)
        {
            // Setting these ids is what lets MakeWorkOrder match a storage id to the job and lets
            // SyncUnregisterJob release both inventories later.
            job.OutputInventoryId = msg.GetOutputInventoryResponse.Model.Id;
            SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(msg.GetOutputInventoryResponse.Model);
        }

        if (msg.GetStorageInventoryAndAvailableStuff != null)
        {
            job.StorageInventoryId = msg.GetStorageInventoryAndAvailableStuff.Model.Id;
            SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(msg.GetStorageInventoryAndAvailableStuff.Model);
        }
        if (msg.GetResourceStorageAndAvailableStuff != null)
        {
            InternalResourceStorageController.RegisterOrUpdateActiveStorage(msg.GetResourceStorageAndAvailableStuff.Model, msg.BuildingId);
        }

        InvokeJobsChanged(job);
        return job;
    }

    /// <summary>
    /// Releases the job's output and storage inventories. The citizen is released only when
    /// stopListenOnCitizen is set. Then the job is removed and a removal event with a null job is
    /// raised. An unknown id does nothing.
    /// </summary>
    public static void SyncUnregisterJob(Guid jobId, bool stopListenOnCitizen = false)
    {
        if (!GameState.TryGetActiveJob(jobId, out Job? job))
        {
            return;
        }

        if (job.OutputInventoryId != null)
        {
            SimpleInventoryController.SyncUnregisterActiveInventory(job.OutputInventoryId.Value);
        }
        if (job.StorageInventoryId != null)
        {
            SimpleInventoryController.SyncUnregisterActiveInventory(job.StorageInventoryId.Value);
        }
        if (stopListenOnCitizen && job.Model.CitizenId.HasValue)
        {
            CitizenController.SyncUnregisterActiveCitizens(job.Model.CitizenId.Value);
        }

        GameState.ActiveJobs.Remove(jobId);
        InvokeJobsChanged(jobId, null);
    }

    /// <summary>
    /// Adds the order whose id is the message's NewGuid, so it matches the id the request was sent
    /// with. A full queue or an unknown job drops the message. The code keeps any repeating order
    /// after the one-off orders it adds. Example: with [A, B, R] where R repeats, a one-off C goes
    /// in at index 2 to give [A, B, C, R]; a repeating R2 of another recipe replaces R at the end,
    /// and a repeat of R's own recipe is ignored.
    /// </summary>
    public static void SyncCreateWorkOrder(CreateWorkOrderMessage createWorkOrderMessage)
    {
        if (!GameState.TryGetActiveJob(createWorkOrderMessage.JobId, out Job? job))
        {
            return;
        }

        if (job.WorkOrders.Count >= 10)
        {
            return;
        }

        WorkRecipeModel recipe = WorkRecipeDataBase.GetRecipeOrMissing(createWorkOrderMessage.RecipeId);
        WorkOrderModel workOrderModel = WorkOrderModel.FromRecipe(recipe);
        workOrderModel.IsRepeatingWorkOrder = createWorkOrderMessage.RepeatingWorkOrder;
        workOrderModel.Id = createWorkOrderMessage.NewGuid;

        // Replace the repeating work order if it exists
        int repeatingWorkOrdersCount = job.WorkOrders.FindIndex(wo => wo.Model.IsRepeatingWorkOrder);
        if (repeatingWorkOrdersCount != -1)
        {
            // Don't allow repeating an already repeating work order
            if (workOrderModel.IsRepeatingWorkOrder)
            {
                if (workOrderModel.RecipeId == job.WorkOrders[repeatingWorkOrdersCount].Model.RecipeId)
                {
                    return;
                }

                job.WorkOrders.RemoveAt(repeatingWorkOrdersCount);
                job.WorkOrders.Add(WorkOrder.FromModel(workOrderModel));
            }
            else
            {
                // Inserting at the repeating order's index moves that order one place back, so it
                // stays after the new one-off order.
                job.WorkOrders.Insert(repeatingWorkOrdersCount, WorkOrder.FromModel(workOrderModel));
            }
        }
        else
        {
            job.WorkOrders.Add(WorkOrder.FromModel(workOrderModel));
        }

        InvokeJobsChanged(job);
    }

    /// <summary>
    /// Raises a removal event for every active job before clearing the collection, so listeners can
    /// still look jobs up while handling the event. The model argument is not read here.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        foreach ((Guid id, Job job) in GameState.ActiveJobs)
        {
            InvokeJobsChanged(job.Model.Id, null);
        }
        GameState.ActiveJobs.Clear();
    }

    /// <summary>
    /// Clears the job's recipe list in place and refills it, so anyone holding the same list sees
    /// the change. JobRecipesChanged then gets the list together with the message's shop ids.
    /// </summary>
    public static void SyncUpdateJobRecipes(UpdateJobRecipesMessage msg)
    {
        if (!GameState.TryGetActiveJob(msg.JobId, out Job? job))
        {
            return;
        }

        job.Recipes.Clear();
        InsertRecipes(job.Recipes, msg.WorkRecipeGroupIds, msg.UnlockedWorkRecipeIds);
        InvokeRecipesChanged(job.Recipes, msg.Shops);
    }

    private static void InvokeRecipesChanged(IReadOnlyCollection<WorkRecipeModel> jobRecipes, IReadOnlyCollection<string> shops)
    {
        JobRecipesChanged?.Invoke(new GameStateJobRecipesChangedArgs(jobRecipes, shops));
    }

    /// <summary>
    /// Only sends the cancel request and returns true once it is sent. SyncCancelWorkOrder removes
    /// the order locally.
    /// </summary>
    public static bool RequestCancelWorkOrder(Guid jobId, Guid workOrderId)
    {
        if (!GameState.TryGetActiveJob(jobId, out Job? job))
        {
            return false;
        }
        JobsService.SendCancelWorkOrder(new CancelWorkOrderMessage
        {
            JobId = job.Model.Id,
            WorkOrderId = workOrderId,
        });
        return true;
    }

    /// <summary>
    /// Removes the order both from the model's WorkQueue and from the WorkOrders list. If it was
    /// the current order, CurrentWorkOrderId is also cleared. An unknown order id changes nothing
    /// and raises no event.
    /// </summary>
    public static void SyncCancelWorkOrder(CancelWorkOrderMessage msg)
    {
        if (!GameState.TryGetActiveJob(msg.JobId, out Job? job))
        {
            return;
        }

        WorkOrder? toBeRemoved = job.WorkOrders.Find(wo => wo.Model.Id == msg.WorkOrderId);
        if (toBeRemoved != null)
        {
            // Checked before either list is changed, while the order is still part of the job.
            bool wasCurrent = job.CurrentWorkOrder == toBeRemoved;
            job.Model.WorkQueue.RemoveAll(wo => wo.Id == toBeRemoved.Model.Id);
                
            job.WorkOrders.Remove(toBeRemoved);

            if (wasCurrent)
            {
                job.Model.CurrentWorkOrderId = null;
            }

            InvokeJobsChanged(job);
        }
    }

    /// <summary>
    /// Changes only the local model and raises JobsChanged; no message is sent from here.
    /// </summary>
    public static void SetUserSettings(Guid jobId, JobUserSettings settings)
    {
        if (!GameState.TryGetActiveJob(jobId, out Job? job))
        {
            return;
        }
        job.Model.UserSettings = settings;
        InvokeJobsChanged(job);
    }

    /// <summary>
    /// Marks the order finished by setting its progress to the required amount and stores the
    /// reported quality. The order stays in the list. WorkOrdersChanged is raised first and then
    /// JobFinishedOrder with the recipe id. An unknown job or work order is ignored.
    /// </summary>
    public static void SyncJobFinishedWOrkOrder(WorkOrderFinishedMessage msg)
    {
        if (!GameState.TryGetActiveJob(msg.JobId, out Job? job))
        {
            return;
        }

        if (!GameState.TryGetWorkOrderForJob(job, msg.WorkOrderId, out WorkOrder? workOrder))
        {
            return;
        }

        workOrder.Model.CurrentProgress = workOrder.Model.RequiredProgress;
        workOrder.Model.QualityValue = msg.QualityValue;

        InvokeWorkOrdersChanged(msg.JobId, job.WorkOrders);
        InvokeJobFinishedOrder(msg.JobId, msg.RecipeId);
    }
}
