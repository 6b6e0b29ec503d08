using System;
using System.Collections.Generic;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Citizens;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Buildings;
using ObteRa.Models.Buildings;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Citizen;
using ObteRa.ServerServices;
using Shared.Data;
using static Shared.Models.WorldTile;
using Shared.Models;

namespace Calratec.GameModels.Controllers;

public static class BuildingsController
{
    public static event EventHandler<BuildingAddedArgs> BuildingAdded;
    public static event EventHandler<BuildingRemovedArgs> BuildingRemoved;
    public static event EventHandler<BuildingUpgradedArgs> BuildingUpgraded;
    public static event EventHandler<BuildingChangedArgs> BuildingChanged;
    
    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        // A single list is cleared and refilled for each building; Building must copy what it
        // needs from it, or every building would share the last building's slots.
        List<CitizenSlotModel> reuseCitizenSlotList = new List<CitizenSlotModel>();

        // Tile bounds are filled as OccupiedFloor here, but earlier occupied tiles are not
        // cleared. The BuildingAdded event is also not raised during a full sync.
        GameState.Buildings.Clear();
        foreach (var building in msg.Buildings)
        {
            reuseCitizenSlotList.Clear();
            foreach (var citizenSlotId in building.CitizenSlots)
            {
                // Every slot id listed by a building must be present in msg.CitizenSlots, or the
                // lookup throws.
                reuseCitizenSlotList.Add(msg.CitizenSlots[citizenSlotId].Model);
            }

            var copyTileBounds = building.TileBounds;
            GameState.Buildings[building.Id] = new Building(building, reuseCitizenSlotList);
            ClientWorldTileHelper.FillBounds(copyTileBounds.Left, copyTileBounds.Top, copyTileBounds.Right, copyTileBounds.Bottom,StructureType.OccupiedFloor);
        }
    }
    
    public static void BuildingSpawned(BuildingInstanceModel instanceModel, List<CitizenSlotModel> buildingCitizenSlots) 
    {
        // A duplicate spawn is logged and ignored, so the building already there keeps its slots,
        // and BuildingAdded is not raised again.
        if (GameState.Buildings.ContainsKey(instanceModel.Id)) 
        {
            WarningHelper.Warning($"Building spawned with ID: {instanceModel.Id} but a building with that id already exists.");
            return;
        }

        GameState.Buildings[instanceModel.Id] = new Building(instanceModel, buildingCitizenSlots);
        
        BuildingAdded?.Invoke(null, new BuildingAddedArgs
        {
            BuildingId = instanceModel.Id,
            BuildingDataId = instanceModel.BuildingDataId,
            BuildingTypeId = instanceModel.BuildingTypeId,
            ConstructionId = instanceModel.ConstructionId
        });
    }
    
    public static void UpdateBuildingParameters(UpdateBuildingParametersMessage msg) 
    {
        if (!GameState.TryGetBuilding(msg.BuildingId, out var building))
            return;

        foreach (var kvp in msg.UpdateParameters) 
        {
            building.Model.Parameters[kvp.Key] = kvp.Value;
        }
    }

    /// <summary>
    /// This updates the building itself.
    /// </summary>
    /// <param name="buildingInstance"></param>
    /// <param name="updatedBuildingCitizenSlots"></param>
    public static void UpgradeBuilding(BuildingInstanceModel buildingInstance, List<CitizenSlotModel>? updatedBuildingCitizenSlots)
    {
        if (!GameState.Buildings.TryGetValue(buildingInstance.Id, out var building)) 
        {
            WarningHelper.Warning($"Got message to upgrade building {buildingInstance.Id}, but we did not have it.");
            return;
        }

        // With no slot list, only the model is replaced and the building's existing citizen slots
        // are kept.
        if (updatedBuildingCitizenSlots != null) 
        {
            building.UpdateFromModel(buildingInstance, updatedBuildingCitizenSlots);
        }
        else 
        {
            building.Model = buildingInstance;
        }
            
        // The event fields are read from building.Model after the update, so they show the
        // upgraded data.
        BuildingUpgraded?.Invoke(null, new BuildingUpgradedArgs()
        {
            BuildingId = buildingInstance.Id,
            BuildingDataId = building.Model.BuildingDataId,
            BuildingTypeId = building.Model.BuildingTypeId,
            ConstructionId = building.Model.ConstructionId
        });
    }

    static readonly List<CitizenSlot> ReuseCitizenSlotList = new List<CitizenSlot>();
    public static void UpdateCitizenAssignments(IEnumerable<CitizenTownOverviewData> citizenUpdates) 
    {
        //This could get complicated. There might not be a building, so it would make more sense for the sent citizen data
        // to know what building reference they want, and for the buildings to have references to the citizen data. When
        // letting the server go without a citizen overview data list (because the reference is already loaded on the
        // client), the sent message size gets smaller which is ideal.
        foreach (var data in citizenUpdates)
        {
            //They have been assigned a building. They could be assigned to a different building than before, and could
            // also have been unslotted from whatever building they were in before.
            if (data.HomeBuildingId.HasValue)
            {
                // This runs before the building lookup, so the citizen loses other slot
                // assignments even if the new building is not known locally. CitizenSlotId.Value
                // throws if it is unset, so the check below never sees that case.
                RemoveSlotReferencesToCitizenExceptSlotId(data.Id, data.CitizenSlotId.Value);
                
                //The building this is assigned to. The building needs to exist, but a citizen slot might not. The
                // player may have assigned someone to a building but filled up the citizen slots they had. 
                if (GameState.TryGetBuilding(data.HomeBuildingId.Value, out var building))
                {
                    //This shouldn't happen but if the server messed up their assignments messages, won't know what
                    // building we were trying to assign them to without either of these values set.
                    if (!data.CitizenSlotId.HasValue || !data.HomeBuildingId.HasValue)
                        throw new Toolkit.IxbelioDevelopmentException("This should never be possible. Missed setting the values somewhere?");
                    
                    //Now we can find the citizen id slot in the building's citizen slots, and set the value to this citizen's id.
                    bool found = false;
                    foreach (var citizenSlot in building.CitizenSlots) 
                    {
                        if (citizenSlot.Id == data.CitizenSlotId.Value) 
                        {
                            // Both the overview object and CitizenId are set, so that lookups by
                            // either one find this citizen.
                            citizenSlot.Citizen = ObteRa.Data.Citizens.CitizenOverviewData.FromTownOverviewData(data);
                            citizenSlot.CitizenId = citizenSlot.Citizen.Id;
                            found = true;
                            break;
                        }
                    }

                    // A home building that exists locally but has no slot with the sent id is
                    // treated as a broken message and throws. The citizens after it in this batch
                    // are then not processed.
                    if (!found) 
                    {
                        throw new Toolkit.IxbelioDevelopmentException(
                            $"Couldn't find the slot for the citizen set to building {data.HomeBuildingId.Value}");
                    }
                }
            }
            else //Citizen is now unassigned. Find their slot and remove the value. 
            {
                CitizenSlot citizenSlot;
                // If the citizen is in no slot, nothing happens. Only the first slot found is
                // cleared.
                if (GameState.TryGetCitizenSlotForCitizenId(data.Id, out citizenSlot)) 
                {
                    citizenSlot.CitizenId = null;
                    citizenSlot.Citizen = null;
                }
            }
        }
    }

    public static void SyncUpdateBuildingAppeal(UpdateBuildingAppealMessage msg) 
    {
        if (!GameState.TryGetBuilding(msg.BuildingId, out var building))
            return;
        
        building.Model.CalculatedAppeal = msg.CalculatedAppeal;
        BuildingChanged?.Invoke(null, new BuildingChangedArgs() { BuildingId = msg.BuildingId });
    }

    /// <summary>
    /// Matching slots are gathered first and cleared afterwards, so no slot is changed while the
    /// buildings are being walked. Slots are matched on Citizen.Id, so a slot with only CitizenId
    /// set is not cleared.
    /// </summary>
    private static void RemoveSlotReferencesToCitizenExceptSlotId(Guid citizenId, Guid slotId)
    {
        ReuseCitizenSlotList.Clear();
        foreach (var building in GameState.Buildings.Values) 
        {
            foreach (var slot in building.CitizenSlots) 
            {
                if (slot.Citizen?.Id == citizenId && slot.Id != slotId) 
                {
                    ReuseCitizenSlotList.Add(slot);
                }
            }
        }
        
        foreach (var slot in ReuseCitizenSlotList) 
        {
            slot.Citizen = null;
            slot.CitizenId = null;
        }
    }

    public static void RemoveBuilding(BuildingRemovedArgs removeArgs) 
    {
        // BuildingRemoved is raised even if no building with that id was present.
        GameState.Buildings.Remove(removeArgs.RemovedBuildingId);
        BuildingRemoved?.Invoke(null, removeArgs);
    }
}
