/*
 * Keeps one static, UI-facing picture of a single job's window: its inventories, resource storage,
 * recipes, shops, furniture, citizen and work orders. Activate stores the job id, subscribes to
 * controller events and requests the job, and the response callback fills each section of the
 * state. Later controller events patch that state and raise the matching StateUpdated_* event.
 * Update counts down local deletion marks on work orders and periodically refetches available
 * resources. Deactivate unsubscribes, stops listening and clears everything, and State throws
 * whenever the context is not active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.MessageModels;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.MessageModels.Jobs;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.Models;
using ObteRa.Models.Citizen;
using ObteRa.ServerServices;
using Calratec.CalratecUI.Helpers;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Jobs;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.Database;
using Calratec.Multiplayer.Network;
using Calratec.Toolkit;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Data.Furniture;
using Shared.Inventory.DeltaModels;
using FurnitureData = Shared.Data.Furniture.FurnitureData;


namespace Calratec.CandideUI.JobUiNew;

public class JobUiContext
{
    /// <summary>
    /// Guards every public read of the shared state, so callers must call Activate first and must
    /// not use it after Deactivate.
    /// </summary>
    public static JobDisplayState State
    {
        get
        {
            if (_isActivated)
            {
                return _state;
            }
            throw new IxbelioDevelopmentException("Activate it before using JobUiContext");
        }
    }

    public static event EventHandler StateUpdated_JobFetched;
    public static event EventHandler StateUpdated_PlayerInventoryChanged;
    public static event EventHandler StateUpdated_StorageInventoryChanged;
    public static event EventHandler StateUpdated_OuputInventoryChanged;
    public static event EventHandler StateUpdated_ResourceStorageChanged;
    public static event EventHandler<bool> StateUpdated_CitizenChanged;
    public static event EventHandler StateUpdated_WorkOrdersChanged;
    public static event EventHandler StateUpdated_RecipesFurnitureShopChanged;
    public static event EventHandler StateUpdated_Error;

    /// <summary>
    /// The flag is set before State.Clear because the State getter throws while inactive. The job
    /// id is stored before UpdateCurrentJob because the request and every event filter read
    /// _state.JobId.
    /// </summary>
    public static void Activate(Guid jobId)
    {
        _isActivated = true;
        State.Clear();
        _workOrdersSetForDeletion.Clear();
        
        JobsController.WorkOrdersChanged += OnWorkOrdersChanged;
        JobsController.JobFinishedOrder += OnJobFinishedOrder;
        JobsController.JobRecipesChanged += OnJobRecipesChanged;
        InternalResourceStorageController.StorageChanged += OnResourceStorageChanged;
        SimpleInventoryController.InventoriesChanged += OnInventoriesChangedEvent;
        CitizenController.CitizensChanged += OnCitizensChanged;
        
        _state.JobId = jobId;
        UpdateCurrentJob();
    }
    
    /// <summary>
    /// A finished order on this job refetches the available resources and items for its building,
    /// and events for other jobs are ignored.
    /// </summary>
    private static void OnJobFinishedOrder(GameStateActiveJobFinishedOrderArgs args)
    {
        if (args.JobId != _state.JobId)
        {
            return;
        }
     
        FetchAvailableStuff();
    }

    /// <summary>
    /// The single state object is shared by every handler and callback here. Sections become null
    /// when the job lacks them, and the UI reads them through State.
    /// </summary>
    private static readonly JobDisplayState _state = new();

    /// <summary>
    /// Resetting the timer means the periodic refresh in Update next runs a full timer period after
    /// this call. The previous request handle is removed first so only the latest request is
    /// tracked. The request relies on _state.BuildingId, which is set only after a successful job
    /// response.
    /// </summary>
    private static void FetchAvailableStuff()
    {
        AvailableResourceTimer.Reset();
        _getAvailableStuffHandle?.Remove();
        _getAvailableStuffHandle = TradeRoutesService.GetAvailableStuffForTradingPost(new GetAvailableStuffForTradingPostRequest()
        {
            TradingPostBuildingId = _state.BuildingId,
            CheckInternalItems = false,
            CheckInternalResources = true,
        }, response =>
        {
            // Each section is updated only if it still exists when the response arrives, since it
            // may have been nulled in the meantime.
            if (_state.ResourceStorageState != null)
            {
                _state.ResourceStorageState.AvailableResources = response.AvailableResources;
                StateUpdated_ResourceStorageChanged?.Invoke(null, EventArgs.Empty);
            }

            if (_state.InventoryStorageState != null)
            {
                _state.InventoryStorageState.AvailableItemIds = response.AvailableItemIds;
                StateUpdated_StorageInventoryChanged?.Invoke(null, EventArgs.Empty);
            }
        }, b =>
        {
            // A failed fetch marks the whole window as errored instead of keeping stale
            // availability.
            _state.Error = true;
            StateUpdated_Error?.Invoke(null, EventArgs.Empty);
        }, 3f);
    }

    /// <summary>
    /// Hides planner recipes whose crafted id is already an unlocked reward. For example, a planner
    /// recipe crafting an id that GameState.UnlockedRewards contains is skipped, while the same id
    /// on a non-planner recipe is kept.
    /// </summary>
    private static bool SkipWorkRecipe(WorkRecipeModel recipe)
    {
        if (recipe.Output.Type == WorkOrderType.Planner && GameState.UnlockedRewards.Contains(recipe.Output.CraftedId))
        {
            return true;
        }
        
        return false;
    }

    private static GetResponseHandler? _getJobHandle;
    private static GetResponseHandler? _getAvailableStuffHandle;
    /// <summary>
    /// Sends the job request and builds every state section from its response. It also sets the
    /// player inventory section synchronously, so that section may exist before the job response
    /// arrives.
    /// </summary>
    private static void UpdateCurrentJob()
    {
        _getJobHandle?.Remove();
        _getJobHandle = JobsService.GetAndListenOnJob(new GetJobMessage() {JobId = _state.JobId}, response =>
        {
            // Without a building id nothing else is read or changed, and the window is put into
            // the error state.
            if (!response.BuildingId.HasValue)
            {
                _state.Error = true;
                StateUpdated_Error?.Invoke(null, EventArgs.Empty);
                return;
            }

            var baseId = response.BaseId;
            // These control flags decide which optional sections apply to this job type. Shop,
            // recipes, furniture and work orders all require their flag in addition to any
            // response data.
            var jControl = JobDataBase.GetJobOrMissing(baseId).UiJobControlFlags;
            if (response.GetOutputInventoryResponse == null)
            {
                _state.InventoryOutputState = null;
            }
            else
            {
                _state.InventoryOutputState = new JobInventoryOutputState()
                {
                    InventoryId = response.GetOutputInventoryResponse.Model.Id
                };
            }

            if (response.GetStorageInventoryAndAvailableStuff == null)
            {
                _state.InventoryStorageState = null;
            }
            else
            {
                _state.InventoryStorageState = new JobInventoryStorageState()
                {
                    InventoryId = response.GetStorageInventoryAndAvailableStuff.Model.Id,
                    AvailableItemIds = response.GetStorageInventoryAndAvailableStuff.AvailableItemIds
                };
            }

            if (response.GetResourceStorageAndAvailableStuff == null)
            {
                _state.ResourceStorageState = null;
            }
            else
            {
                _state.ResourceStorageState = new JobResourceStorageState()
                {
                    ResourceStorageId = response.GetResourceStorageAndAvailableStuff.Model.Id,
                    AvailableResources = response.GetResourceStorageAndAvailableStuff.AvailableResources
                };
            }
            
            // The shop section needs both shop data in the response and the HasShop flag,
            // otherwise it is null.
            if (response.GetShopResponse == null || !jControl.HasFlag(UiJobControls.HasShop))
            {
                _state.ShopState = null;
            }
            else
            {
                _state.ShopState = new JobShopState()
                {
                    Shops = response.GetShopResponse.ShopIds,
                    JobId = response.Id
                };
            }

            if (response.GetWorkRecipeGroupsResponse == null || !jControl.HasFlag(UiJobControls.HasRecipes))
            {
                _state.RecipesState = null;
            }
            else
            {
                // Recipes come from two sources: unlocked recipe ids and recipe groups. Both are
                // added to one dictionary by id. An id that appears in both sources is stored
                // once.
                _state.RecipesState = new JobRecipesState()
                {
                    Recipes = new Dictionary<string, WorkRecipeModel>(),
                    Filters = JobDisplayDataBase.GetDisplayDataOrNull(response.BaseId)?.Filters ?? new WorkRecipeFilter[]{WorkRecipeFilterHelper.AllPassFilter}
                };

                // Add throws if the unlocked list repeats an id, while the group loop below uses
                // the indexer and overwrites.
                foreach (var unlockedWorkRecipeId in response.GetWorkRecipeGroupsResponse.UnlockedWorkRecipeIds)
                {
                    var recipe = WorkRecipeDataBase.GetRecipeOrMissing(unlockedWorkRecipeId);
                    if (SkipWorkRecipe(recipe))
                    {
                        continue;
                    }
                    _state.RecipesState.Recipes.Add(unlockedWorkRecipeId, recipe);
                }

                foreach (var workRecipeGroupId in response.GetWorkRecipeGroupsResponse.WorkRecipeGroupIds)
                {
                    // An unknown group id only logs a warning, and the rest of the groups are
                    // still processed.
                    var xGroup = WorkRecipeGroupDataBase.GetRecipesOrNull(workRecipeGroupId);
                    if (xGroup == null)
                    {
                        DorleZa.Shared.Helpers.WarningHelper.Warning($"Work recipe group {workRecipeGroupId} doesn't exist");
                        continue;
                    }
                    
                    foreach (var xModel in xGroup.RecipeIds)
                    {
                        var recipe = WorkRecipeDataBase.GetRecipeOrMissing(xModel);
                        if (SkipWorkRecipe(recipe))
                        {
                            continue;
                        }
                        _state.RecipesState.Recipes[xModel] = recipe;
                    }
                }
            }

            if (!jControl.HasFlag(UiJobControls.Furniture))
            {
                _state.FurnitureState = null;
            }
            else
            {
                // Furniture shown is every furniture whose recipe targets this building's type id.
                // If the building is not in GameState.Buildings, FurnitureState keeps whatever
                // value it had before.
                if (GameState.Buildings.TryGetValue(response.BuildingId.Value, out var building))
                {
                    _state.FurnitureState = new JobFurnitureState()
                    {
                        Furnitures = FurnitureDataBase.DataMap.Values.Where(f => f.Recipe is { } recipe && recipe.BuildingTypeId == building.Model.BuildingTypeId)
                            .Select(f => f.Id).ToList()
                    };
                }
            }

            // When the response has no citizen, only the id is cleared and CitizenJobLevel keeps
            // its previous value.
            if (response.GetCitizenResponse == null)
            {
                _state.CitizenId = null;
            }
            else
            {
                _state.CitizenId = response.GetCitizenResponse.Id;

                if (!String.IsNullOrEmpty(response.GetCitizenResponse.CurrentJob) &&
                    response.GetCitizenResponse.JobExperience.TryGetValue(response.GetCitizenResponse.CurrentJob, out JobProgress? xProgress))
                {
                    // The level comes from the experience entry for the citizen's current job.
                    // With no current job, or no entry for it, the level falls back to 1.
                    _state.CitizenJobLevel = xProgress.Level;
                }
                else
                {
                    _state.CitizenJobLevel = 1;
                }
            }
            
            if (response.GetSourcesResponse == null)
            {
                _state.SourcesState = null;
            }
            else
            {
                _state.SourcesState = new JobSourcesState()
                {
                    Sources = response.GetSourcesResponse.InfrastructureSources
                };
            }
            
            if (response.GetWorkQueueResponse == null || !jControl.HasFlag(UiJobControls.WorkOrders))
            {
                _state.OrdersState = null;
            }
            else
            {
                var models = new List<WorkOrder>();
                _state.OrdersState = new JobOrdersState()
                {
                    CurrentWorkOrderId = response.CurrentWorkOrderId
                };
                // The server queue is converted to WorkOrder objects, and the pending-deletion map
                // is passed along so SetWorkOrders sees which orders are locally marked for
                // removal.
                foreach (var work in response.GetWorkQueueResponse.WorkQueue)
                {
                    models.Add(WorkOrder.FromModel(work));
                }
                _state.OrdersState.SetWorkOrders(models, _workOrdersSetForDeletion);
            }
            
            // The building id is assigned only after a valid response, and later calls to
            // FetchAvailableStuff use it.
            _state.BuildingId = response.BuildingId.Value;
            
            JobsController.SyncRegisterActiveJob(response);
            // Unsubscribing before subscribing keeps exactly one JobsChanged handler however many
            // times this callback runs.
            JobsController.JobsChanged -= OnJobChangedHandle;
            JobsController.JobsChanged += OnJobChangedHandle;
                
            // Raised last, so listeners see every section already updated.
            StateUpdated_JobFetched?.Invoke(null, EventArgs.Empty);
        }, b =>
        {
            WarningHelper.Warning("Failed to fetch job");
            State.Error = true;
            StateUpdated_Error?.Invoke(null, EventArgs.Empty);
        }, 3f);
        
        // The player inventory is taken from the local game state rather than the job response,
        // and a missing one only logs a warning.
        if (GameState.TryGetActiveInventory(GameState.LocalPlayer.Inventory.InventoryId, out var inventory) )
        {
            _state.PlayerInventoryState = new()
            {
                InventoryId = inventory.Model.Id,
            };
        }
        else
        {
            WarningHelper.Warning($"No active player inventory found");
        }
    }

    /// <summary>
    /// Unsubscribes all seven handlers, including JobsChanged, which is subscribed only inside the
    /// job response callback. Removing a handler that was never added has no effect on a C# event.
    /// </summary>
    public static void Deactivate()
    {
        JobsController.JobsChanged -= OnJobChangedHandle;
        JobsController.WorkOrdersChanged -= OnWorkOrdersChanged;
        JobsController.JobRecipesChanged -= OnJobRecipesChanged;
        InternalResourceStorageController.StorageChanged -= OnResourceStorageChanged;
        SimpleInventoryController.InventoriesChanged -= OnInventoriesChangedEvent;
        CitizenController.CitizensChanged -= OnCitizensChanged;
        JobsController.JobFinishedOrder -= OnJobFinishedOrder;
        
        // ResetGetters runs before State.Clear because it reads the job id and resource storage id
        // from the state. The active flag is cleared last because State.Clear goes through the
        // guarded getter.
        ResetGetters();
        State.Clear();
        _workOrdersSetForDeletion.Clear();
        _isActivated = false;
    }

    /// <summary>
    /// Replaces the recipe list with the event's recipes, after the same planner filtering. It
    /// creates the recipes section if it is missing, even when the job's control flags lacked
    /// HasRecipes at fetch time.
    /// </summary>
    private static void OnJobRecipesChanged(GameStateJobRecipesChangedArgs args)
    {
        if (!GameState.TryGetActiveJob(_state.JobId, out var job))
        {
            return;
        }
        
        // Filters fall back to a single pass-all filter when the job type has no display data, as
        // in the initial fetch.
        if (_state.RecipesState == null)
        {
            _state.RecipesState = new JobRecipesState()
            {
                Recipes = new Dictionary<string, WorkRecipeModel>(),
                Filters = JobDisplayDataBase.GetDisplayDataOrNull(job.Model.BaseId)?.Filters ?? new WorkRecipeFilter[]{WorkRecipeFilterHelper.AllPassFilter}
            };
        }
        
        _state.RecipesState.Recipes.Clear();
        foreach (var workRecipeModel in args.JobRecipes)
        {
            if (SkipWorkRecipe(workRecipeModel))
            {
                continue;
            }
            
            _state.RecipesState.Recipes[workRecipeModel.Id] = workRecipeModel;
        }
        // Shops are replaced only if a shop section already exists, so a job without HasShop never
        // gains one here.
        if (_state.ShopState != null)
        {
            _state.ShopState.Shops = args.Shops.ToList();
        }
        
        StateUpdated_RecipesFurnitureShopChanged?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// The bool sent with the event is true only when the citizen was removed and the id cleared.
    /// Otherwise the job level is refreshed from the citizen's model.
    /// </summary>
    private static void OnCitizensChanged(GameStateActiveCitizensChangedArgs args)
    {
        if (args.Id != _state.CitizenId)
        {
            return;
        }

        var setToNull = false;
        if (args.Citizen == null)
        {
            _state.CitizenId = null;
            setToNull = true;
        }
        else
        {
            var newLevel = args.Citizen.Model.GetCurrentJobLevel();
            _state.CitizenJobLevel = newLevel;
        }

        StateUpdated_CitizenChanged?.Invoke(null, setToNull);
    }

    /// <summary>
    /// Applies only to this job and only while it is still active with a work orders section. The
    /// current order id becomes null when the job has no current order.
    /// </summary>
    private static void OnWorkOrdersChanged(GameStateActiveJobsWorkOrdersChangedArgs args)
    {
        if (args.JobId != _state.JobId)
        {
            return;
        }

        if (GameState.TryGetActiveJob(args.JobId, out var job))
        {
            if (_state.OrdersState == null)
            {
                return;
            }
            _state.OrdersState.CurrentWorkOrderId = job.CurrentWorkOrder?.Model.Id;
            _state.OrdersState.SetWorkOrders(job.WorkOrders, _workOrdersSetForDeletion);
            StateUpdated_WorkOrdersChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A job removed from the game state (null Job) turns the window into the error state without
    /// touching other sections.
    /// </summary>
    private static void OnJobChangedHandle(GameStateActiveJobsChangedArgs args)
    {
        if (args.JobId != _state.JobId)
        {
            return;
        }
        
        if (args.Job == null)
        {
            _state.Error = true;
            StateUpdated_Error?.Invoke(null, EventArgs.Empty);
            return;
        }

        // The job's new citizen, registered before the job's update, becomes the window's.
        if (args.Job.Model.CitizenId is { } citizenId && citizenId != _state.CitizenId && GameState.ActiveCitizens.TryGetValue(citizenId, out var citizen))
        {
            // Assigning the id first lets OnCitizensChanged pass its id check and update the job
            // level for the new citizen.
            _state.CitizenId = citizenId;
            OnCitizensChanged(new GameStateActiveCitizensChangedArgs(citizenId, citizen));
        }

        if (_state.OrdersState != null)
        {
            _state.OrdersState.SetWorkOrders(args.Job.WorkOrders, _workOrdersSetForDeletion);
            _state.OrdersState.CurrentWorkOrderId = args.Job.CurrentWorkOrder?.Model.Id;
            StateUpdated_WorkOrdersChanged?.Invoke(null, EventArgs.Empty);
        }
        

        // Fires on every update of this job, whether or not recipes, furniture or shops changed.
        StateUpdated_RecipesFurnitureShopChanged?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Ignores storages other than this job's. A removed storage nulls the section, and the event
    /// still fires so the UI can react.
    /// </summary>
    private static void OnResourceStorageChanged(GameStateActiveInternalResourceStorageChangedArgs args)
    {
        if (_state.ResourceStorageState == null || _state.ResourceStorageState.ResourceStorageId != args.Id)
        {
            return;
        }

        if (args.Storage == null)
        {
            _state.ResourceStorageState = null;
        }
        StateUpdated_ResourceStorageChanged?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Each of the three inventory sections is checked separately. A removed inventory nulls only
    /// the matching section, and its own event is raised.
    /// </summary>
    private static void OnInventoriesChangedEvent(GameStateActiveInventoriesArgs args)
    {
        if (_state.InventoryStorageState?.InventoryId == args.InventoryId)
        {
            if (args.Inventory == null)
            {
                _state.InventoryStorageState = null;
            }
            
            StateUpdated_StorageInventoryChanged?.Invoke(null, EventArgs.Empty);
        }
        
        if (_state.InventoryOutputState?.InventoryId == args.InventoryId)
        {
            if (args.Inventory == null)
            {
                _state.InventoryOutputState = null;
            }
            
            StateUpdated_OuputInventoryChanged?.Invoke(null, EventArgs.Empty);
        }
        
        if (_state.PlayerInventoryState?.InventoryId == args.InventoryId)
        {
            if (args.Inventory == null)
            {
                _state.PlayerInventoryState = null;
            }
            
            StateUpdated_PlayerInventoryChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Detaches both pending request handles so late responses are no longer tracked.
    /// </summary>
    private static void ResetGetters()
    {
        _getJobHandle?.Remove();
        _getJobHandle = null;
        _getAvailableStuffHandle?.Remove();
        _getAvailableStuffHandle = null;
        
        // We're closing the job ui/the job, so we stop listening on it as well.
        var stopListenOnCitizen = true;
        // The same stop-listening choice is sent to the server and applied locally, so the citizen
        // stops being listened to together with the job.
        JobsService.SendStopListeningOnJob(new StopListeningOnJobMessage()
        {
            JobId = _state.JobId,
            StopListeningOnCitizen = stopListenOnCitizen
        });
        JobsController.SyncUnregisterJob(_state.JobId, stopListenOnCitizen: stopListenOnCitizen);

        // The resource storage listener is stopped only if the job had a storage section when the
        // window closed.
        if (_state.ResourceStorageState != null)
        {
            InternalResourceStorageManager.StopListeningOnServerInternalResourceStorage(_state.ResourceStorageState.ResourceStorageId);
        }
    }

    /// <summary>
    /// Missing sections are passed as null ids. The resource storage event fires only when the
    /// controller accepted the order.
    /// </summary>
    public static void OnClientCreatedWorkOrder(string currentRecipe, bool repeat)
    {
        if (!JobsController.MakeWorkOrder(State.JobId, currentRecipe, State.PlayerInventoryState?.InventoryId, State.InventoryStorageState?.InventoryId, State.ResourceStorageState?.ResourceStorageId, repeat, State.OrdersState, State.ResourceStorageState))
        {
            return;
        }
        
        StateUpdated_ResourceStorageChanged?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Only the yes/no result is used, and the three out values from the check are discarded.
    /// </summary>
    public static bool CheckCanCraftFurniture(string furnitureId)
    {
        return JobsController.CheckCanPerformFurnitureCraft(State.JobId, furnitureId, State.PlayerInventoryState?.InventoryId, State.InventoryStorageState?.InventoryId, State.OrdersState, State.ResourceStorageState, out _, out _, out _);
    }

    /// <summary>
    /// Returns false when the controller does not start the craft. The success callback adds one
    /// furniture, plays the job's sound if the job is still active, applies any storage updates,
    /// refetches availability and then calls onSuccess.
    /// </summary>
    public static bool OnClientFurnitureCraft(string furnitureId, Action onSuccess, Action<byte> onError)
    {
        if (!JobsController.MakeFurnitureCraft(State.JobId, furnitureId, State.PlayerInventoryState?.InventoryId, State.InventoryStorageState?.InventoryId, State.ResourceStorageState?.ResourceStorageId, State.OrdersState, State.ResourceStorageState, response =>
            {
                FurnitureGameStateController.ModifyFurnitureAmount(response.FurnitureId, 1);

                if (GameState.TryGetActiveJob(State.JobId, out var job))
                {
                    JobsController.PlayWorkOrderSound(job.Model.BaseId);
                }

                if (response.StorageUpdates != null) // Result of crafting resources
                {
                    InternalResourceStorageController.UpdateActiveStorages(response.StorageUpdates);
                    FetchAvailableStuff();
                }
                onSuccess();
            }, onError))
        {
            return false;
        }
        
        // Raised right after the request is sent, before the server response arrives.
        StateUpdated_ResourceStorageChanged?.Invoke(null, EventArgs.Empty);
        return true;
    }
    /// <summary>
    /// Maps a work order id to the seconds left before its local deletion mark is cleared.
    /// </summary>
    private static readonly Dictionary<Guid, float> _workOrdersSetForDeletion = new();
    private const float _workOrderDeletionTimer = 2f;
    /// <summary>
    /// Drives the periodic refetch in Update, and FetchAvailableStuff resets it after every fetch.
    /// </summary>
    private static Timer AvailableResourceTimer = new Timer(5f);
    private static bool _isActivated;

    /// <summary>
    /// Counts down deletion marks by the frame's elapsed seconds. For example, a mark added at 2
    /// with 0.5 s frames reaches 0 after four updates, and on the fifth update its flag is cleared
    /// and the entry removed. StateUpdated_WorkOrdersChanged fires once per frame if any flag was
    /// cleared.
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        var trigger = false;
        foreach (var (workOrderId, timer) in _workOrdersSetForDeletion)
        {
            if (timer <= 0f)
            {
                // The entry is removed even when the orders section is gone, so marks never
                // outlive the state.
                if (_state.OrdersState != null)
                {
                    foreach (var workOrder in _state.OrdersState.WorkOrders)
                    {
                        if (workOrder.Model.Id != workOrderId)
                        {
                            continue;
                        }

                        workOrder.IsSetForDeletion = false;
                        trigger = true;
                    }   
                }

                _workOrdersSetForDeletion.Remove(workOrderId);
                continue;
            }

            _workOrdersSetForDeletion[workOrderId] = timer - (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        if (trigger)
        {
            StateUpdated_WorkOrdersChanged?.Invoke(null, EventArgs.Empty);
        }

        // Refetches available stuff whenever the timer's Update reports true.
        if (AvailableResourceTimer.Update((float)gameTime.ElapsedGameTime.TotalSeconds))
        {
            FetchAvailableStuff();
        }
    }

    /// <summary>
    /// The order is only marked locally after the controller accepts the cancel request. The mark
    /// is then cleared by Update after the deletion timer runs out, unless SetWorkOrders acts on it
    /// first.
    /// </summary>
    public static void UserRemoveWorkOrder(Guid workOrderId)
    {
        if (!JobsController.RequestCancelWorkOrder(_state.JobId, workOrderId))
        {
            return;
        }

        foreach (var workOrder in _state.OrdersState.WorkOrders)
        {
            if (workOrder.Model.Id != workOrderId)
            {
                continue;
            }

            workOrder.IsSetForDeletion = true;
            break;
        }
        
        _workOrdersSetForDeletion.Add(workOrderId, _workOrderDeletionTimer);
        StateUpdated_WorkOrdersChanged?.Invoke(null, EventArgs.Empty);
    }
}
