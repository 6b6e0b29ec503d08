using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calratec.CalratecUI;
using Calratec.Database.Doodad;
using Calratec.DebugTools;
using Calratec.GameModels.Helpers;
using Calratec.Scene;
using Calratec.UserSettings;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Saving;
using ObteRa.Server;
using ObteRa.Server.Network;
using Shared.Analytics;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.Multiplayer.Network;

/// <summary>
/// Static state read and written by the UI thread, the startup task and the server thread.
/// </summary>
public static class LocalHostServerManager
{
    public static StringId Status = string.Empty;

    public static bool StartedServer;
    public static bool Stopping;
    public static bool ServerStarting;
    public static bool ServerCrashed;
    public static bool SaveAfterCrash = false;

    public static void StartServer(GameDescription description, string gameStateFilePath,
        MultiplayerConfiguration config)
    {
        // Later calls do nothing until StopServer or a failed load clears StartedServer.
        if (StartedServer)
            return;
        StartedServer = true;
        ServerCrashed = false;
        if (ServerStarting)
            return;
        ServerStarting = true;
        Stopping = false;
        // Set before the background task starts, so the server run later sees it.
        config.HostingInClient = true;
        Status = "Hosting_SettingUpServer";

        //Reset running state
        BaseServer.Instance.FailedToStart = false;
        BaseServer.Instance.Running = false;
        //Run all on thread
        Task.Run(() =>
        {
            try
            {
                // A false result means the save failed to load, and StartedServer is already
                // cleared.
                if (!LoadWorldAndStartServer(description, gameStateFilePath, config))
                {
                    ServerStarting = false;
                    return;
                }
            }
            catch (Exception e)
            {
                WarningHelper.Warning("Error while loading world:\n" + e);
                Status = "Hosting_ErrorLoadingWorld";
            }

            // Reached after success, an early stop, or an exception.
            ServerStarting = false;
            Stopping = false;
        });
    }

    private static bool LoadWorldAndStartServer(GameDescription description, string gameStateFilePath,
        MultiplayerConfiguration config)
    {
        var stopwatch = Stopwatch.StartNew();

        var dataHolder = new ServerDataSetup();
        dataHolder.SetupDataFileLoading();
        dataHolder.Setup();
        DoodadDatabaseManager.AddServerTemplates();

        Debug.WriteLine("Time to setup server " + stopwatch.Elapsed.TotalMilliseconds);
        stopwatch.Reset();

        // Stopping is checked between steps so StopServer ends loading early. It returns true
        // because this is not a load failure.
        if (Stopping) return true;
        Status = "Hosting_LoadingWorld";
        if (!GameSaveManager.LoadGameFromFile(description, gameStateFilePath))
        {
            StartedServer = false;
            return false;
        }

        // The save path is the SavedWorlds folder joined with the world name.
        ServerGlobals.SaveGamePath = Path.Combine(GamePathHelper.GetFolderPath(GameFolder.SavedWorlds, true),
            ServerGlobals.CurrentGameDescription.Name);

        Debug.WriteLine("Time to load game state " + stopwatch.Elapsed.TotalMilliseconds);

        stopwatch.Reset();
        if (Stopping) return true;
        Status = "Hosting_StartingServer";
        // The thread is created here but started only after the last Stopping check.
        var thread = new Thread(() => RunServer(config))
        {
            Name = "Hosting_LocalhostGameServer",
            Priority = ThreadPriority.Highest
        };

        if (Stopping)
            return true;

        // This raises the priority of the whole game process, not just the server thread.
        Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.AboveNormal;

        Debug.WriteLine("Time to setup thread " + stopwatch.Elapsed.TotalMilliseconds);

        if (Stopping) return true;
        GameSaveManager.AutoSaveEnabled = GameUserSettings.MiscUserSettings.AutoSave;

        thread.Start();
        return true;
    }

    /// <summary>
    /// Runs on the dedicated server thread until Run returns or throws.
    /// </summary>
    private static void RunServer(MultiplayerConfiguration config)
    {
        try
        {
            BaseServer.Instance.Run(config);
        }
        catch (Exception e)
        {
            var isTampered = (int)TamperChecker.IsGameLikelyTamperedWith(e);
            // The crash is reported to analytics only when the tamper result is outside 1 to 4.
            if (isTampered is < 1 or > 4)
            {
                AnalyticsManager.TrackError($"Server crash:\r\n" +
                                            $"{e}\r\n" +
                                            $"Info:\r\n" +
                                            $"Controller: {CandideUiSystem.ControllerEnabled}\r\n" +
                                            $"Player Count: {ObteRa.ServerServices.PlayerServerService.JoinedPlayers.Count}\r\n" +
                                            $"World Played Time: {ServerGameState.GetWorldPlayTimeHours():F2} (hours)\r\n" +
                                            $"Server Up Time: {BaseServer.Instance.GameTime.TotalGameTime.TotalHours:F2} (hours)\r\n" +
                                            $"Game Up-time: {Globals.GameTime.TotalGameTime.TotalHours:F2} (hours)\r\n" +
                                            $"Current Scene: {GameSceneManager.GameSceneGame.CurrentScene.GetType().Name}\r\n" +
                                            $"Debug: {Globals.Debug.ToString()} ({ServerGameState.HadDebugActivated})\r\n" +
                                            $"Modded: {ServerGlobals.CurrentGameDescription.Modded}\r\n" +
                                            $"Tampered: {isTampered}\r\n" +
                                            $"Locale: {CultureInfo.CurrentCulture.Name}");
            }

            // The message box blocks the server thread until the user picks yes or no.
            SaveAfterCrash = MessageBox.Show("Server crashed!. Press yes to save the game. \n\n" + e, "Exception!",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
            ServerCrashed = true;
        }
    }

    public static void StopServer()
    {
        // Clearing StartedServer allows StartServer again, and Stopping makes the loading task
        // exit at its next check.
        StartedServer = false;
        Stopping = true;
        Status = "Hosting_Stopping";
        BaseServer.Instance.Stop(false);
    }
}
