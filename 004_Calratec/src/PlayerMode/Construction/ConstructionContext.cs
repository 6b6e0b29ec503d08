/*
 * Holds the shared display state for construction mode and keeps it in step with one town.
 * Activate subscribes to building and decoration controller events and loads the town. After that,
 * each event refreshes only the affected part of State and raises the matching static event with a
 * null sender. Material totals come from one poller per storage, which Update drives every frame,
 * and they are summed again whenever any poller reports data. Deactivate unsubscribes, disposes
 * the pollers and clears State.
 */
using System;
using System.Collections.Generic;
using ObteRa.Models;
using ObteRa.Models.Town;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.Toolkit;
using Calratec.Toolkit.Getters;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction;

public static class ConstructionContext
{
    /// <summary>
    /// The same instance lives for the whole process. Activate and Deactivate clear it rather than
    /// replace it, so a reference held elsewhere keeps pointing at the live state.
    /// </summary>
    private static readonly ConstructionModeDisplayState _state = new ConstructionModeDisplayState();
    /// <summary>
    /// Any access while inactive throws. That is why Activate sets the flag before clearing State,
    /// and Deactivate clears State before resetting the flag.
    /// </summary>
    public static ConstructionModeDisplayState State {
        get
        {
            if (_isActivated)
            {
                return _state;
            }
            throw new IxbelioDevelopmentException("Activate it before using ConstructionContext");
            
        }
    }
    
    /// <summary>
    /// Maps each material storage id of the current town to its poller. It is rebuilt by
    /// MaterialStorages_Reset followed by MaterialStorages_Setup.
    /// </summary>
    private static readonly Dictionary<Guid, TempClass> StorageGetters = new Dictionary<Guid, TempClass>();

    /// <summary>
    /// Each event fires after its part of State is written, with empty arguments, so handlers read
    /// the new values from State.
    /// </summary>
    public static event EventHandler StateUpdated_SelectedConstruction; 
    public static event EventHandler StateUpdated_AvailableResources;
    public static event EventHandler StateUpdated_Town;
    public static event EventHandler StateUpdated_HighestLevelledCarpenter;
    public static event EventHandler StateUpdated_LogisticsTent;

    private static bool _isActivated;
    public static void Activate(TownModel town)
    {
        _isActivated = true;
        State.Clear();

        BuildingsController.BuildingAdded += OnBuildingAdded;
        BuildingsController.BuildingRemoved += OnBuildingRemoved;
        BuildingsController.BuildingUpgraded += OnBuildingUpgraded;

        DecorationsController.DecorationUpgraded += OnDecorationUpgraded;
        DecorationsController.DecorationRemoved += OnDecorationRemoved;

        SetTown(town);
    }

    /// <summary>
    /// Clears State while the flag is still true, because the State getter throws once it is false.
    /// </summary>
    public static void Deactivate()
    {
        BuildingsController.BuildingAdded -= OnBuildingAdded;
        BuildingsController.BuildingRemoved -= OnBuildingRemoved;
        BuildingsController.BuildingUpgraded -= OnBuildingUpgraded;

        DecorationsController.DecorationUpgraded -= OnDecorationUpgraded;
        DecorationsController.DecorationRemoved -= OnDecorationRemoved;
        
        MaterialStorages_Reset();
        State.Clear();

        _isActivated = false;
    }

    /// <summary>
    /// A null town blanks the town data, carpenter id and resources and drops the pollers.
    /// Otherwise it stores the town's id, icon, localized name and core id, then rebuilds the
    /// pollers and runs both lookups. The selection is left as it is, and StateUpdated_Town fires
    /// last, after the lookups have raised their own events.
    /// </summary>
    private static void SetTown(TownModel town)
    {
        if (town == null)
        {
            State.TownDisplayData = null;
            State.HighestLevelledCarpenterBuildingId = null;
            State.AvailableResources = null;
            MaterialStorages_Reset();
        }
        else
        {
            State.TownDisplayData = new TownDisplayData()
            {
                TownId = town.Id,
                TownIcon = town.IconId,
                TownName = town.GetLocalizedName(),
                TownCoreBuildingId = town.TownCoreId
            };

            MaterialStorages_Reset();
            MaterialStorages_Setup();
            HighestLevelledCarpenterBuildingId_Find();
            LogisticsTentBuildingId_Find();
        }

        StateUpdated_Town?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Resolves the town again through GameState by its stored id, so a town that has gone yields
    /// null. The event fires even when the id is unchanged.
    /// </summary>
    private static void HighestLevelledCarpenterBuildingId_Find()
    {
        if (!State.TownDisplayData.HasValue || !GameState.TryGetTown(State.TownDisplayData.Value.TownId, out var town))
        {
            State.HighestLevelledCarpenterBuildingId = null;
        }
        else
        {
            State.HighestLevelledCarpenterBuildingId = TownsManager.FindHighestLevelledCarpenterForTown(town.Model);
        }

        StateUpdated_HighestLevelledCarpenter?.Invoke(null, EventArgs.Empty);
    }

    private static void LogisticsTentBuildingId_Find()
    {
        if (!State.TownDisplayData.HasValue || !GameState.TryGetTown(State.TownDisplayData.Value.TownId, out var town))
        {
            State.LogisticsTentId = null;
        }
        else
        {
            State.LogisticsTentId = TownsManager.FindAnyLogisticsTentForTown(town.Model);
        }

        StateUpdated_LogisticsTent?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Null clears the selection. A town mismatch only logs a warning, and the selection is still
    /// applied. Only the first entry of each upgrade list is kept. The type is Building when a
    /// building is set, else Decoration, else Missing.
    /// </summary>
    public static void SetSelectedConstruction(HighlightedBuilding highlightedBuilding)
    {
        if (highlightedBuilding == null)
        {
            State.SelectedConstructionDisplayData = null;
        }
        else
        {
            if (highlightedBuilding.TownId != State.TownDisplayData?.TownId)
            {
                WarningHelper.Warning("Check this out");
            }

            State.SelectedConstructionDisplayData = new SelectedConstructionDisplayData()
            {
                Building = highlightedBuilding.Building,
                Decoration = highlightedBuilding.Decoration,
                AvailableUpgrade = highlightedBuilding.AvailableUpgrades.Count > 0
                    ? highlightedBuilding.AvailableUpgrades[0]
                    : null,
                PossibleUpgrade =
                    highlightedBuilding.AllUpgrades.Count > 0 ? highlightedBuilding.AllUpgrades[0] : null,
                ConstructionModel = highlightedBuilding.Construction,
                ConstructionType = highlightedBuilding.Building != null
                    ? ConstructionType.Building
                    : highlightedBuilding.Decoration != null
                        ? ConstructionType.Decoration
                        : ConstructionType.Missing
            };
        }

        StateUpdated_SelectedConstruction?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// With no town, or a town that cannot be found, it returns without raising an event. With zero
    /// storages the resources become null at once. Otherwise a poller is made only for untracked
    /// ids, and AvailableResources keeps its old value until a poller reports.
    /// </summary>
    private static void MaterialStorages_Setup()
    {
        if(!State.TownDisplayData.HasValue){return;}
        
        if(!GameState.TryGetTown(State.TownDisplayData.Value.TownId, out ClientTownModel town)){return;}
        
        HashSet<Guid> ids = TownsManager.GetAllMaterialStoragesForTown(town.Model);

        if (ids.Count == 0)
        {
            State.AvailableResources = null;
            StateUpdated_AvailableResources?.Invoke(null, EventArgs.Empty);
            return;
        }

        foreach (var materialStorageId in ids)
        {
            if (!StorageGetters.TryGetValue(materialStorageId, out TempClass? val) || val == null)
            {
                StorageGetters[materialStorageId] =
                    new TempClass(materialStorageId, 3f, IOStorageType.Storage, OnStorageGettersUpdate);
            }
        }
    }

    /// <summary>
    /// A report without data changes nothing. A report with data rebuilds the total from scratch
    /// over every poller that holds data. For example, if storage A has data and storage B has not
    /// loaded yet, the total shows only A until B reports.
    /// </summary>
    private static void OnStorageGettersUpdate(bool hasData)
    {
        if (!hasData){ return; }
        // A report that arrives after Deactivate is dropped here, because touching State would
        // throw.
        if (!_isActivated)
        {
            WarningHelper.Warning("Hej");
            return;
        }

        State.AvailableResources = new ConstructionMaterialsAggregate();
        
        foreach (var (_, value) in StorageGetters)
        {
            if(value == null || !value.HasData){continue;}
            
            State.AvailableResources.AddMaterialAmounts(value.ResourceAmounts);
        }
        
        StateUpdated_AvailableResources?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Disposes each poller and empties the map. AvailableResources is not cleared here.
    /// </summary>
    private static void MaterialStorages_Reset()
    {
        foreach (var (_, value) in StorageGetters)
        {
            value?.Dispose();
        }
        
        StorageGetters.Clear();
    }

    /// <summary>
    /// Dispatches on the type id string. A storage rebuilds the pollers, and a logistics tent or
    /// carpenter re-runs its lookup. A town core only logs; every other type is ignored.
    /// </summary>
    private static void OnBuildingAdded(object sender, BuildingAddedArgs args)
    {
        switch (args.BuildingTypeId)
        {
            case "material_storage":
                MaterialStorages_Reset();
                MaterialStorages_Setup();
                break;
            case "town_core":
                WarningHelper.Warning("OnBuildingAdded town core");
                break;
            case "logistics_tent":
                LogisticsTentBuildingId_Find();
                break;
            default:
                if (args.BuildingTypeId == "carpenter")
                {
                    HighestLevelledCarpenterBuildingId_Find();
                }

                break;
        }
    }

    private static void OnBuildingUpgraded(object sender, BuildingUpgradedArgs args)
    {
        // When the upgraded building is the selection, a fresh HighlightedBuilding is built from
        // GameState so the upgrade lists match the new construction. Reusing the old instance
        // would hit the early return in Set for the same id.
        if (State.SelectedConstructionDisplayData?.ConstructionType == ConstructionType.Building &&
            State.SelectedConstructionDisplayData.Value.Building?.Model.Id == args.BuildingId)
        {
            if (!GameState.TryGetBuilding(args.BuildingId, out Building building))
            {
                SetSelectedConstruction(null);
            }
            else
            {
                HighlightedBuilding newSelectionModal = new HighlightedBuilding();
                newSelectionModal.Set(building, building.Model.TownId);
                SetSelectedConstruction(newSelectionModal);
            }
        }

        // A carpenter upgrade can change which carpenter is highest, so that search runs again.
        // Storage and core upgrades need nothing.
        switch (args.BuildingTypeId)
        {
            case "material_storage":
                break;
            case "town_core":
                break;
            case "logistics_tent":
                LogisticsTentBuildingId_Find();
                break;
            default:
                if (args.BuildingTypeId == "carpenter")
                {
                    HighestLevelledCarpenterBuildingId_Find();
                }

                break;
        }
    }

    private static void OnBuildingRemoved(object sender, BuildingRemovedArgs args)
    {
        switch (args.BuildingTypeId)
        {
            case "material_storage":
                MaterialStorages_Reset();
                MaterialStorages_Setup();
                break;
            case "town_core":
                // Only the core of the displayed town unloads it.
                if (State.TownDisplayData?.TownCoreBuildingId == args.RemovedBuildingId)
                {
                    SetTown(null);
                }

                break;
            case "logistics_tent":
                LogisticsTentBuildingId_Find();
                break;
            default:
                // Removing a carpenter other than the tracked one cannot change the highest, so
                // the search is skipped.
                if (args.BuildingTypeId == "carpenter" &&
                    State.HighestLevelledCarpenterBuildingId == args.RemovedBuildingId)
                {
                    HighestLevelledCarpenterBuildingId_Find();
                }

                break;
        }
        
        // Runs after the per-type handling, so a selected building is deselected whatever its
        // type.
        if (State.SelectedConstructionDisplayData?.Building?.Model.Id == args.RemovedBuildingId)
        {
            SetSelectedConstruction(null);
        }
    }
    
    /// <summary>
    /// An upgrade gives the decoration a new id. The selection is matched on the old id and
    /// reloaded from the new one.
    /// </summary>
    private static void OnDecorationUpgraded(object sender, DecorationUpgradedArgs args)
    {
        if (State.SelectedConstructionDisplayData?.ConstructionType == ConstructionType.Decoration &&
            State.SelectedConstructionDisplayData.Value.Decoration?.Model.Id == args.OldDecorationId)
        {
            if (!GameState.TryGetDecoration(args.NewDecorationId, out Decoration decoration))
            {
                SetSelectedConstruction(null);
            }
            else
            {
                HighlightedBuilding newSelectionModal = new HighlightedBuilding();
                newSelectionModal.Set(decoration, null);
                SetSelectedConstruction(newSelectionModal);
            }
        }
    }

    private static void OnDecorationRemoved(object sender, DecorationRemovedArgs args)
    {
        if (State.SelectedConstructionDisplayData?.Decoration?.Model.Id == args.DecorationId)
        {
            SetSelectedConstruction(null);
        }
    }

    /// <summary>
    /// Forwards game time to each poller.
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        foreach (var (_, value) in StorageGetters)
        {
            value?.Update(gameTime);
        }
    }

    /// <summary>
    /// Leaves the mode alone when it is already active, so it is not entered again.
    /// </summary>
    public static void SetSubMode(SubMode subMode)
    {
        if (BigModeManager.Instance.SubMode == subMode) return;
        BigModeManager.Instance.EnterSubMode(subMode);
    }
}

/// <summary>
/// Written by ConstructionContext. A null field means there is nothing of that kind to show.
/// </summary>
public class ConstructionModeDisplayState
{
    public TownDisplayData? TownDisplayData;
    /// <summary>
    /// Null when the town has no storages, and also before any poller has reported.
    /// </summary>
    public ConstructionMaterialsAggregate AvailableResources;
    public Guid? HighestLevelledCarpenterBuildingId;

    public SelectedConstructionDisplayData? SelectedConstructionDisplayData;
    public Guid? LogisticsTentId;

    public void Clear()
    {
        TownDisplayData = null;
        AvailableResources = null;
        HighestLevelledCarpenterBuildingId = null;

        SelectedConstructionDisplayData = null;
        LogisticsTentId = null;
    }
}

/// <summary>
/// Wraps a storage getter for one material storage. It passes itself to the getter as the handler,
/// keeps the last amounts, and reports to the callback whether data is present.
/// </summary>
public class TempClass : IResponseHandler<InternalResourceStorage>
{
    private readonly Guid _materialStorageId;
    private readonly Action<bool> _onUpdate;


    private readonly InternalResourceStorageGetter Getter;
    public Dictionary<string, int> ResourceAmounts;
    public TempClass(Guid materialStorageId, float getInterval, IOStorageType type, Action<bool> onUpdate)
    {
        _materialStorageId = materialStorageId;
        _onUpdate = onUpdate;

        Getter = new InternalResourceStorageGetter(this, _materialStorageId, type, getInterval);
    }

    public void Dispose()
    {
        Getter.Dispose();
        ResourceAmounts = null;
    }

    public bool HasData { get; set; }
    /// <summary>
    /// A null model drops the amounts and signals false. Otherwise it stores the model's amounts
    /// and signals true.
    /// </summary>
    public void OnUpdate(InternalResourceStorage model)
    {
        HasData = model != null;
        if (model == null)
        {
            HasData = false;
            ResourceAmounts = null;

            _onUpdate.Invoke(false);
            return;
        }

        HasData = true;
        ResourceAmounts = model.Model.ResourceAmounts;
        _onUpdate.Invoke(true);
    }

    public void Update(GameTime gameTime)
    {
        Getter.Update(gameTime);
    }
}
