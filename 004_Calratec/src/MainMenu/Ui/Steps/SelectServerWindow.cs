/*
 * Runs the join-multiplayer step: a Steam friends list of friends in a joinable session, and a
 * hidden advanced panel for typing an address and port. Update calls UpdateFriends every frame,
 * and it rebuilds the friends list every 4 seconds from Steam's friend data. Clicking a friend's
 * row joins through SteamIntegration with that friend's connect string. Connect parses the typed
 * address and port, picks the network library, writes them into the controller's JoinGameState,
 * moves to the next step and saves them as the last used values. OnWindowShown reads those values
 * back as defaults the next time the window opens.
 */
using System;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Helpers;
using Calratec.MainMenu.Ui.Components;
using Calratec.Steam;
using Calratec.UserSettings;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Server;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;

namespace Calratec.MainMenu.Ui.Steps
{
    public class SelectServerWindow : AbstractStepsWindow
    {
        private readonly CandideTextInputBox _ipInputBox;
        private readonly CandideTextInputBox _serverPort;
        private readonly CandideLabelButton _connectBtn;
        private readonly CandideVerticalStackPanel _createMenuPanel = new CandideVerticalStackPanel
        {
            Width = 300,
            DefaultColumnProportion = Proportion.Fill,
        };

        private readonly CandideVerticalStackPanel _steamMenuPanel = new CandideVerticalStackPanel
        {
            Width = 300,
            DefaultColumnProportion = Proportion.Fill,
        };
        /// <summary>
        /// UpdateFriends clears and refills this list. It sits inside a 140-pixel-high scroll
        /// viewer.
        /// </summary>
        private readonly CandideVerticalStackPanel _steamFriendsGamesList = new CandideVerticalStackPanel
        {
            Background = Color.Black,
        };
        /// <summary>
        /// Starts hidden. The advanced toggle sets its visibility, which also shows or hides the
        /// address, port and connect controls nested in it.
        /// </summary>
        private readonly CandideVerticalStackPanel _advancedAndLanPanel = new CandideVerticalStackPanel
        {
            Visible = false,
            Width = 300,
            DefaultColumnProportion = Proportion.Fill,
        };

        public SelectServerWindow() : base(true)
        {
            StepsTitle = StringDefinitions.GetString("SelectServer_JoinMultiplayer");

            var backButton = new CandideIconLabelButton("arrow:left", IconSet.DefaultIconFlag, 50)
            {
                StringId = "Ui_Back",
                OnClickAction = MainMenuUi.Controller.Back,
            };

            _ipInputBox = new CandideTextInputBox
            {
                Background = Color.Black,
                Padding = new CandideThickness(4),
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            _serverPort = new CandideTextInputBox()
            {
                Background = Color.Black,
                Padding = new CandideThickness(4),
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };

            _connectBtn = new CandideLabelButton(120)
            {
                OnClickAction = OnConnectClicked,
                Margin = new CandideThickness(0, 10, 0, 0),
                Padding = new CandideThickness(7, 5, 7, 7),
                HorizontalAlignment = HorizontalAlignment.Center,
                StringId = "SelectServer_Connect",
            };

            _createMenuPanel.AddChild(new CandideTextLabel
            {
                StringId = "SelectServer_Address",
            });
            _createMenuPanel.AddChild(_ipInputBox);

            _createMenuPanel.AddChild(new CandideTextLabel
            {
                StringId = "SelectServer_Port",
                Margin = new CandideThickness(0, 10, 0, 0),
            });
            _createMenuPanel.AddChild(_serverPort);

            _createMenuPanel.AddChild(_connectBtn);


            _steamMenuPanel.AddChild(new CandideTextLabel { StringId = "SelectServer_SteamInfo", HorizontalAlignment = HorizontalAlignment.Center, Padding = new CandideThickness(0, 0, 0, 6) });

            var steamFriendsScrollViewer = new CandideVerticalScrollViewer()
            {
                Padding = new CandideThickness(6, 0),
                Height = 140,
            };
            steamFriendsScrollViewer.SetChild(_steamFriendsGamesList);
            _steamMenuPanel.AddChild(new CandideHorizontalSeparator()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(6, 6, 6, 0),
            });
            _steamMenuPanel.AddChild(steamFriendsScrollViewer);
            _steamMenuPanel.AddChild(new CandideHorizontalSeparator()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(6, 0, 6, 6),
            });

            MainPanel.AddChild(_steamMenuPanel);

            // Add toggle advanced options button
            var advancedOptionsButton = new CandideToggleIconLabelButton("cog", IconSet.DefaultIconFlag)
            {
                Text = StringDefinitions.GetString("SelectServer_AdvancedOrLAN"),
                LockWhenToggledOn = false,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new CandideThickness(0, 0, 0, 6),
                Padding = new CandideThickness(2, 2, 4, 4),
            };
            // LockWhenToggledOn is false so the button can be toggled back off, and each toggle
            // copies its state onto the panel.
            advancedOptionsButton.Toggled += (_, b) =>
            {
                _advancedAndLanPanel.Visible = b;
            };

            MainPanel.AddChild(advancedOptionsButton);
            // Add connect options
            _advancedAndLanPanel.AddChild(_createMenuPanel);
            _advancedAndLanPanel.AddChild(new CandideHorizontalSeparator()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(0, 16),
            });
            MainPanel.AddChild(_advancedAndLanPanel);

            // Back button
            MainPanel.AddChild(backButton);
        }

        private void OnConnectClicked()
        {
            // Get ip address
            var addressInput = _ipInputBox.Text;
            var ipAddress = addressInput;
            // The port box is parsed with 8050 as the fallback argument.
            var port = ParseHelper.ParseInt(_serverPort.Text, 8050);
            // Check for port
            var colonIndex = addressInput.IndexOf(':');
            if (colonIndex != -1)
            {
                ipAddress = ipAddress.Substring(0, colonIndex);
                port = ParseHelper.ParseInt(addressInput.Substring(colonIndex + 1), port);
            }

            if (ulong.TryParse(ipAddress, out _))
            {
                // Steam IDs are just unsigned integers.
                MainMenuUi.Controller.JoinGameState.NetworkLib = NetworkLib.RiptideSteam;
            }
            else
            {
                // Otherwise assume ip address.
                MainMenuUi.Controller.JoinGameState.NetworkLib = NetworkLib.LiteNetLib;
            }

            // The join state is filled before Next so the following step reads this address, port
            // and library. The settings are saved afterwards.
            MainMenuUi.Controller.JoinGameState.IpAddress = ipAddress;
            MainMenuUi.Controller.JoinGameState.Port = port;

            // Move on to the create character state
            MainMenuUi.Controller.Next();

            // Save last used network join settings
            GameUserSettings.NetworkAutoSettings.LastIpAddress = ipAddress;
            GameUserSettings.NetworkAutoSettings.LastPort = port.ToString();
            GameUserSettings.SaveAutoSettings();
        }

        protected override void OnWindowShown()
        {
            var joinGameState = MainMenuUi.Controller.JoinGameState;
            // Values already in the join state, for example after coming back with Back, win over
            // the saved last-used values. A port of 0 counts as unset, and with nothing saved the
            // port box shows 8050.
            _ipInputBox.Text = joinGameState.IpAddress ?? GameUserSettings.NetworkAutoSettings.LastIpAddress ?? string.Empty;
            _serverPort.Text = joinGameState.Port != 0 ? joinGameState.Port.ToString() : GameUserSettings.NetworkAutoSettings.LastPort ?? 8050.ToString();
            // Always focus ip input
            _ipInputBox.Focus();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Update friends each 4 seconds
            UpdateFriends(gameTime);
        }

        /// <summary>
        /// Seconds since the last friends rebuild. Starting at 4 makes the first visible update
        /// rebuild at once instead of waiting.
        /// </summary>
        private float _steamFetchTimer = 4f;
        private void UpdateFriends(GameTime gameTime)
        {
            if (!_steamMenuPanel.Visible)
                return;

            _steamFetchTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (_steamFetchTimer < 4f)
                return;

            // The list isn't rebuilt while the pointer is over it, so rows don't vanish under a
            // click. The timer keeps counting, so the rebuild happens on the first frame after the
            // pointer leaves.
            if (_steamFriendsGamesList.IsHovered)
                return;

            // Rows are discarded and recreated from scratch each time, and the timer is reset. A
            // friend who stopped playing or no longer publishes a connect value is simply not
            // re-added.
            _steamFriendsGamesList.ClearChildren();
            _steamFetchTimer = 0f;

            var friendsCount = Steamworks.SteamFriends.GetFriendCount(Steamworks.EFriendFlags.k_EFriendFlagImmediate);
            for (var i = 0; i < friendsCount; i++)
            {
                var friendId = Steamworks.SteamFriends.GetFriendByIndex(i, Steamworks.EFriendFlags.k_EFriendFlagImmediate);

                // A row is added only for a friend who is in a game, whose game ID equals the
                // fixed ID below, and who publishes a "connect" rich presence value.
                if (!Steamworks.SteamFriends.GetFriendGamePlayed(friendId, out var gameInfo))
                {
                    continue;
                }

                if (gameInfo.m_gameID != new Steamworks.CGameID(1805320ul))
                {
                    // Not Romestead
                    continue;
                }

                var connectPresence = Steamworks.SteamFriends.GetFriendRichPresence(friendId, "connect");
                if (connectPresence == null)
                {
                    // No connect presence
                    continue;
                }

                // A friend whose connect string CanJoinGame rejects still gets a row, but it is
                // disabled and its avatar dimmed. The click handler captures the connect string.
                var canJoin = SteamIntegration.CanJoinGame(connectPresence);

                var listItem = new SteamFriendGameListItem(friendId, canJoin)
                {
                    OnClickAction = () =>
                    {
                        SteamIntegration.JoinGame(connectPresence);
                    },
                    Width = _steamMenuPanel.Width,
                };
                _steamFriendsGamesList.AddChild(listItem);
            }
        }
    }
}
