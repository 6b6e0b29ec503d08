/*
 * Keeps GameState.NearbyWildCitizens keyed by citizen id. It adds and removes citizens on server
 * messages, clears the set on full sync, and lists the citizens in an ImGui debug view.
 */
using ObteRa.MessageModels.Citizens.WildCitizens;
using ObteRa.Models.Citizen;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Calratec.GameModels.Models;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Database;
using Calratec.PlayerMode;
using ImGuiNET;
using Shared.Text;

namespace Calratec.GameModels.Controllers;

public static class WildCitizensController
{
    //Remove Citizen
    public static void SynchRemoveWildCitizen(RemoveWildCitizenMessage msg)
    {
        // Removing an id that is not present changes nothing.
        GameState.NearbyWildCitizens.Remove(msg.WildCitizenId);
    }
    public static void AddWildCitizen(WildCitizenInstanceModel wildCitizen)
    {
        // OnLoad runs only for a citizen that was newly added; a duplicate keeps the first
        // instance and only logs a warning.
        if (GameState.NearbyWildCitizens.TryAdd(wildCitizen.CitizenId, wildCitizen))
        {
            wildCitizen.CitizenStats.OnLoad();
            return;
        }

        WarningHelper.Warning($"{nameof(AddWildCitizen)}: Citizen already exists in the GameState. Id {wildCitizen.CitizenId}");
    }

    public static void CreateImGui()
    {
        ImGui.Text("-Nearby wild citizens-");
        foreach (var (_, wildCitizen) in GameState.NearbyWildCitizens)
        {
            // Writes one line per citizen: the id, the translated name and the personality.
            ImGui.Text($"{wildCitizen.CitizenId} - {wildCitizen.Name.GetTranslation()} - {wildCitizen.CharacterPersonality}");
        }
    }

    public static void SynchFullGameState(GetFullGameStateResponse model)
    {
        // The set is only emptied here; citizens return through AddWildCitizen calls.
        GameState.NearbyWildCitizens.Clear();
    }
}
