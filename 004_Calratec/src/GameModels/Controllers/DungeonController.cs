/*
 * Mirrors dungeon locations and the active dungeon into GameState. Updates and discoveries
 * overwrite a location by its id, and a discovery also plays a stinger when the local player found
 * a hidden location. Clearing the active dungeon and a full sync both stop the dungeon intro
 * cinematic, and the sync replaces every stored location.
 */
using Calratec.CandideUI;
using Calratec.Graphics.VFX;
using ObteRa.Database;
using ObteRa.Models.Dungeons;
using ObteRa.ServerServices;

namespace Calratec.GameModels.Controllers;

public static class DungeonController
{
    public static void UpdateDungeonLocation(DungeonLocationModel location)
    {
        GameState.DungeonLocations[location.Id] = location;
    }

    public static void DiscoverDungeonLocation(DungeonLocationModel location, int? discoveringPlayerId)
    {
        // The location is stored either way; the sound depends only on who discovered it and
        // whether it is hidden.
        if (discoveringPlayerId == GameState.LocalPlayerId && location.IsHidden)
        {
            Sound.SoundPlayer.PlayEventOneShot("event:/music/stingers/secret_big_discovered");
        }
        
        GameState.DungeonLocations[location.Id] = location;
    }
    
    public static void SetActiveDungeon(ActiveDungeonModel activeDungeon)
    {
        GameState.ActiveDungeon = activeDungeon;
    }
    
    public static void ClearActiveDungeon()
    {
        GameState.ActiveDungeon = null;
        CinematicHandler.StopDungeonIntro();
    }

    public static void SyncFullSyncGameState(GetFullGameStateResponse gameStateResponse)
    {
        // This takes the response's value as it is, so the active dungeon becomes null when the
        // response has none.
        GameState.ActiveDungeon = gameStateResponse.ActiveDungeon;
        
        CinematicHandler.StopDungeonIntro();

        GameState.DungeonLocations.Clear();
        foreach (var (dungeonLocationId, dungeonLocation) in gameStateResponse.DungeonLocations)
        {
            GameState.DungeonLocations.Add(dungeonLocationId, dungeonLocation);
        }
    }
}
