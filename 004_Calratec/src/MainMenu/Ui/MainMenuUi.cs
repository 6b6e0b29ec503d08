/*
 * Holds the shared main-menu flow. A mutable JoinGameState collects the choices made across steps.
 * MainMenuUi owns the single MainMenuUiController and gives it one window factory per panel state.
 * ShowUi hands the whole table to the controller, which closes open windows and rebuilds the
 * current state's window. Initialize runs that same rebuild on resolution changes. Each factory
 * returns a new centred, non-draggable window, so no window object survives from one visit to the
 * next.
 */
using System;
using System.Collections.Generic;
using Calratec.CalratecUI;
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.PauseMenuUi;
using Calratec.MainMenu.Ui.Steps;

namespace Calratec.MainMenu.Ui;

/// <summary>
/// A plain mutable bag of the choices for one join attempt. The controller keeps the current one in
/// its JoinGameState field, and fields a path does not need stay at their defaults, as the debug
/// shortcuts leave Password and HostServerSettings unset.
/// </summary>
public class JoinGameState
{
    public ConnectType ConnectType;
    public Shared.Models.Player.PlayerCharacterSaveModel SelectedCharacter;
    public string IpAddress;
    public int Port;
    public ObteRa.GameDescription SelectedWorld;
    public string Password;
    public HostServerSettings HostServerSettings;
    public ObteRa.Server.NetworkLib NetworkLib;
}

public static class MainMenuUi
{
    /// <summary>
    /// The one shared controller; windows reach the flow through this field, as the debug window
    /// does.
    /// </summary>
    public static readonly MainMenuUiController Controller = new MainMenuUiController();

    public static void Initialize(CandideDesktop desktop)
    {
        // An assignment, so calling Initialize again replaces the handler rather than adding a
        // second one.
        desktop.ResolutionChangedHandle = DesktopOnResolutionChanged;
    }

    private static void DesktopOnResolutionChanged(CandideDesktop desktop)
    {
        // Rebuilding the table also reopens the current state's window, because Setup calls
        // StateChanged directly even though the state itself is unchanged.
        ShowUi(desktop);
    }

    public static void ShowUi(CandideDesktop desktop)
    {
        // Every state the controller can switch to needs an entry here, because StateChanged
        // fetches the factory with the dictionary indexer, which throws KeyNotFoundException for a
        // missing key.
        Controller.Setup(desktop, new Dictionary<MainMenuPanelState, Func<CandideWindow>>()
        {
            // Default Window
            {
                MainMenuPanelState.Default,
                () =>
                    new MainMenuWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            // Character Selection
            {
                MainMenuPanelState.SelectingCharacter,
                () =>
                    new SelectCharacterWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            // World Selection
            {
                MainMenuPanelState.SelectingWorld,
                () =>
                    new SelectWorldWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.HostServer,
                () =>
                    new HostServerWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.IsConnectingToServer,
                () =>
                    new ConnectingStatusWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.SelectServer,
                () =>
                    new SelectServerWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.InputServerPassword,
                () =>
                    new ServerPasswordWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.CreatingWorld,
                () =>
                    new CreateWorldWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.CreatingCharacter,
                () =>
                    new CreateCharacterWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.Settings,
                () =>
                {
                    // Settings reuses the pause-menu window, with its resume action bound to
                    // Controller.Back, so resuming returns to the previous step or to the default
                    // panel.
                    var window = PauseUi.GetWindow(true);
                    window.ResumeAction = () =>
                    {
                        Controller.Back();
                    };
                    return window;
                }
            },
            {
                MainMenuPanelState.PostGame,
                () =>
                    new PostGameWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
            {
                MainMenuPanelState.Multiplayer,
                () =>
                    new MultiplayerWindow()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        DragDirection = DragDirection.None,
                    }
            },
        });
    }

    public static void OnConnectionError(string invalidGameStateRetry)
    {
    }

    public static void SetStatusText(string s)
    {
    }
}
