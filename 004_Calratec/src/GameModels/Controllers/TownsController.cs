/*
 * Keeps GameState.Towns in step with server messages and raises TownsChanged so listeners can
 * refresh. Most update methods change a ClientTownModel first and then call InvokeTownsChanged,
 * which does nothing while IgnoreEvents is set. The event arguments carry the town id, the town,
 * and a map of citizen updates. The town is null when the town is unknown or removed, and a null
 * value in the map marks a citizen that left. Full-state sync, town creation and building updates
 * replace or change entries without raising any event.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Towns;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using Calratec.GameModels.Models;
using Shared.Text;

namespace Calratec.GameModels.Controllers;

public static class TownsController
{
    public delegate void GameStateTownsChanged(GameStateTownChangedArgs args);

    public static event GameStateTownsChanged TownsChanged;
    /// <summary>
    /// A static switch that silences every TownsChanged event from this class until it is cleared
    /// again.
    /// </summary>
    public static bool IgnoreEvents = false;
    /// <summary>
    /// Taking the id separately lets the event report towns that have no model, such as removed or
    /// unknown ones.
    /// </summary>
    public static void InvokeTownsChanged(Guid id, ClientTownModel town, Dictionary<Guid, CitizenTownOverviewData> citizenUpdates)
    {
        if(IgnoreEvents) return;
        TownsChanged?.Invoke(new GameStateTownChangedArgs(id, town, citizenUpdates));
    }
    public static void InvokeTownsChanged(ClientTownModel town, Dictionary<Guid, CitizenTownOverviewData> citizenUpdates)
    {
        InvokeTownsChanged(town.Model.Id, town, citizenUpdates);
    }

    public static void SyncFullGameState(GetFullGameStateResponse msg)
    {
        // The previous towns are dropped and rebuilt from the message, and no change event is
        // raised.
        GameState.Towns.Clear();
        foreach (var town in msg.Towns)
        {
            GameState.Towns[town.Id] = new ClientTownModel(town);
        }
    }

    public static void TownCreated(ObteRa.Models.Town.TownModel town)
    {
        GameState.Towns[town.Id] = new ClientTownModel(town);
    }
    public static void TownBuildingsUpdated(ObteRa.Models.Town.TownModel town)
    {
        if (!GameState.Towns.TryGetValue(town.Id, out var clientTown))
        {
            //The town gets created more often
            TownCreated(town);
            return;
        }

        // Only the building list and the tile bounds are copied over; the other fields of the
        // model keep their client values.
        clientTown.Model.BuildingIds = town.BuildingIds;
        clientTown.Model.TileBounds = town.TileBounds;
    }
    public static void AddCitizen(Guid townId, ObteRa.Data.Citizens.CitizenOverviewData citizen)
    {
        if (!GameState.Towns.TryGetValue(townId, out var town))
        {
            WarningHelper.Warning($"{nameof(AddCitizen)}: Town with ID {townId} doesn't exist");
            return;
        }

        // Add returns false for an id that is already present; this case only logs a warning and
        // changes nothing.
        if (!town.Model.CitizenIds.Add(citizen.Id))
        {
            WarningHelper.Warning($"{nameof(AddCitizen)}: Town already had citizen with ID {citizen.Id}, {citizen.Name.GetTranslation()}");
        }
    }

    public static void UpdateOverviewTowns(UpdateOverviewTowns msg)
    {
        foreach (var update in msg.Updates)
        {
            UpdateOverviewTown(update);
        }
    }
    public static void UpdateOverviewTown(TownOverviewListeningData msg)
    {
        if (GameState.TryGetTown(msg.TownId, out var town))
        {
            InvokeTownsChanged(town, msg.CitizenUpdates);
        }
        else
        {
            // An unknown town still raises an event, with a null town and an empty update map.
            InvokeTownsChanged(msg.TownId, null, new Dictionary<Guid, CitizenTownOverviewData>() { });
        }
    }

    public static void CitizenAssignmentsChangeForTown(CitizenAssignmentsChangeForTownMessage msg)
    {
        if (msg == null) return;
        // An empty update map skips both the building update and the event.
        if (msg.CitizenUpdates.Count == 0) return;
        // Assignments are pushed to buildings before the event so listeners read updated
        // buildings; only the event needs the town.
        BuildingsController.UpdateCitizenAssignments(msg.CitizenUpdates.Values);

        if(!GameState.TryGetTown(msg.TownId, out var town)) return;

        InvokeTownsChanged(town, msg.CitizenUpdates);
    }

    public static void SynchRemoveCitizens(IEnumerable<Guid> citizenIds, ClientTownModel town)
    {
        //Only Removes if they are in the towns citizenIds

        var updates = new Dictionary<Guid, CitizenTownOverviewData>();
        foreach (var citizenId in citizenIds)
        {
            // The removal is attempted for every id, and each id is reported as null in the event
            // even if it was not in the set.
            town.Model.CitizenIds.Remove(citizenId);
            updates[citizenId] = null;
        }
        if (updates.Count > 0)
        {
            InvokeTownsChanged(town, updates);
        }
    }
    public static void CitizenController_RemoveCitizen(Guid citizenId, ClientTownModel town)
    {
        //Only Removes if they are in the towns citizenIds
        town.Model.CitizenIds.Remove(citizenId);

        InvokeTownsChanged(town, new Dictionary<Guid, CitizenTownOverviewData>(){{citizenId, null}});
    }

    public static void SynchTownDefenseValueChanged(Guid townId, int defenseValue)
    {
        if(!GameState.TryGetTown(townId, out var town)) return;

        town.Model.LastCalculatedTotalTownDefence = defenseValue;
        // An empty map signals a change to the town itself with no citizen changes.
        InvokeTownsChanged(town, new Dictionary<Guid, CitizenTownOverviewData>());
    }
    public static void RemoveTown(Guid townId)
    {
        if (!GameState.Towns.Remove(townId, out var town)) return;

        // Buildings of a removed town stay in GameState but lose their link to the town.
        foreach (var z in town.Model.BuildingIds)
        {
            if (GameState.Buildings.TryGetValue(z, out var b))
            {
                b.Model.TownId = null;
            }
        }

        // Construction mode is told only when the big mode manager is active and it is editing
        // this same town.
        if (Globals.Game.ModeManager == PlayerMode.BigModeManager.Instance)
        {
            if (PlayerMode.Construction.ConstructionModeManager.Instance.Town?.Id == townId)
            {
                PlayerMode.BigModeManager.Instance.TownRemoved();
            }
        }

        // Unlike the other events, this one passes null for both the town and CitizenUpdates, so
        // listeners must check for null.
        InvokeTownsChanged(townId, null, null);
    }
    /// <summary>
    /// Returns the previous name, or null when the town is unknown or the name is unchanged; in
    /// those cases no event is raised.
    /// </summary>
    public static string Synch_SetTownName(Guid townId, string name)
    {
        if (!GameState.TryGetTown(townId, out var town)) return null;

        string old = town.Model.Name;
        if (old == name) return null;

        town.Model.Name = name;

        InvokeTownsChanged(town, new Dictionary<Guid, CitizenTownOverviewData>());
        return old;
    }
}

public class GameStateTownChangedArgs
{
    /// <summary>
    /// Unlike the other two fields, this one is not readonly.
    /// </summary>
    public Guid TownId;
    public readonly ClientTownModel Town;
    public readonly Dictionary<Guid, CitizenTownOverviewData> CitizenUpdates;
    public GameStateTownChangedArgs(Guid townId, ClientTownModel town, Dictionary<Guid, CitizenTownOverviewData> citizenUpdates)
    {
        TownId = townId;
        Town = town;
        CitizenUpdates = citizenUpdates;
    }
}
