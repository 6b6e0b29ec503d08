/*
 * Shows and drives the progress of entering a game. On show it checks the chosen character and
 * Steam, then either starts a local server and waits for it, or connects directly to a remote
 * address. ConnectService reports each step through OnConnectionStepChange, which turns it into
 * status text or an error. While a local server is starting, InternalDraw polls
 * BaseServer.Instance and triggers the remaining Connect call once the server runs. Three flags,
 * reset on every show, record an error, a pending server start and a pending return, and Update
 * goes back once the local server is no longer starting.
 */
using System;
using System.IO;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.Input;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Server;
using FontStashSharp;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using Shared.Text;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Shared.Steam;

namespace Calratec.MainMenu.Ui.Steps
{
    public class ConnectingStatusWindow : AbstractStepsWindow
    {
        private readonly CandideIconLabelButton _backButton;
        private readonly CandideTextLabel _statusText;
        /// <summary>
        /// Once set, this stops later step callbacks and the server-started callback from replacing
        /// the error message.
        /// </summary>
        private bool _errored = false;
        /// <summary>
        /// Set while a local server launch is being polled in InternalDraw.
        /// </summary>
        private bool _waitForServerToStart = false;
        /// <summary>
        /// While set, InternalDraw stops polling, and Update goes back as soon as
        /// LocalHostServerManager.ServerStarting is false.
        /// </summary>
        private bool _waitingToGoBackToMainMenu = false;

        /// <summary>
        /// Passing false keeps the base close handling from going back. Cancelling goes through
        /// Update and CancelConnection instead, so a starting server can be stopped first.
        /// </summary>
        public ConnectingStatusWindow() : base(false)
        {
            StepsTitle = StringDefinitions.GetString("MainMenu_Process_ConnectingTitle");

            _backButton = new CandideIconLabelButton("arrow:left", IconFlag.Type16)
            {
                StringId = "Ui_Back",
                OnClickAction = CancelConnection,
                OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
            };

            var panel = new CandidePanel
            {
                Width = 250,
                Height = 150,
            };
            _statusText = new CandideTextLabel
            {
                StringId = "MainMenu_Connecting_Connecting",
                Wrap = true,
                TextAlign = TextHorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            panel.AddChild(_statusText);
            MainPanel.AddChild(panel);
            MainPanel.AddChild(_backButton);
        }

        /// <summary>
        /// The text colour and all three flags are reset on every show, so a repeat show does not
        /// inherit an earlier error or pending return.
        /// </summary>
        protected override void OnWindowShown()
        {
            _statusText.TextColor = StyleHelper.TextNormalColor;

            _errored = false;
            _waitForServerToStart = false;
            _waitingToGoBackToMainMenu = false;
            _backButton.Visible = true;

            // UpdateNetwork is set for as long as this window is open and cleared again in
            // OnWindowClosed.
            MainMenu.UpdateNetwork = true;

            SoundPlayer.PlayEventOneShot("event:/interface/main menu/ui_mainmenu_startgame", 1);

            var joinState = MainMenuUi.Controller.JoinGameState;

            base.OnWindowShown();

            // Without a character there is nothing to connect as, so the controller goes back
            // before any network or server work starts.
            if (joinState.SelectedCharacter == null)
            {
                WarningHelper.Warning("We're in the connecting phase but the selected character is not set. Reverting");
                MainMenuUi.Controller.Back();
                return;
            }

            // The step callback is registered before the check below, so a session that is already
            // running still reports its steps to this window.
            ConnectService.OnConnectionStepChange = OnConnectionStepChange;

            // If the game is currently connected, let's wait for it to run once more,
            // so we can resume the process. (Play again)
            if (ConnectService.State.Step != ConnectionStep.NotConnected &&
                ConnectService.State.Step != ConnectionStep.PasswordRequested &&
                ConnectService.State.Step != ConnectionStep.LoggingIn)
            {
                // Only NotConnected, PasswordRequested and LoggingIn let the process continue past
                // this point. Any other step, such as Playing, leaves the window waiting for
                // Update to call Back.
                _waitingToGoBackToMainMenu = true;
                return;
            }

            ConnectService.State.Character = joinState.SelectedCharacter;

            // The configuration starts from the defaults and takes the network library and
            // password from the join state. Only Host changes the port below.
            var config = MultiplayerConfiguration.GetDefaultConfig();
            config.NetworkLib = joinState.NetworkLib;
            config.Password = joinState.Password;

            // A Steam transport without an initialised Steam fails here, before the analytics
            // session or any server starts.
            if (config.NetworkLib.UsingSteam && !SteamManager.Initialized)
            {
                OnConnectionError(StringDefinitions.GetString("MainMenu_Process_SteamWarning"));
                return;
            }

            AnalyticsManager.StartSession();

            switch (joinState.ConnectType)
            {
                case ConnectType.Offline:
                    // Offline and Host both load the world from its folder. They use the backup
                    // state file when the world was loaded from a backup, and show an error if
                    // that file does not exist.
                    var path = Path.Combine(joinState.SelectedWorld.FolderPath, joinState.SelectedWorld.LoadedFromBackup ? "game_state_backup" : "game_state");
                    if (!File.Exists(path))
                    {
                        OnConnectionError(StringDefinitions.GetString("MainMenu_Process_WorldNotFound"));
                        return;
                    }

                    // Only Offline marks the config as offline. Host starts the same local server
                    // with a non-offline config.
                    config.Offline = true;


                    LocalHostServerManager.StartServer(joinState.SelectedWorld, path, config);
                    // Starting the server is followed by polling in InternalDraw rather than an
                    // immediate connect.
                    WaitForServerToStart(joinState, config);
                    break;
                case ConnectType.Join:
                    // Join connects straight to the join state's address and port, with no local
                    // server involved.
                    ConnectService.Connect(joinState.SelectedCharacter.CharacterModel.Name, joinState.IpAddress, joinState.Port, config);
                    break;
                case ConnectType.Host:
                    var path2 = Path.Combine(joinState.SelectedWorld.FolderPath, joinState.SelectedWorld.LoadedFromBackup ? "game_state_backup" : "game_state");
                    if (!File.Exists(path2))
                    {
                        OnConnectionError(StringDefinitions.GetString("MainMenu_Process_WorldNotFound"));
                        return;
                    }

                    // The host listens on the port chosen in the host window, which the client joins.
                    config.Port = (ushort)joinState.Port;
                    LocalHostServerManager.StartServer(joinState.SelectedWorld, path2, config);
                    WaitForServerToStart(joinState, config);
                    break;
                default:
                    // NotConnectedYet, and any other connect type not listed above, ends up here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Marks the step as WaitingForServerToStart and passes the connection details to Connect
        /// with a final true. The parameterless Connect call follows later from OnServerStarted.
        /// </summary>
        private void WaitForServerToStart(JoinGameState joinState, MultiplayerConfiguration config)
        {
            _waitForServerToStart = true;
            ConnectService.State.Step = ConnectionStep.WaitingForServerToStart;
            ConnectService.Connect(joinState.SelectedCharacter.CharacterModel.Name, joinState.IpAddress, joinState.Port, config, true);
        }

        private void OnServerStarted()
        {
            // If the server already errored, no point in keep going.
            if (_errored)
                return;

            ConnectService.Connect();
        }

        /// <summary>
        /// Maps each ConnectionStep to a status string id. LoginFailed, Disconnected and
        /// ConnectionError are routed to OnConnectionError. PasswordRequested inserts the password
        /// panel instead of changing the text. Any unknown step throws.
        /// </summary>
        private void OnConnectionStepChange(ConnectionStep step)
        {
            // If the server already errored, no point in keep going.
            if (_errored)
                return;

            switch (step)
            {
                case ConnectionStep.NotConnected:
                    _statusText.StringId = "MainMenu_Connecting_NotConnected";
                    break;
                case ConnectionStep.Connecting:
                    _statusText.StringId = "MainMenu_Connecting_Connecting";
                    break;
                case ConnectionStep.CheckingVersion:
                    _statusText.StringId = "MainMenu_Connecting_CheckingVersion";
                    break;
                case ConnectionStep.PasswordRequested:
                    PromptPasswordInput();
                    break;
                case ConnectionStep.LoggingIn:
                    _statusText.StringId = "MainMenu_Connecting_LoggingIn";
                    break;
                case ConnectionStep.LoginFailed:
                    // The server's own error message is shown when it is set, and a generic
                    // login-failure text when it is null.
                    OnConnectionError(ConnectService.State.ErrorMessage ?? StringDefinitions.GetString("MainMenu_Connecting_FailedLoggingIn"));
                    break;
                case ConnectionStep.LoadingGameState:
                    _statusText.StringId = "MainMenu_Connecting_LoadingGameState";
                    break;
                case ConnectionStep.Playing:
                    _statusText.StringId = "MainMenu_Connecting_Success";
                    break;
                case ConnectionStep.Disconnected:
                    OnConnectionError(StringDefinitions.GetString("MainMenu_Connecting_Disconnected"));
                    break;
                case ConnectionStep.ConnectionError:
                    OnConnectionError(StringDefinitions.GetString("MainMenu_Connecting_ConnectionFailed"));
                    break;
                case ConnectionStep.WaitingForServerToStart:
                    _statusText.StringId = "MainMenu_Connecting_StartingServer";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(step), step, null);
            }
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            MainMenu.UpdateNetwork = false;
        }

        public override void Update(GameTime gameTime)
        {
            // The close key only cancels while the back button is visible. CancelConnection hides
            // the button while a stopped server winds down, so further presses are ignored.
            if (_backButton.Visible && Keybinds.UiClose.Pressed())
            {
                CancelConnection();
                return;
            }

            // Back is delayed until the local server has left its starting phase, for example
            // after a cancel during launch.
            if (_waitingToGoBackToMainMenu && !LocalHostServerManager.ServerStarting)
            {
                MainMenuUi.Controller.Back();
                return;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Polling runs in the draw pass, once per drawn frame, while a server launch is pending
        /// and no return is pending.
        /// </summary>
        protected override void InternalDraw(UiRenderContext context)
        {
            // Poll server state if we're waiting for it to start
            if (_waitForServerToStart && !_waitingToGoBackToMainMenu)
            {
                if (BaseServer.Instance.Running)
                {
                    // The flag is cleared before the callback, so OnServerStarted runs only once
                    // per launch.
                    _waitForServerToStart = false;
                    OnServerStarted();
                }
                else if (BaseServer.Instance.FailedToStart || !LocalHostServerManager.StartedServer)
                {
                    // CancelConnection runs first, so the error text written after it replaces the
                    // server status text that the cancel sets. The return flag it sets then stops
                    // further polling, and Update goes back.
                    CancelConnection();
                    OnConnectionError(StringDefinitions.GetString("MainMenu_Connecting_FailedToStartGame"));
                }
                else
                {
                    // While the server is starting, the label shows the server manager's own
                    // status text instead of a string id.
                    _statusText.Text = LocalHostServerManager.Status.GetTranslation();
                }
            }

            base.InternalDraw(context);
        }

        private void PromptPasswordInput()
        {
            // Adds the password panel to the controller's flow. When this window is shown again at
            // PasswordRequested or LoggingIn, the step check in OnWindowShown lets the process
            // continue.
            MainMenuUi.Controller.InsertTemporaryState(MainMenuPanelState.InputServerPassword);
        }

        /// <summary>
        /// An error keeps the window open with warning-coloured text, and the player leaves through
        /// the back button.
        /// </summary>
        private void OnConnectionError(string message)
        {
            _statusText.Text = message;
            _statusText.TextColor = StyleHelper.TextWarningColor;
            _errored = true;
        }

        /// <summary>
        /// During a pending server launch, cancelling stops the server and leaves the return to
        /// Update. Otherwise it disconnects and goes back immediately.
        /// </summary>
        private void CancelConnection()
        {
            if (_waitForServerToStart)
            {
                LocalHostServerManager.StopServer();
                ConnectService.State.Step = ConnectionStep.NotConnected;
                _statusText.Text = LocalHostServerManager.Status.GetTranslation();
                _waitingToGoBackToMainMenu = true;
                _backButton.Visible = false;
                return;
            }

            if (_errored)
            {
                ConnectService.Disconnect(PostGameBehaviour.None);
            }
            else
            {
                ConnectService.Disconnect(PostGameBehaviour.None);
            }

            MainMenuUi.Controller.Back();
        }
    }
}
