/*
 * Answers client-side town questions by scanning GameState: which town's tile bounds contain a
 * world position, whether a town still has a free citizen slot, and which building of a given type
 * a town has. Each scan walks a town's BuildingIds and skips ids that GameState.TryGetBuilding
 * cannot resolve, so counts and results cover only buildings known to GameState. Assign, unassign
 * and switch change nothing locally; they only build a message and hand it to TownsService.
 */
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Town;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Models.Construction;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calratec.GameModels.Managers
{
    public static class TownsManager
    {
        /// <summary>
        /// Divides the world position by the tile size and returns the first town, in
        /// GameState.Towns enumeration order, whose TileBounds contain the result, or null if none
        /// does; no distance is compared. For example, with a tile size of 16, position (40, 8)
        /// becomes (2.5, 0.5) before the bounds test.
        /// </summary>
        public static ClientTownModel GetClosestTown(Vector2 worldPosition)
        {
            var tileCoord = worldPosition / SharedGlobals.TileSize;
            foreach (var clientTown in GameState.Towns.Values)
            {
                if (clientTown.Model.TileBounds.Contains(tileCoord))
                {
                    return clientTown;
                }
            }
            return null;
        }

        public static void AssignCitizenToSlot(Guid citizenId, Guid citizenSlotId, Guid citizenSlotBuildingId)
        {
            TownsService.SendAssignCitizenToSlot(new AssignCitizenToSlotMessage
            {
                CitizenId = citizenId,
                SlotId = citizenSlotId,
                BuildingId = citizenSlotBuildingId,
            });
        }

        public static void UnassignCitizenFromSlot(Guid citizenId, Guid citizenSlotId, Guid citizenSlotBuildingId)
        {
            TownsService.SendUnassignCitizenFromSlot(new UnassignCitizenFromSlotMessage
            {
                CitizenId = citizenId,
                SlotId = citizenSlotId,
                BuildingId = citizenSlotBuildingId,
            });
        }

        /// <summary>
        /// Only the source side carries a citizen id; the target is identified by its slot and
        /// building alone.
        /// </summary>
        public static void SwitchCitizenSlots(Guid sourceCitizenId, Guid sourceCitizenSlotId, Guid sourceCitizenSlotBuildingId, Guid targetSlotId, Guid targetSlotBuildingId)
        {
            TownsService.SendSwitchCitizenSlots(new SwitchCitizenSlotsMessage
            {
                SourceCitizenId = sourceCitizenId,
                SourceCitizenSlotBuildingId = sourceCitizenSlotBuildingId,
                SourceCitizenSlotId = sourceCitizenSlotId,
                TargetSlotBuildingId = targetSlotBuildingId,
                TargetSlotId = targetSlotId,
            });
        }

        /// <summary>
        /// Walks towns in GameState.Towns order and returns a town once an unoccupied slot has been
        /// seen and that town has more slots than citizens; otherwise it returns null. For example,
        /// a town with 5 slots, 4 citizens and a free slot is returned at once, while one with 4
        /// slots and 4 citizens has its candidacy cleared and the scan moves on.
        /// </summary>
        public static ClientTownModel GetClosestTownWithAvailableSlot()
        {
            ClientTownModel selectedTown = null;

            foreach (var (townId, clientTown) in GameState.Towns)
            {
                var numCitizensInTown = clientTown.Model.CitizenIds.Count;
                // Every slot of every resolved building counts, occupied or not, so it can be
                // compared with the citizen count below.
                var numSlotsInTown = 0;

                foreach (var townBuildingId in clientTown.Model.BuildingIds)
                {
                    if (GameState.TryGetBuilding(townBuildingId, out var building))
                    {
                        foreach (var buildingSlot in building.CitizenSlots)
                        {
                            numSlotsInTown++;

                            if (!buildingSlot.IsOccupied)
                            {
                                // We found one! Mark this town as our candidate.
                                selectedTown = clientTown;
                            }
                        }
                    }
                }

                // We have too many citizens
                if (numSlotsInTown < numCitizensInTown)
                {
                    // This shouldn't happen...
                    WarningHelper.Warning($"{nameof(GetClosestTownWithAvailableSlot)}: We have more citizens than slots for some reason. Unexpected");
                }
                // We have a suitable candidate - but would have to double check if we have multiple candidates - so continue iteration
                else if (selectedTown != null && numSlotsInTown == numCitizensInTown)
                {
                    selectedTown = null;// We have all slots full for the town - let's not mark is as candidate
                }
                else if (selectedTown != null)
                {
                    // A free slot was seen and slots outnumber citizens, so the search stops here.
                    return selectedTown;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first unoccupied slot, in BuildingIds then CitizenSlots order, with its
        /// building, but only when the town's total slot count exceeds its citizen count. For
        /// example, 4 slots and 3 citizens yield the first free slot, while 3 slots and 3 citizens
        /// yield null even if a slot is marked unoccupied.
        /// </summary>
        public static (Building Building, CitizenSlot Slot)? GetAvailableBuildingAndSlotForOneCitizen(ClientTownModel town)
        {
            (Building Building, CitizenSlot Slot)? foundSlot = null;

            var numCitizensInTown = town.Model.CitizenIds.Count;
            var numSlotsInTown = 0;

            foreach (var townBuildingId in town.Model.BuildingIds)
            {
                if (GameState.TryGetBuilding(townBuildingId, out var building))
                {
                    foreach (var buildingSlot in building.CitizenSlots)
                    {
                        numSlotsInTown++;

                        // The null check keeps the first free slot, and the loop still runs to the
                        // end so that every slot is counted.
                        if (!buildingSlot.IsOccupied && foundSlot == null)
                        {
                            foundSlot = (building, buildingSlot);
                        }
                    }
                }
            }

            // We have too many citizens
            if (numSlotsInTown < numCitizensInTown)
            {
                // This shouldn't happen...
                WarningHelper.Warning($"{nameof(GetAvailableBuildingAndSlotForOneCitizen)}: We have more citizens than slots for some reason. Unexpected");
                return null;
            }
            // All slots are occupied
            else if (numSlotsInTown == numCitizensInTown)
            {
                return null;
            }

            return foundSlot;
        }

        /// <summary>
        /// Collects the ids of the town's buildings whose BuildingTypeId equals "material_storage"
        /// exactly. The HashSet drops repeated ids, and an empty set means none was found.
        /// </summary>
        public static HashSet<Guid> GetAllMaterialStoragesForTown(TownModel town)
        {
            var result = new HashSet<Guid>();
            foreach (var townBuildingId in town.BuildingIds)
            {
                if (GameState.TryGetBuilding(townBuildingId, out var building))
                {
                    if (building.Model.BuildingTypeId == "material_storage")
                    {
                        result.Add(townBuildingId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the carpenter whose ConstructionDataBase entry has the highest UpgradeLevel, or
        /// null if there is none. Starting at -1 lets a level-0 carpenter win, and because the
        /// comparison is strict the first one seen wins a tie: levels 2, 3, 3 select the second
        /// building.
        /// </summary>
        public static Guid? FindHighestLevelledCarpenterForTown(TownModel town)
        {
            var lastUpgradeLevel = -1;
            Guid? carpenterId = null;

            foreach (Guid townBuildingId in town.BuildingIds)
            {
                if (!GameState.TryGetBuilding(townBuildingId, out Building building)
                    || building.Model.BuildingTypeId != "carpenter")
                {
                    continue;
                }

                // A carpenter whose construction id has no database entry is skipped rather than
                // treated as level 0.
                ConstructionModel constructionOrNull = ConstructionDataBase.GetConstructionOrNull(building.Model.ConstructionId);
                if (constructionOrNull != null
                    && constructionOrNull.UpgradeLevel > lastUpgradeLevel)
                {
                    carpenterId = townBuildingId;
                    lastUpgradeLevel = constructionOrNull.UpgradeLevel;
                }
            }

            return carpenterId;
        }

        /// <summary>
        /// Returns the Model.Id of the first resolved building, in BuildingIds order, whose type is
        /// "logistics_tent", or null if there is none.
        /// </summary>
        public static Guid? FindAnyLogisticsTentForTown(TownModel town)
        {
            foreach (Guid townBuildingId in town.BuildingIds)
            {
                if (!GameState.TryGetBuilding(townBuildingId, out Building building)
                    || building.Model.BuildingTypeId != "logistics_tent")
                {
                    continue;
                }

                return building.Model.Id;
            }

            return null;
        }
    }
}
