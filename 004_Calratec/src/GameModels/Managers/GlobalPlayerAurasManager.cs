/*
 * Keeps the set of aura ids that apply to every player character and recalculates aura state for
 * each loaded player whenever an id is added. A full-state sync rebuilds the set from the server
 * response.
 */
using DorleZa.Shared.Helpers;
using Calratec.Multiplayer.Models;
using Shared.Entity;
using ObteRa.ServerServices;

namespace Calratec.GameModels.Managers;

public static class GlobalPlayerAurasManager
{
    public static void AddGlobalPlayerAura(string id)
    {
        // Add returns false for an id already in the set; that case only warns and skips the
        // recalculation.
        if(!GameState.GlobalPlayerAuras.Add(id))
        {
            WarningHelper.Warning($"{nameof(GlobalPlayerAurasManager)}: {id} is already added to global auras.");
            return;
        }

        foreach (ClientPlayerCharacter player in GameState.PlayerCharacters.Values)
        {
            // A player without a loaded entity is skipped, so players after it are still
            // recalculated.
            if (!GameState.TryGetEntity(player.Character.EntityId, out EntityWrapper entity))
                continue;

            SharedEntityAuraManager.CalculateState(entity);
        }
    }

    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        // The set is cleared first so each incoming id goes through AddGlobalPlayerAura, which
        // recalculates every loaded player once per id; a duplicate id in the response only
        // produces a warning.
        GameState.GlobalPlayerAuras.Clear();
        foreach (string auraToAdd in model.GlobalPlayerAuras)
        {
            AddGlobalPlayerAura(auraToAdd);
        }
    }
}
