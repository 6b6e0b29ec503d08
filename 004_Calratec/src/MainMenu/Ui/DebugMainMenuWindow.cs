/*
 * Builds a vertical stack of three shortcut buttons, each starting the main-menu join flow
 * directly at the connecting screen and skipping character and world selection. Every click builds
 * a fresh JoinGameState from the first saved character, adding the quick single-player world for
 * offline and host, all on loopback port 8050. Buttons whose saves are missing are disabled once,
 * when the window is built. Update also maps the gamepad Start button to the single-player
 * shortcut.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.MainMenu.Ui.Steps;
using ObteRa.Server;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Calratec.MainMenu.Ui;

/// <summary>
/// This is a window meant for fast debugging, contains quick Single and Multiplayer buttons.
/// </summary>
public class DebugMainMenuWindow : CandideWindow
{
    private readonly CandideButtonBase _btnQuickSingleplayer;
    private readonly CandideButtonBase _btnQuickHostSteam;
    private readonly CandideButtonBase _btnQuickConnectLocal;

    public DebugMainMenuWindow()
    {
        CandideVerticalStackPanel mainPanel = new CandideVerticalStackPanel();

        // Offline session over LiteNetLib; both the character and the world are looked up at click
        // time, not at construction.
        _btnQuickSingleplayer = CreateMenuButton("Quick Singleplayer", "sam");
        _btnQuickSingleplayer.OnClickAction += () =>
        {
            MainMenuUi.Controller.StartJoinProcess(
                new JoinGameState()
                {
                    ConnectType = ConnectType.Offline,
                    IpAddress = "127.0.0.1",
                    Port = 8050,
                    SelectedCharacter = CharacterSaveManager.GetFirstCharacter(),
                    SelectedWorld = CharacterSaveManager.GetQuickSinglePlayerWorld(),
                    NetworkLib = NetworkLib.LiteNetLib,
                },
                [MainMenuPanelState.IsConnectingToServer]);
        };
        // Checked only in the constructor, so saves created afterwards do not enable the button in
        // this instance.
        if (CharacterSaveManager.GetFirstCharacter() is null || CharacterSaveManager.GetQuickSinglePlayerWorld() is null)
        {
            _btnQuickSingleplayer.Enabled = false;
        }
        mainPanel.AddChild(_btnQuickSingleplayer);

        // Joins an existing server, so only a character is needed and SelectedWorld is left unset.
        _btnQuickConnectLocal = CreateMenuButton("Quick Connect Local", "sam");
        _btnQuickConnectLocal.OnClickAction += () =>
        {
            MainMenuUi.Controller.StartJoinProcess(
                new JoinGameState()
                {
                    ConnectType = ConnectType.Join,
                    IpAddress = "127.0.0.1",
                    Port = 8050,
                    SelectedCharacter = CharacterSaveManager.GetFirstCharacter(),
                    NetworkLib = NetworkLib.LiteNetLib,
                },
                [MainMenuPanelState.IsConnectingToServer]);
        };
        if (CharacterSaveManager.GetFirstCharacter() is null)
        {
            _btnQuickConnectLocal.Enabled = false;
        }
        mainPanel.AddChild(_btnQuickConnectLocal);

        mainPanel.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(0, 12),
        });

        // Hosts over RiptideSteam with the same character and world as the single-player shortcut.
        _btnQuickHostSteam = CreateMenuButton("Quick Host (Steam)", "sam");
        _btnQuickHostSteam.OnClickAction += () =>
        {
            MainMenuUi.Controller.StartJoinProcess(
                new JoinGameState()
                {
                    ConnectType = ConnectType.Host,
                    IpAddress = "127.0.0.1",
                    Port = 8050,
                    SelectedCharacter = CharacterSaveManager.GetFirstCharacter(),
                    SelectedWorld = CharacterSaveManager.GetQuickSinglePlayerWorld(),
                    NetworkLib = NetworkLib.RiptideSteam,
                },
                [MainMenuPanelState.IsConnectingToServer]);
        };
        if (CharacterSaveManager.GetFirstCharacter() is null || CharacterSaveManager.GetQuickSinglePlayerWorld() is null)
        {
            _btnQuickHostSteam.Enabled = false;
        }
        mainPanel.AddChild(_btnQuickHostSteam);

        SetChild(mainPanel);
    }

    /// <summary>
    /// Builds a stretched icon button of size 180 with the given label and icon id; isLastItem
    /// replaces the spacing margin with zero.
    /// </summary>
    private CandideButtonBase CreateMenuButton(string text, string iconId, bool isLastItem = false)
    {
        return new CandideGridIconLabelButton(iconId, size: 180)
        {
            Text = text,
            Padding = new CandideThickness(0, 3, 2, 3),
            Margin = isLastItem ? CandideThickness.Zero : new CandideThickness(0, 0, 0, 6),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            CandideIcon =
            {
                Margin = new CandideThickness(0,0,4,0),
                Padding = new CandideThickness(0,0,0,0),
            },
        };
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // Runs the single-player click action directly when Start is pressed, after the base
        // update has run.
        if (Input.InputManager.Pressed(Buttons.Start))
        {
            _btnQuickSingleplayer.OnClickAction?.Invoke();
        }
    }
}
