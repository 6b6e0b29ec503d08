/*
 * Keeps GameState.CurrentOfferings in step with offering data sent by the server and raises
 * CurrentOfferingsChanged with the differences after an incremental sync. SynchCurrentOfferings
 * compares the incoming map of offering id to repeat count with the stored ClientOffering entries.
 * It updates repeat counts in place, adds entries that are new and removes entries that are no
 * longer present. SyncFullGameState replaces the whole map without raising the event.
 * CanDoOffering checks an offering locally against an inventory, while TryDoOffering and
 * TryDoSacrifice only send requests through OfferingsService.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Towns;
using ObteRa.ServerServices;
using Calratec.GameModels.Models.Gods;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Shared.Data;
using Shared.Models.Gods;
using Shared.Models.Items;
using ICitizenTownOverviewData = ObteRa.MessageModels.Towns.CitizenTownOverviewData;

namespace Calratec.GameModels.Managers
{
    public class OfferingsManagerException : Exception
    {
        public OfferingsManagerException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// Carries the outcome of one SynchCurrentOfferings call: ids that were removed, ids that were
    /// added, and ids whose repeat count changed, together with the new count.
    /// </summary>
    public class CurrentOfferingsChangedArgs
    {
        public readonly List<string> RemovedOfferings = new();
        public readonly List<string> NewOfferings = new();
        public readonly Dictionary<string, int> UpdatedRepeatableOfferings = new();
    }
    
    public static class OfferingsManager
    {
        public delegate void GameStateCurrentOfferingsChanged(CurrentOfferingsChangedArgs args);

        public static event GameStateCurrentOfferingsChanged CurrentOfferingsChanged;

        /// <summary>
        /// Example: stored {A:3, B:1} and incoming {A:2, C:5} give UpdatedRepeatableOfferings
        /// {A:2}, NewOfferings [C] and RemovedOfferings [B], and the stored map ends as {A:2, C:5}.
        /// </summary>
        public static void SynchCurrentOfferings(Dictionary<string,int> offerings)
        {
            var args = new CurrentOfferingsChangedArgs();
            foreach (var kvp in offerings)
            {
                // For an existing entry, only a changed repeat count is recorded; an unchanged
                // count produces no entry in the args.
                if (GameState.CurrentOfferings.TryGetValue(kvp.Key, out ClientOffering currentClientOffering))
                {
                    //Check if the number of repeats left has changed. If so record an update for that offering.
                    if (kvp.Value != currentClientOffering.CurrentRepeats)
                    {
                        if(args.UpdatedRepeatableOfferings.ContainsKey(kvp.Key))
                            throw new OfferingsManagerException("Received multiple offerings with the same key: " + kvp.Key);
                        
                        args.UpdatedRepeatableOfferings[kvp.Key] = kvp.Value;
                        
                        // The stored ClientOffering is changed in place rather than replaced.
                        currentClientOffering.CurrentRepeats = kvp.Value;
                    }
                }
                else//If we don't have the offering add it to the new offering list and set it in the GameState offerings list
                {
                    // New ids are resolved through the offering database and stored together with
                    // the received repeat count.
                    var offering = OfferingDataBase.GetOfferingOrMissing(kvp.Key);
                    var entry = new ClientOffering(kvp.Value, offering);
                    GameState.CurrentOfferings[kvp.Key] = entry;
                    args.NewOfferings.Add(entry.Offering.Id);
                }
            }

            //Deal with items no longer available in the backend.
            foreach (var kvp in GameState.CurrentOfferings)
            {
                if (!offerings.ContainsKey(kvp.Key))
                {
                    args.RemovedOfferings.Add(kvp.Key);
                }
            }

            // Removal happens in a separate loop because removing from CurrentOfferings while it
            // is being enumerated above would throw.
            foreach (var removedEntries in args.RemovedOfferings)
            {
                GameState.CurrentOfferings.Remove(removedEntries);
            }

            // The event fires once per sync, even if all three lists are empty.
            CurrentOfferingsChanged?.Invoke(args);
        }

        /// <summary>
        /// Sends the hand-in request for the given altar and returns true without checking anything
        /// locally; the outcome comes back from the server.
        /// </summary>
        public static bool TryDoOffering(Guid altarBuildingId)
        {
            OfferingsService.Send_HandInOffering(new()
            {
                AltarBuildingId = altarBuildingId
            });
            return true;
        }

        /// <summary>
        /// Full resync: the map is cleared and rebuilt, and CurrentOfferingsChanged is not raised.
        /// </summary>
        public static void SyncFullGameState(GetFullGameStateResponse model)
        {
            GameState.CurrentOfferings.Clear();
            foreach (var offering in model.CurrentOfferingsAndRepeats)
            {
                var dataEntry = OfferingDataBase.GetOfferingOrMissing(offering.Key);
                GameState.CurrentOfferings[offering.Key] = new ClientOffering(offering.Value,dataEntry);
            }
        }

        /// <summary>
        /// A null inventory or an offering that is not in the current GameState gives false; the
        /// second case also logs a warning.
        /// </summary>
        public static bool CanDoOffering(Offering offering, SimpleInventory inventory)
        {
            if(inventory == null)
                return false;
            if (!GameState.CurrentOfferings.ContainsKey(offering.Id))
            {
                WarningHelper.Warning("Offering with ID " + offering.Id + " does not exist in the GameState");
                return false;
            }
            switch (offering.RequirementType)
            {
                case OfferingRequirementType.Item:
                    // Item offerings pass only if the inventory could give up RequirementAmount of
                    // RequirementId.
                    if(!SimpleInventoryManager.CanRemoveItems(inventory,new ItemAmount[]{new() {Amount = offering.RequirementAmount,ItemId = offering.RequirementId}}))
                    {
                        WarningHelper.Warning("Failed doing offering with ID " + offering.Id + ". Insufficient items.");
                        return false;
                    }
                    break;
                // Money offerings, and any requirement type not listed, throw instead of returning
                // false.
                case OfferingRequirementType.Money:
                    throw new ArgumentOutOfRangeException("Fix this. Check connected sources etc.");
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return true;
        }
        /// <summary>
        /// The town check applies only when both townId and the citizen's home building are set;
        /// otherwise the sacrifice request is sent without it.
        /// </summary>
        public static bool TryDoSacrifice(ICitizenTownOverviewData citizen, Guid? townId = null)
        {
            if (townId != null && citizen.HomeBuildingId != null)
            {
                if (!GameState.TryGetBuilding(citizen.HomeBuildingId.Value, out var building)) return false;
                if (building.Model.TownId == null) return false;
                // The home building must be in exactly the requested town; a building without a
                // town also fails.
                if(building.Model.TownId.Value != townId.Value) return false;
            }
            OfferingsService.Send_SacrificeCitizen(new()
            {
                CitizenId = citizen.Id
            });
            // The sound plays right after the request is sent, before any server reply.
            Sound.SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_worship_sacrifice", 1f, 1f);
            return true;
        }
    }
}
