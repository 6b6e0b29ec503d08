/*
 * Keeps the client's table of active citizens in GameState in step with server messages and tells
 * subscribers about each change through CitizensChanged. Updates, registrations, removals and
 * unregistrations go through InvokeCitizensChanged, which passes the id and the citizen, or null
 * for a removal, unless IgnoreEvents is set. Removal also clears the citizen from its building
 * slot, its job and its town, and then posts a chat line naming the cause of death. A full sync
 * empties the active table without raising events and refills building slot overviews from the
 * response's citizen data.
 */
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.Multiplayer.Chat;
using DorleZa.Shared.Helpers;
using ObteRa.Data.Citizens;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Citizens;
using ObteRa.ServerServices;
using Shared.Data;
using Shared.Models.Citizens;
using Shared.Text;
using System;
using System.Collections.Generic;

namespace Calratec.GameModels.Controllers;

public static class CitizenController
{
    public static event GameStateActiveCitizensChanged CitizensChanged;
    /// <summary>
    /// While true, InvokeCitizensChanged drops every event, so subscribers miss changes made in
    /// that window; nothing in this class resets it.
    /// </summary>
    public static bool IgnoreEvents = false;

    public static void InvokeCitizensChanged(Guid id, Citizen citizen)
    {
        if (IgnoreEvents)
            return;
        CitizensChanged?.Invoke(new GameStateActiveCitizensChangedArgs(id, citizen));
    }

    public static void InvokeCitizensChanged(Citizen citizen)
    {
        InvokeCitizensChanged(citizen.Model.Id, citizen);
    }

    /// <summary>
    /// Updates for ids that are not in ActiveCitizens are skipped silently, and every update that
    /// is applied raises one change event.
    /// </summary>
    public static void UpdateCitizens(IEnumerable<UpdateCitizenMessage> updates)
    {
        // Will look up each citizen in the active citizens.

        foreach (var update in updates)
        {
            if (!GameState.TryGetActiveCitizen(update.Id, out var citizen))
                continue;

            // The old home id has to be read before UpdateFromUpdateMessage is applied, so that
            // the comparison sees the value from before the update.
            var oldHomeBuildingId = citizen.Model.HomeBuildingId;
            var newHomeBuildingId = update.HomeBuildingId;

            bool reallocateToNewBuilding = oldHomeBuildingId != newHomeBuildingId;

            citizen.UpdateFromUpdateMessage(update);
            if (reallocateToNewBuilding && citizen.Model.HomeBuildingId.HasValue)
            {
                GameState.TryGetBuilding(citizen.Model.HomeBuildingId.Value, out var newBuilding);
            }

            InvokeCitizensChanged(citizen);
        }
    }

    /// <summary>
    /// Looks for the citizen in building slots first and then in town citizen lists, and finally
    /// drops it from ActiveCitizens. Only the slot path captures a name, so a death message is
    /// posted only for a citizen that occupied a slot.
    /// </summary>
    public static void RemoveCitizen(RemoveCitizenMessage msg)
    {
        bool removed = false;
        StringId? citizenName = null;

        foreach (var building in GameState.Buildings.Values)
        {
            foreach (var slot in building.CitizenSlots)
            {
                // The break stops at the first matching slot in a building, but the outer loop
                // keeps scanning the remaining buildings.
                if (slot.Citizen?.Id == msg.Id)
                {
                    citizenName = slot.Citizen.Name;

                    slot.Citizen = null;
                    slot.CitizenId = null;

                    if (slot.AssociatedJobId.HasValue && GameState.TryGetActiveJob(slot.AssociatedJobId.Value, out var job))
                    {
                        job.Model.CitizenId = null;
                    }

                    // If the building has no town, or the town is unknown, the slot is still
                    // cleared but removed stays false, so the town-list search below still runs.
                    if (!building.Model.TownId.HasValue || !GameState.TryGetTown(building.Model.TownId.Value, out var town))
                        break;

                    removed = true;
                    TownsController.CitizenController_RemoveCitizen(msg.Id, town);

                    break;
                }
            }
        }

        // This is the fallback for citizens that are in no slot: it removes the id from the first
        // town whose CitizenIds lists it and then stops.
        if (!removed)
        {
            foreach (var (townId, town) in GameState.Towns)
            {
                foreach (var citizenId in town.Model.CitizenIds)
                {
                    if (citizenId != msg.Id)
                        continue;

                    TownsController.CitizenController_RemoveCitizen(msg.Id, town);
                    removed = true;
                    break;
                }

                if (removed)
                    break;
            }
        }

        // The event fires only if the citizen was active, so removing an unknown id raises
        // nothing.
        if (GameState.ActiveCitizens.Remove(msg.Id))
        {
            InvokeCitizensChanged(msg.Id, null); // null means removed
        }

        if (msg.DeathType != null && citizenName != null)
        {
            var deathMessageName = citizenName.Value;
            switch (msg.DeathType.Value)
            {
                case CitizenDeathType.Unknown:
                    {
                        ChatLogManager.SendLocalChatMessage(
                            ChatLogMessage.FormatStringId(
                                "Citizens_Died_Default",
                                deathMessageName,
                                ObteRa.Models.ChatMessageType.Info));
                        break;
                    }
                case CitizenDeathType.Starvation:
                    {
                        ChatLogManager.SendLocalChatMessage(
                            ChatLogMessage.FormatStringId(
                                "Citizens_Died_Starvation",
                                deathMessageName,
                                ObteRa.Models.ChatMessageType.Info));
                        break;
                    }
                case CitizenDeathType.Sacrificed:
                    {
                        ChatLogManager.SendLocalChatMessage(
                            ChatLogMessage.FormatStringId(
                                "Citizens_Died_Sacrificed",
                                deathMessageName,
                                ObteRa.Models.ChatMessageType.Info));
                        break;
                    }
                // A death type with no case here throws only after the citizen has already been
                // removed and the event has been raised.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// A new id gets a fresh Citizen stored in ActiveCitizens, while a known id is updated in place
    /// on the stored instance. The event fires in both cases.
    /// </summary>
    public static Citizen SyncRegisterOrUpdateActiveCitizen(GetCitizenResponse citizen)
    {
        GameState.TryGetBuilding(citizen.HomeBuildingId, out var building);

        Citizen model;

        if (!GameState.ActiveCitizens.ContainsKey(citizen.Id))
        {
            model = new Citizen(citizen);
            GameState.ActiveCitizens[citizen.Id] = model;
        }
        else
        {
            GameState.ActiveCitizens[citizen.Id].UpdateFromGetResponseAndBuilding(citizen);
            model = GameState.ActiveCitizens[citizen.Id];
        }

        InvokeCitizensChanged(model);

        return model;
    }

    public static HashSet<Guid> SyncRegisterOrUpdateActiveCitizens(IEnumerable<GetCitizenResponse> getResponses)
    {
        HashSet<Guid> updatedIds = new HashSet<Guid>();

        foreach (var getResponse in getResponses)
        {
            // A duplicated id is still applied a second time to the same stored citizen; the only
            // sign of it is the warning.
            if (!updatedIds.Add(SyncRegisterOrUpdateActiveCitizen(getResponse).Model.Id))
            {
                WarningHelper.Warning("Unexpected duplicated citizen IDs in SyncRegisterOrUpdateActiveCitizens");
            }
        }

        return updatedIds;
    }

    /// <summary>
    /// For each slot that has a CitizenId, builds an overview from the response. A slot whose id is
    /// absent from the response keeps its previous Citizen.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.ActiveCitizens.Clear();

        foreach (var (buildingId, building) in GameState.Buildings)
        {
            foreach (var slot in building.CitizenSlots)
            {
                if (!slot.CitizenId.HasValue)
                    continue;

                if (!model.Citizens.TryGetValue(slot.CitizenId.Value, out var citizenModel))
                    continue;

                slot.Citizen = CitizenOverviewData.FromCitizenData(citizenModel);
            }
        }
    }

    /// <summary>
    /// Raises a removal event for every id passed, including ids that were not active.
    /// RemoveCitizen behaves differently here.
    /// </summary>
    public static void SyncUnregisterActiveCitizens(params IEnumerable<Guid> citizenIds)
    {
        foreach (var citizenId in citizenIds)
        {
            GameState.ActiveCitizens.Remove(citizenId);
            InvokeCitizensChanged(citizenId, null);
        }
    }

    /// <summary>
    /// After adding the citizen to the town, closes the job window if it is open on this citizen's
    /// job.
    /// </summary>
    public static void CreateOverviewCitizenForTown(CreateOverviewCitizenForTownMessage msg)
    {
        TownsController.AddCitizen(msg.TownId, msg.CitizenOverviewData);

        var jobId = GameState.GetJobIdForCitizen(msg.CitizenOverviewData);
        if (jobId is not null
            && Calratec.CandideUI.PlayerUi.JobWindow is { IsOpen: true }
            && Calratec.CandideUI.JobUiNew.JobUiContext.State.JobId == jobId.Value)
        {
            Calratec.CandideUI.PlayerUi.JobWindow.Close();
        }
    }

    /// <summary>
    /// Debug view that prints each server-side citizen id with its quest status, followed by an
    /// empty line as a separator.
    /// </summary>
    public static void CreateServerGameStateImGui()
    {
        ImGuiNET.ImGui.Text("TOWNS");

        foreach (var (id, data) in ObteRa.ServerGameState.Citizens)
        {
            ImGuiNET.ImGui.Text($"{id}");

            ImGuiNET.ImGui.Text($"Quest status: {data.PersonalQuestStatus}");
        }
        ImGuiNET.ImGui.Text("");
    }

    public delegate void GameStateActiveCitizensChanged(GameStateActiveCitizensChangedArgs args);
}

/// <summary>
/// Payload of CitizensChanged. A null Citizen means the id was removed.
/// </summary>
public class GameStateActiveCitizensChangedArgs
{
    public readonly Guid Id;
    public readonly Citizen Citizen;

    public GameStateActiveCitizensChangedArgs(Guid id, Citizen citizen)
    {
        Id = id;
        Citizen = citizen;
    }
}
