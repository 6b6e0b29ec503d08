/*
 * Lets a Steam join request start joining a game. Init registers a callback for rich presence join
 * requests and also checks the launch command line, and both routes pass a connect string to
 * JoinGame. A connect string is 's' followed by a numeric Steam id, or 'i' followed by host:port.
 * JoinGame acts only from the main menu, where it either fills in the server step of a join
 * already in progress or resets the menu and starts a new join. CanJoinGame applies the same
 * format checks plus the main-menu check without joining.
 */
using System;
using System.Globalization;
using Calratec.CalratecUI;
using Calratec.CalratecUI.Windows;
using Calratec.MainMenu;
using Calratec.MainMenu.Ui;
using static Calratec.Scene.GameSceneManager;
using ObteRa.Server;
using Shared.Steam;
using Steamworks;
using Calratec.CandideUI;
using Calratec.CandideUI.Windows;

namespace Calratec.Steam
{
    public static class SteamIntegration
    {
        /// <summary>
        /// Kept in a static field so the callback registration stays alive for the whole run.
        /// </summary>
        private static Callback<GameRichPresenceJoinRequested_t> _joinGameRequestedCallback;
        private static bool _initialized;

        public static void Init()
        {
            if (_initialized)
            {
                return;
            }
            // This is set before the Steam check, so later calls do not retry when Steam failed to
            // start.
            _initialized = true;
            
            if (!SteamManager.Initialized)
            {
                return;
            }

            _joinGameRequestedCallback = Callback<GameRichPresenceJoinRequested_t>.Create(JoinGameRequested);
            CheckStartupJoin();
        }

        private static void JoinGameRequested(GameRichPresenceJoinRequested_t callback)
        {
            JoinGame(callback.m_rgchConnect);
        }
        
        private static void CheckStartupJoin()
        {
            // Reads up to 256 characters; a result of 0 or less means there is no launch command
            // line to act on.
            var commandLine = SteamApps.GetLaunchCommandLine(out var str, 256);

            if (commandLine <= 0)
            {
                return;
            }
            
            JoinGame(str);
        }

        public static bool CanJoinGame(string connectString)
        {
            if (string.IsNullOrWhiteSpace(connectString))
            {
                return false;
            }
            
            var type = connectString[0];
            var remainingSpan = connectString.AsSpan(1);

            switch (type)
            {
                case 's':
                    // For example, "s12345" passes; the id is only validated here.
                    if (!ulong.TryParse(remainingSpan, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                    {
                        return false;
                    }

                    break;
                
                case 'i':
                    var byIpSplit = connectString[1..].Split(":");

                    if (byIpSplit.Length != 2)
                    {
                        return false;
                    }

                    if (!int.TryParse(byIpSplit[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var port))
                    {
                        return false;
                    }
                    break;
            
                default:
                    return false;
            }

            var scene = GameSceneGame.CurrentScene;

            // Only the main menu can start a join, which matches the check in JoinGame.
            if (scene is not MainMenu.MainMenu)
            {
                return false;
            }
            
            return true;
        }

        public static void JoinGame(string connectString)
        {
            if (string.IsNullOrWhiteSpace(connectString))
            {
                return;
            }
            
            var type = connectString[0];
            var remainingSpan = connectString.AsSpan(1);
            
            string ip;
            NetworkLib netLib;
            int port;

            switch (type)
            {
                case 's':
                    netLib = NetworkLib.RiptideSteam;
                    if (!ulong.TryParse(remainingSpan, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                    {
                        return;
                    }

                    // For Steam connections the id text travels in the ip slot and the port is 0.
                    var connectionStringSteam = connectString[1..];
                    ip = connectionStringSteam;
                    port = 0;
                    break;
                
                case 'i':
                    netLib = NetworkLib.LiteNetLib;
                    var connectionStringIp = connectString[1..];
                    var byIpSplit = connectionStringIp.Split(":");

                    if (byIpSplit.Length != 2)
                    {
                        return;
                    }

                    if (!int.TryParse(byIpSplit[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
                    {
                        return;
                    }

                    ip = byIpSplit[0];
                    break;
            
                default:
                    return;
            }

            var scene = GameSceneGame.CurrentScene;
            
            // In a CandideEngine scene an error modal is shown when a desktop exists. Any other
            // scene that is not the main menu ignores the request silently.
            if (scene is CandideEngine)
            {
                if (CandideUiSystem.Desktop is not null)
                {
                    CandideModalWindow.ShowErrorModal(CandideUiSystem.Desktop, "You can only join another game while in the main menu");
                }

                return;
            }

            if (scene is not MainMenu.MainMenu mainMenu)
            {
                return;
            }
            
            // If the player has already picked a character and is on the server step, the address
            // is filled in and the menu advances past that step.
            if (MainMenuUi.Controller.State == MainMenuPanelState.SelectServer  && MainMenuUi.Controller.JoinGameState.SelectedCharacter is not null)
            {
                MainMenuUi.Controller.JoinGameState.IpAddress = ip;
                MainMenuUi.Controller.JoinGameState.Port = port;
                MainMenuUi.Controller.JoinGameState.NetworkLib = netLib;
                MainMenuUi.Controller.Next();
                return;
            }
            
            // Otherwise the menu restarts the join flow with these connection details, going
            // through character selection and then connecting.
            MainMenuUi.Controller.Reset();
            MainMenuUi.Controller.StartJoinProcess(new JoinGameState
            {
                ConnectType = ConnectType.Join,
                IpAddress = ip,
                Port = port,
                NetworkLib = netLib
            }, [MainMenuPanelState.SelectingCharacter, MainMenuPanelState.IsConnectingToServer]);
        }
    }
}
