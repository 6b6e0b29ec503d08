/*
 * Starts the game process. Main reads launch flags, installs a process-wide exception handler,
 * initializes Steam, creates the game with its first scene and error handler, configures
 * analytics, runs the game loop and then shuts services down. Game_UnhandledExceptionHandler sorts
 * an exception into graphics, sound, missing-library or general cases, reports most of them to
 * analytics, shows a dialog and returns whether play may continue. The AppDomain handler forwards
 * exceptions to that same method, skipping the one recorded in _ignoreException. OnExit stops
 * networking and records display and zoom design events before analytics quits.
 */
using Calratec.CalratecUI.Exceptions;
using Calratec.DebugTools;
using Calratec.Entities.Controllers;
using Calratec.GameModels;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Network;
using Calratec.Scene;
using Calratec.Scenes.Intro;
using Calratec.Sound;
using Calratec.UserSettings;
using DorleZa.Shared;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.Server;
using Microsoft.Xna.Framework.Input;
using Shared;
using Shared.Analytics;
using Shared.Entity;
using Shared.Steam;
using Shared.Text;
using SharpDX;
using SharpDX.Direct3D11;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Calratec.Scenes.LoadingScreen;
using Microsoft.Xna.Framework;
using Steamworks;

namespace Calratec
{
    public static class Program
    {
        /// <summary>
        /// Holds the last exception passed to Game_UnhandledExceptionHandler.
        /// App_DispatcherUnhandledException compares against it by reference, so an exception that
        /// also reaches the AppDomain handler is not reported and shown a second time.
        /// </summary>
        private static Exception? _ignoreException;

        /// <summary>
        /// Calling either import makes the runtime load the named native library and look up the
        /// given entry point. The process architecture decides which of the two is tried.
        /// </summary>
        [DllImport("nvapi64.dll", EntryPoint = "fake")]
        static extern int LoadNvApi64();

        [DllImport("nvapi.dll", EntryPoint = "fake")]
        static extern int LoadNvApi32();

        /// <summary>
        /// Any failure, whether the library is missing or the entry point cannot be found, is
        /// swallowed, so startup continues either way.
        /// </summary>
        static void TryForceHighPerformanceGpu()
        {
            try
            {
                if (Environment.Is64BitProcess)
                {
                    LoadNvApi64();
                }
                else
                {
                    LoadNvApi32();
                }
            }
            catch
            {
                // Driver not installed, safe to ignore
            }
        }

        /// <summary>
        /// The Windows Forms dialogs used by the error handlers require the main thread to be a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Microsoft.Xna.Framework.Game game;

            try
            {
                bool novid = false;
                // Flags match case-insensitively and unknown arguments are ignored. Any of
                // "novid", "novideo", "-novid" or "-novideo" starts at the loading screen instead
                // of the intro scene.
                foreach (string arg in args)
                {
                    if (string.Equals(arg, "fmodliveupdate", StringComparison.OrdinalIgnoreCase))
                    {
                        Globals.FmodLiveUpdate = true;
                    }
                    else if (string.Equals(arg, "novid", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(arg, "novideo", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(arg, "-novid", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(arg, "-novideo", StringComparison.OrdinalIgnoreCase))
                    {
                        novid = true;
                    }
                }

                TryForceHighPerformanceGpu();
                SharedGlobals.SupportsAvx2 = System.Runtime.Intrinsics.X86.Avx2.IsSupported;
                
                // Installed before Steam and game creation, so failures during those steps also
                // reach the handler.
                AppDomain.CurrentDomain.UnhandledException += App_DispatcherUnhandledException;
                // Only the default UI culture is set. CurrentCulture, which the error report logs
                // as the locale, is left unchanged.
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                
                bool needsToExit = false;
                // Attached before Init, so an exit request raised during Init sets needsToExit,
                // closes any running game and shows the warning, and Main returns right after
                // Init.
                SteamManager.OnNeedsToExit += () =>
                {
                    GameSceneManager.GameSceneGame?.Exit();
                    needsToExit = true;
                    SteamExitWarning();
                };
                SteamManager.Init();
                if (needsToExit) return;

                // The game must exist before a scene is selected and before the error handler is
                // attached to GameSceneManager.
                game = new ErrorHandlingGameSceneGame();
                
                if(novid) GameSceneManager.SetCurrentScene<LoadingScreen>();
                else GameSceneManager.SetCurrentScene<IntroScene>();
                
                GameSceneManager.ErrorHandler = Game_UnhandledExceptionHandler;

                // Checked again, so analytics is not configured if an exit request arrived after
                // the first check. The braces that follow only form a scope.
                if (needsToExit) return;
                {
                    ReleaseVersion version = GameplayGlobals.Version;
                    AnalyticsManager.Configure(version.ToString());
                    AnalyticsManager.Initialize();
                }
            }
            catch (Exception exception)
            {
                // Any exception during startup shows a single dialog and ends Main without running
                // the game.
                MessageBox.Show("Error", $"Unknown error when starting game.\n{exception}", ["Ok"]).Wait();
                return;
            }

            // The game is disposed after the sound cleanup and OnExit inside this block. If that
            // cleanup throws, a dialog is shown and Main returns, which skips the server wait and
            // the Steam shutdown below.
            using (game)
            {
                game.Run();

                // Unloads sound if remaining
                try
                {
                    SoundPlayer.UnloadAndRelease();
                    OnExit();
                }
                catch (Exception exception)
                {
                    MessageBox.Show("Error", $"Unknown error when stopping game.\n{exception}", ["Ok"]).Wait();
                    return;
                }
                
            }

            // Spins in a busy loop until the server instance stops running, then shuts Steam down
            // last.
            do
            {
            } while (BaseServer.Instance.Running);
            SteamManager.OnShutdown();
        }

        static void SteamExitWarning()
        {
            MessageBox.Show("Error", "Steam must be running.", ["Ok"]).Wait();
        }

        /// <summary>
        /// Returns true only for a SpecialMessageException, or when the user picks Continue or Try
        /// Again in the general dialog; every other path returns false.
        /// </summary>
        private static bool Game_UnhandledExceptionHandler(Exception exception)
        {
            // Clears the game window's top-most flag before any dialog appears, so the dialog is
            // not held underneath the game window.
            Globals.ForceTopMostWindow(false);
            
            _ignoreException = exception;

            // Shown as a warning with the exception's own title and body; it is neither sent to
            // analytics nor written to the log.
            if (exception is SpecialMessageException specialException)
            {
                System.Windows.Forms.MessageBox.Show(specialException.BodyMessage,
                    specialException.TitleMessage, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);

                return true;
            }

            if (exception is SharpDX.SharpDXException sharpException)
            {
                
                string dialogMessage =
                    $"Romestead encountered a graphics device error.\n{sharpException.Descriptor}\n";
                bool logError = true;
                
                // Device-removed and out-of-memory errors are shown but not sent to analytics. All
                // other graphics errors, including invalid arguments, are tracked together with
                // the full exception.
                if (sharpException.Descriptor.ApiCode == "DeviceRemoved")
                {
                    logError = false;
                    // The removal reason is added only when the backing handle is a Direct3D 11
                    // device.
                    if (Globals.GraphicsDevice.Handle is SharpDX.Direct3D11.Device handle)
                        dialogMessage += "Remove reason: " + handle.DeviceRemovedReason;
                }
                else if (sharpException.Descriptor.ApiCode == "Out of memory")
                {
                    logError = false;
                }
                else if (sharpException.Descriptor.ApiCode == "Invalid Arguments")
                {
                    dialogMessage += "A device supporting DirectX 11 or higher is required.\r\n\r\n" +
                                     "Ensure your device has at least one of the following:\r\n" +
                                     "NVIDIA GPU from 2010 or newer. \r\n" +
                                     "AMD GPU from 2009 or newer.\r\n" +
                                     "Intel CPU with Integrated graphics from 2012 or newer.\r\n\r\n" +
                                     "If your computer contains such a device then make sure you have up to date graphics drivers installed.";
                }

                // Adapter identity and display mode are appended in every graphics case.
                Microsoft.Xna.Framework.Graphics.GraphicsAdapter adapter = Globals.GraphicsDevice.Adapter;

                dialogMessage += $"\nAdapter: {adapter.Description} Id: {adapter.VendorId} Revision: {adapter.Revision} " +
                                 $"\nDisplay: {Globals.GraphicsDevice.DisplayMode}";
                
                if (logError) AnalyticsManager.TrackError($"{dialogMessage}\n\nFull Error: {sharpException}");
                CrossplatformErrorMessageBox(dialogMessage, "Graphics Error", false);
                return false;
            }

            if (exception is Microsoft.Xna.Framework.Graphics.NoSuitableGraphicsDeviceException noSuitableGraphicsDeviceException)
            {
                AnalyticsManager.TrackError("NoSuitableGraphicsDeviceException - " + noSuitableGraphicsDeviceException.ToString());
                CrossplatformErrorMessageBox("Romestead was unable to access the computers graphics system.\r\n" 
                                             + "Restarting your computer might be able to resolve this issue.\r\n\r\n"
                                             + "A device supporting DirectX 11 or higher is required.\r\n\r\n"
                                             + "Ensure your device has at least one of the following:\r\n"
                                             + "NVIDIA GPU from 2010 or newer. \r\n"
                                             + "AMD GPU from 2009 or newer.\r\n"
                                             + "Intel CPU with Integrated graphics from 2012 or newer.\r\n\r\n"
                                             + "If your computer contains such a device then make sure you have up to date graphics drivers installed."
                    , "Graphics Context Error", false);
                return false;
            }

            // Every sound exception is tracked. An output initialization failure gets a message
            // asking for an accessible sound device; other failures show the raw result and
            // message.
            if (exception is FMOD.FMODException fmode)
            {
                AnalyticsManager.TrackError($"FMODException - Result: {fmode.Result} - {fmode.ToString()}");
                
                if (fmode.Result == FMOD.RESULT.ERR_OUTPUT_INIT)
                {
                    CrossplatformErrorMessageBox("Sound system crashed.\r\nReason: " + fmode.Result +
                                                 "\r\nPlease ensure that you have a sound device the game can access.", "Sound Error", false);
                    return false;
                }

                CrossplatformErrorMessageBox("Sound system crashed.\r\nReason: " + fmode.Result +
                                             "\r\n" + fmode.Message, "Sound Error", false);
                return false;
            }

            if (exception is DllNotFoundException dll)
            {
                AnalyticsManager.TrackError("DllNotFoundException - " + dll.ToString());
                CrossplatformErrorMessageBox("Romestead was not able to load all the files required to run.\r\n" +
                                             "Please verify the integrity of the game files.\r\n" +
                                             "Installing the Microsoft Visual C++ Redistributable can sometimes fix this error. \r\n" +
                                             "It can be download at: \r\n" +
                                             "https://aka.ms/vs/17/release/vc_redist.x64.exe"
                ,"DLL Error", false);
                return false;
            }

            // When the stack trace is classified as modified or debugging, the handler returns
            // false at once, with no report, dialog or log entry. Any other state carries on and
            // is included in the report.
            var tamperState = TamperChecker.IsGameLikelyTamperedWith(exception);
            switch (tamperState)
            {
                case TamperChecker.StackTraceState.LikelyModified:
                case TamperChecker.StackTraceState.LikelyDebugging:
                case TamperChecker.StackTraceState.LikelyMaliciouslyModified:
                case TamperChecker.StackTraceState.LikelyMaliciouslyModifiedOrDebugging:
                    return false;
                default:
                    break;
            }

            // The general report adds session context. Its null-conditional accesses keep it from
            // throwing when no game state, player or scene exists yet.
            AnalyticsManager.TrackError($"" +
                $"{exception}\r\n" +
                $"Info:\r\n" +
                $"Controller: {CandideUI.CandideUiSystem.ControllerEnabled}\r\n" +
                $"Hosting: {LocalHostServerManager.StartedServer}\r\n" +
                $"Player Count: {GameState.PlayerCharacters?.Count}\r\n" +
                $"Time Played In Session: {PlayerGameState.TimePlayedInSession / 3600d:F2} (hours)\r\n" +
                $"Game Up-time: {Globals.GameTime.TotalGameTime.TotalHours:F2} (hours)\r\n" +
                $"Current Scene: {GameSceneManager.GameSceneGame.CurrentScene?.GetType().Name}\r\n" +
                $"Debug: {Globals.Debug} ({GameState.LocalPlayer?.Character?.Character?.HadDebugActivated})\r\n" +
                $"Modded: {GameState.GameDescription?.Modded}\r\n" +
                $"Tampered: {tamperState}\r\n" +
                $"Locale: {CultureInfo.CurrentCulture.Name}");
            // Only this general case offers Continue. Choosing Continue or Try Again returns true
            // before anything is written to disk.
            if (CrossplatformErrorMessageBox($"An exception occurred in the game. Press continue to ignore. \n{exception}", "Exception!", true))
                return true;
            // Otherwise the exception is appended to a file named per hour, in the form
            // logs/exceptions-yyyy-MM-dd-HH.log, so every error within the same hour shares one
            // file. The directory is created if it does not exist.
            Directory.CreateDirectory("logs");
            File.AppendAllText("logs/exceptions-" + DateTime.Now.ToString("yyyy-MM-dd-HH") + ".log",
                $"\n\n{DateTime.Now:yyyy-MM-dd HH:mm:ss}\n{exception}");
            return false;
        }

        /// <summary>
        /// With allowContinue, the dialog offers Cancel, Try Again and Continue with a warning
        /// icon, and returns true for either of the last two. Without it, only OK is offered with
        /// an error icon, and the result is always false.
        /// </summary>
        private static bool CrossplatformErrorMessageBox(string text, string caption, bool allowContinue)
        {
            var result = System.Windows.Forms.MessageBox.Show(text, caption,
                allowContinue
                    ? System.Windows.Forms.MessageBoxButtons.CancelTryContinue
                    : System.Windows.Forms.MessageBoxButtons.OK,
                allowContinue
                    ? System.Windows.Forms.MessageBoxIcon.Warning
                    : System.Windows.Forms.MessageBoxIcon.Error);
            if (allowContinue)
            {
                if (result == System.Windows.Forms.DialogResult.Continue
                    || result == System.Windows.Forms.DialogResult.TryAgain)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Forwards each exception to Game_UnhandledExceptionHandler unless it is the same object
        /// that handler last processed. The returned continue flag is ignored here.
        /// </summary>
        private static void App_DispatcherUnhandledException(object sender,
            UnhandledExceptionEventArgs args)
        {
            if (args.ExceptionObject != _ignoreException)
            {
                try
                {
                    if (args.ExceptionObject is Exception exception) Game_UnhandledExceptionHandler(exception);
                }
                catch (Exception newEx)
                {
                    // If classifying the exception throws, the new exception is tracked and a
                    // plain error dialog is shown. Redistributable advice is added when the
                    // original exception was a missing DLL.
                    AnalyticsManager.TrackError(newEx.ToString());

                    string extraText = "";
                    if (args.ExceptionObject is DllNotFoundException)
                    {
                        extraText = "\n" +
                                    "Installing the Microsoft Visual C++ Redistributable can sometimes fix this error. It can be download at:\n" +
                                    "https://aka.ms/vs/17/release/vc_redist.x64.exe\n";
                    }
                    
                    System.Windows.Forms.MessageBox.Show("An error has occurred." + extraText, "Romestead", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

            // OnExit runs only when the runtime reports that the process is terminating;
            // exceptions that do not terminate the process leave the game running.
            if (args.IsTerminating)
            {
                OnExit();
            }            
        }

        /// <summary>
        /// Unsubscribes from the AppDomain event first, so an exception raised during this shutdown
        /// is not routed back into the handler and into OnExit again.
        /// </summary>
        private static void OnExit()
        {
            AppDomain.CurrentDomain.UnhandledException -= App_DispatcherUnhandledException;

            // Stops a hosted server if one exists, and the network client if it is active.
            BaseServer.Instance?.Stop(true);

            if (NetworkManager.ClientActive)
            {
                NetworkManager.StopClient();
            }

            // The two thresholds are checked independently. A 16:9 ratio (1.78) sends nothing, a
            // 2.33 ratio sends only screen_wide, and a ratio of 2.4 or more sends both events.
            float aspectRatio = Globals.GraphicsDevice.DisplayMode.AspectRatio;
            if (aspectRatio >= 1.8f)
            {
                AnalyticsManager.AddDesignEvent("screen_wide");
            }
            if (aspectRatio >= 2.4f)
            {
                AnalyticsManager.AddDesignEvent("screen_wide_ultra");
            }

            float? currentScale = GameUserSettings.DisplayUserSettings.CameraScale;
            float defaultCamScale = GameUserSettings.DisplayUserSettings.GetDefaultCameraScale();
            // No saved scale, or one within 0.01 of the default, counts as the default zoom.
            // Otherwise the ratio to the default picks the first bucket it exceeds: with a default
            // of 3 and a saved scale of 2, the ratio is 0.667 and is logged as zoom:out:0.6, while
            // any ratio above 1.01 is logged as zoom:1.0+.
            if (currentScale is not null && Math.Abs(currentScale.Value - defaultCamScale) > 0.01f)
            {
                float relativeToDefaultScale = currentScale.Value / defaultCamScale; // if 0.75 then zoomed out, if not it's zoomed in
                if (relativeToDefaultScale > 1.01f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:1.0+");
                }
                else if (relativeToDefaultScale > 0.9f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.9");
                }
                else if (relativeToDefaultScale > 0.8f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.8");
                }
                else if (relativeToDefaultScale > 0.7f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.7");
                }
                else if (relativeToDefaultScale > 0.6f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.6");
                }
                else if (relativeToDefaultScale > 0.5f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.5");
                }
                else if (relativeToDefaultScale > 0.4f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.4");
                }
                else if (relativeToDefaultScale > 0.3f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.3");
                }
                else if (relativeToDefaultScale > 0.2f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.2");
                }
                else if (relativeToDefaultScale > 0.1f)
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.1");
                }
                else
                {
                    AnalyticsManager.AddDesignEvent("zoom:out:0.0");
                }
            }
            else
            {
                AnalyticsManager.AddDesignEvent("zoom:default");
            }

            // The analytics quit is sent last, after every design event above.
            AnalyticsManager.OnQuit();
        }
    }
}
