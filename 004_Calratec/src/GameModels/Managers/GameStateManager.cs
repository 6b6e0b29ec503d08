/*
 * Rebuilds the client's picture of a game from one full-state response sent by the server.
 * ReceiveFullGameState first clears the client-side inventories, pending storage requests, world
 * model and furniture mode. It then sets up a fresh GameState and stores the config. Next it
 * passes the same response to each controller and manager in a fixed sequence, so each one
 * replaces its own part of the state. The analytics session opened at the end of that sequence is
 * closed by OnGameEnd.
 */
using ObteRa.ServerServices;
using ObteRa.Models.Worlds;
using Calratec.GameModels.Controllers;
using Calratec.Toolkit.Getters;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Chat;
using Calratec.World;
using Calratec.Sound.MusicAmbienceSystems;

namespace Calratec.GameModels.Managers;

public static class GameStateManager
{
    public static void ReceiveFullGameState(GetFullGameStateResponse model)
    {
        // Open inventories and outstanding storage requests from the previous game are dropped
        // before the new world model is assigned, so the new game does not start with them.
        SimpleInventoryController.ClearActiveInventories();
        InternalResourceStorageController.SyncFullGameState();
        InternalResourceStorageGetter.SentGetRequests.Clear();
        GameState.CurrentWorld = new WorldModel();
        GameState.GameDescription = model.GameDescription;

        GameState.FurnitureMode = false;

        ChatLogManager.SyncFullGameState();

        //We need this right here because player will listen specific inventories:
        GameState.SetupNewGameState();

        // Config is assigned after SetupNewGameState and before any controller sync, so every sync
        // call below sees the new config in GameState.
        GameState.Config = model.Config;

        // The player's view area is recalculated from the window size before any controller
        // receives the model.
        PlayerManager.UpdatePlayerViewArea(Globals.CalculateViewAreaBasedOnWindowSize);
        EntityController.SyncFullGameState(model);
        CropController.SyncFullGameState(model);
        TimeManager.SyncFullGameState(model);
        PlayerDataController.SyncFullGameState(model);
        JobsController.SyncFullGameState(model);
        BuildingsController.SyncFullGameState(model);
        DecorationsController.SyncFullGameState(model);
        ConstructionSitesController.SyncFullGameState(model);
        ConstructionRecipesController.SyncFullGameState(model);
        ExteriorWorldHandler.SyncFullGameState(model);
        WorldController.SyncFullGameState(model);
        CitizenController.SyncFullGameState(model);
        TownReportsController.SyncFullGameState(model);
        QuestsController.SyncFullGameState(model);
        TownsController.SyncFullGameState(model);
        LogisticsController.SyncFullGameState(model);
        WorldItemController.SyncFullGameState(model);
        BossController.SyncFullSyncGameState(model);
        DungeonController.SyncFullSyncGameState(model);
        Systems.Weather.WeatherController.SyncFullSyncGameState(model);
        RewardsController.SyncFullGameState(model);
        WorldStatsController.SynchFullGameState(model);
        WildCitizensController.SynchFullGameState(model);
        DialogueManager.SynchFullGameState();
        RaidController.SyncFullGameState(model);
        WorldFlagsController.SyncFullGameState(model);

        MusicSoundSystem.SyncFullGameState();
        AmbienceSoundSystem.SyncFullGameState();
        OfferingsManager.SyncFullGameState(model);
        WorshipManager.SyncFullGameState(model);
        OrdinanceManager.SyncFullGameState(model);
        BlessingsManager.SyncFullGameState(model);
        GlobalPlayerAurasManager.SyncFullGameState(model);
        GodProgressionManager.SyncFullGameState(model);

        // Started last, after every subsystem has taken its state from the response; OnGameEnd
        // closes it.
        ClientAnalyticsManager.StartAnalyticsSession(model);
    }

    public static void OnGameEnd()
    {
        ClientAnalyticsManager.EndAnalyticsSession();
    }
}
