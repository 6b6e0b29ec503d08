/*
 * Holds the town overview's view of one town: its model, per-citizen overview data, and totals of
 * citizens and building citizen slots. The constructor takes the totals from the model and game
 * state, and Update applies a change event and recounts them.
 */
using System;
using System.Collections.Generic;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using ObteRa.MessageModels.Towns;

namespace Calratec.CandideUI.TownOverview.DisplayData;

public class TownOverviewDisplayData
{
    /// <summary>
    /// Fixed at construction; TownOverviewMap rejects data whose TownId differs from the town it
    /// already shows.
    /// </summary>
    public readonly Guid TownId;
    public ClientTownModel? Town;
    public readonly Dictionary<Guid, CitizenTownOverviewData> Citizens;
    public int TotalCitizenSlots;
    public int TotalCitizens;
    
    public TownOverviewDisplayData(ClientTownModel town)
    {
        Town = town;
        TownId = town.Model.Id;
        // Starts empty; citizen entries arrive only through Update.
        Citizens = [];
        TotalCitizens = town.Model.CitizenIds.Count;

        foreach (Guid buildingId in town.Model.BuildingIds)
        {
            if (GameState.TryGetBuilding(buildingId, out Building? building))
            {
                // Buildings missing from game state add no slots.
                TotalCitizenSlots += building.CitizenSlots.Count;
            }
        }
    }

    public void Update(GameStateTownChangedArgs args)
    {
        Town = args.Town;
        
        // A null data entry removes that citizen; any other entry replaces or adds it.
        foreach (var (citizenId, data) in args.CitizenUpdates)
        {
            if (data == null)
            {
                Citizens.Remove(citizenId);
            }
            else
            {
                Citizens[citizenId] = data;
            }
        }
        
        // The totals are reset first, so a null town leaves both at zero.
        TotalCitizens = 0;
        TotalCitizenSlots = 0;
        
        if (Town != null)
        {
            TotalCitizens = Town.Model.CitizenIds.Count;

            foreach (Guid buildingId in Town.Model.BuildingIds)
            {
                if (GameState.TryGetBuilding(buildingId, out Building? building))
                {
                    TotalCitizenSlots += building.CitizenSlots.Count;
                }
            }
        }
    }
}
