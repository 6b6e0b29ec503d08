/*
 * Builds the main menu as a centred, borderless column of buttons: single player, multiplayer,
 * settings, bug report, an optional QQ QR-code toggle, and exit. The play and settings buttons do
 * not open panels themselves. Each passes a JoinGameState and a list of MainMenuPanelState values
 * to MainMenuUi.Controller.StartJoinProcess, and the controller leads the player through those
 * panels. Each time the menu is shown, it also opens a separate version label window in the
 * bottom-right corner, plus a debug window when Globals.Debug is set. CreateMenuButton is public
 * and static, so other menus can build buttons with the same style, margins and click sound.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.Sound;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using ObteRa;
using ObteRa.Server;
using FontStashSharp;
using FontStashSharp.RichText;
using Shared;
using Shared.Text;
using System;
using Calratec;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;
using Shared.Analytics;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.Toolkit;
using Shared.Steam;

namespace Calratec.MainMenu.Ui
{
    public class MainMenuWindow : CandideWindow
    {
        private readonly CandideButtonBase _btnSinglePlayer;
        private readonly CandideButtonBase _btnMultiPlayer;
        private readonly CandideButtonBase _btnSettings;
        private readonly CandideButtonBase _btnWishlist;
        private readonly CandideButtonBase _btnFeedback;
        private readonly CandideButtonBase _btnCredits;
        private readonly CandideButtonBase _btnExit;
        /// <summary>
        /// The QR-code window that is currently open, or null. The QQ icon button uses it to toggle
        /// that window, and the window's Closed handler sets it back to null.
        /// </summary>
        private CalratecExtendedWindow _qqWindow;

        /// <summary>
        /// Builds the whole widget tree once, in the order the buttons appear on screen.
        /// </summary>
        public MainMenuWindow() : base(WindowGraphics.None)
        {
            var mainPanel = new CandideVerticalStackPanel
            {
                Width = 170,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };


            // The second thickness value, 160, pads the panel, so the buttons sit below the exact
            // centre of the screen.
            mainPanel.Padding = new CandideThickness(0, 160, 0, 0);

            // Every button here passes a null icon id, so CreateMenuButton builds a plain label
            // button for each of them.
            _btnSinglePlayer = CreateMenuButton(StringDefinitions.GetString("MainMenu_SinglePlayer"), null);
            _btnSinglePlayer.OnClickAction += () =>
            {
                // Single player still uses the network join path. It makes an Offline connection
                // to a fixed local endpoint, using Riptide over Steam when Steam has initialised
                // and LiteNetLib otherwise. The list gives the controller this flow's panels:
                // character, then world, then the connecting status window.
                MainMenuUi.Controller.StartJoinProcess(new JoinGameState
                {
                    ConnectType = ConnectType.Offline,
                    IpAddress = "127.0.0.1",
                    Port = 8050,
                    NetworkLib = SteamManager.Initialized ? NetworkLib.RiptideSteam : NetworkLib.LiteNetLib,
                }, [
                    MainMenuPanelState.SelectingCharacter,
                    MainMenuPanelState.SelectingWorld,
                    MainMenuPanelState.IsConnectingToServer
                ]);
            };

            _btnMultiPlayer = CreateMenuButton(StringDefinitions.GetString("MainMenu_Multiplayer"), null);
            _btnMultiPlayer.OnClickAction += () =>
            {
                // ConnectingStatusWindow throws on NotConnectedYet because its switch only accepts
                // Offline, Join and Host. The Multiplayer panel must therefore set one of those
                // before the connecting step is reached.
                MainMenuUi.Controller.StartJoinProcess(new JoinGameState()
                {
                    ConnectType = ConnectType.NotConnectedYet,
                }, [
                    MainMenuPanelState.Multiplayer,
                ]);
            };

            _btnSettings = CreateMenuButton(StringDefinitions.GetString("MainMenu_Settings"), null);
            _btnSettings.OnClickAction += () =>
            {
                // Settings reuses the join process only to move the controller to the Settings
                // panel and then to Default. The connecting panel is not in this list.
                MainMenuUi.Controller.StartJoinProcess(new JoinGameState()
                {
                    ConnectType = ConnectType.Offline,
                }, [
                    MainMenuPanelState.Settings,
                    MainMenuPanelState.Default,
                ]);
            };


            _btnFeedback = CreateMenuButton(StringDefinitions.GetString("MainMenu_ReportABug"), null);
            _btnFeedback.OnClickAction += () =>
            {
                // The Chinese build opens Globals.QqUrl. Every other build opens the game's Steam
                // community discussions page, and passes an extra true flag to UrlHelper.
                if (SharedGlobals.ChineseVersion)
                {
                    UrlHelper.OpenUrl(Globals.QqUrl);
                }
                else
                {
                    const int discussionTab = 3;
                    UrlHelper.OpenUrl($"https://steamcommunity.com/app/YOUR_STEAM_APP_ID/discussions/{discussionTab}/", true);
                }
            };

            // Exit is the last item, so isLastItem removes the bottom gap that the other buttons
            // keep.
            _btnExit = CreateMenuButton(StringDefinitions.GetString("MainMenu_Exit"), null, true);
            _btnExit.OnClickAction += () =>
            {
                Globals.Game.Game.Exit();
            };

            // Children stack from top to bottom in the order they are added. The two separators
            // divide the play buttons, the support buttons and exit.
            mainPanel.AddChild(_btnSinglePlayer);
            mainPanel.AddChild(_btnMultiPlayer);
            mainPanel.AddChild(new CandideHorizontalSeparator
            {
                DecorationType = HorizontalDecorationType.Large,
                Width = 170,
                Height = 4,
                Margin = new CandideThickness(0, 4, 0, 8),
            });

            mainPanel.AddChild(_btnSettings);
            mainPanel.AddChild(_btnFeedback);
            // The QQ icon button is only built for the Chinese build. Clicking it toggles a window
            // that shows a QR code image.
            if (SharedGlobals.ChineseVersion)
            {
                var iconButtonType = new CandideIconButton("qq", IconFlag.Type16)
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click"
                };
                iconButtonType.OnClickAction += () =>
                {
                    // Without a Desktop there is nothing to size the window against or show it on,
                    // so the click does nothing.
                    if (Desktop == null)
                        return;

                    // A second click while the QR window is open closes it instead of stacking
                    // another one. The Closed handler below then clears the field.
                    if (_qqWindow != null)
                    {
                        _qqWindow.Close();
                        return;
                    }

                    // The left margin is 5% of the desktop width divided by InterfaceScale. For
                    // example, a 1920-wide desktop at scale 2 gives (int)(96 / 2) = 48. The image
                    // scale below is divided by InterfaceScale in the same way.
                    _qqWindow = new CalratecExtendedWindow(WindowGraphics.Standard)
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Center,
                        CloseOnUiClosedPress = true,
                        Margin = new CandideThickness((int) (Desktop.DesktopWidth * 0.05f / Globals.InterfaceScale), 0, 0, 0),
                    };

                    var sheet = Content.SpriteSheet("media/localization/china/qq_qr_code");
                    // The QR image is sized to 80% of the desktop height and then divided by
                    // InterfaceScale. For example, a 1080-high desktop, a 540-pixel sprite and
                    // scale 2 give 1080 × 0.8 / 540 = 1.6, then 0.8.
                    var scale = Desktop.DesktopHeight * 0.8f / sheet.SpriteHeight;
                    scale /= Globals.InterfaceScale;

                    var qqImage = new CandideImage
                    {
                        SpriteSheet = sheet,
                        Frame = 0,
                        ImageRotation = 0,
                        Repeating = false,
                        Scale = new Vector2(scale, scale),
                    };

                    _qqWindow.SetChild(qqImage);

                    _qqWindow.Show(Desktop);
                    _qqWindow.RequestFocus();
                    // Clearing the field on close covers every way the window can close, including
                    // the UI close key enabled by CloseOnUiClosedPress. After that, the next click
                    // builds a fresh window instead of calling Close on a closed one.
                    _qqWindow.Closed += (_, _) => { _qqWindow = null; };
                };

                mainPanel.AddChild(iconButtonType);
            }

            mainPanel.AddChild(new CandideHorizontalSeparator
            {
                DecorationType = HorizontalDecorationType.Large,
                Width = 170,
                Height = 4,
                Margin = new CandideThickness(0, 4, 0, 8),
            });

            mainPanel.AddChild(_btnExit);

            SetChild(mainPanel);
        }

        /// <summary>
        /// Every call creates and shows new windows on the Desktop: a version label window, and a
        /// debug window in debug mode. These are separate windows, not children of this menu.
        /// </summary>
        protected override void OnWindowShown()
        {
            base.OnWindowShown();

            if (Globals.Debug && Desktop != null)
            {
                new DebugMainMenuWindow
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                }.Show(Desktop);
            }

            if (Desktop != null)
            {
                var verWindow = new CandideWindow(WindowGraphics.None)
                {
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                // Right and bottom padding of 20 and 12 keep the labels away from the screen
                // corner.
                var verPanel = new CandideVerticalStackPanel
                {
                    Padding = new CandideThickness(0, 0, 20, 12)
                };

                verPanel.AddChild(new CandideTextLabel
                {
                    Text = @"EA",
                    Margin = new CandideThickness(0, 6, 0, 0)
                });

                verPanel.AddChild(new CandideTextLabel
                {
                    Text = $"Version: {GameplayGlobals.Version}",
                    Margin = new CandideThickness(0, 0, 0, 0)
                });

                verWindow.SetChild(verPanel);
                verWindow.Show(Desktop);
            }
        }

        /// <summary>
        /// With no icon id, this builds a 180-wide label button. With an icon id, it builds a plain
        /// button holding a panel with the same icon twice and centred translated text. Both kinds
        /// share the DarkRed style, a 6-pixel bottom gap unless isLastItem is set, Stretch or
        /// Center alignment depending on stretch, and the menu click sound. onClick is assigned
        /// directly, and callers can still add handlers later with +=, as the constructor does.
        /// </summary>
        public static CandideButtonBase CreateMenuButton(string text, string iconId,
            bool isLastItem = false, Action onClick = null, bool stretch = true)
        {
            CandideButtonBase button;

            if (iconId == null)
            {
                button = new CandideLabelButton(180)
                {
                    Text = text,
                    Padding = new CandideThickness(7, 5, 7, 7),
                    Margin = isLastItem ? CandideThickness.Zero : new CandideThickness(0, 0, 0, 6),
                    HorizontalAlignment = stretch ? HorizontalAlignment.Stretch : HorizontalAlignment.Center,
                    ButtonStyle = CandideButtonStyle.DarkRed,
                    OnClickAction = onClick
                };
            }
            else
            {
                button = new CandideButtonBase
                {
                    Padding = new CandideThickness(0, 3, 2, 3),
                    Margin = isLastItem ? CandideThickness.Zero : new CandideThickness(0, 0, 0, 6),
                    HorizontalAlignment = stretch ? HorizontalAlignment.Stretch : HorizontalAlignment.Center,
                    ButtonStyle = CandideButtonStyle.DarkRed,
                    OnClickAction = onClick
                };
                var panel = new CandidePanel();


                var textComponent = new TranslationCenteredTextLayout(180, 18)
                {
                    TextAlign = TextHorizontalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = text
                };

                var leftIcon = new CandideIcon(IconFlag.Type16)
                {
                    Icon = iconId,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new CandideThickness(0, 0, 1, 0),
                };

                var rightIcon = new CandideIcon(IconFlag.Type16)
                {
                    Icon = iconId,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new CandideThickness(4, 0, 0, 0),
                };

                panel.AddChild(leftIcon);
                panel.AddChild(rightIcon);
                panel.AddChild(textComponent);

                button.SetChild(panel);
            }

            // The click sound is set after both branches, so every button built here plays it.
            button.OnClickedSoundEvent = "event:/interface/main menu/ui_mainmenu_click";

            return button;
        }
    }
}
