/*
 * Shows progress while the game's saves finish after leaving a session, then exits the game,
 * offers Back, or steps back at once, according to ConnectService.PostGameBehaviour.
 * HandlePostGameBehaviour queues the PostGame panel when a behaviour is set and stops the client
 * and, for offline or hosted sessions, the local server. When shown, the window starts the world,
 * character and world-map saves the connection type allows and keeps their tasks in fields.
 * InternalDraw polls those tasks every frame, copying status text queued by the world save's
 * callback and showing an error plus the back button if any task faulted.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Calratec.MainMenu.Ui.Components;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Saving;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using Shared.Text;

namespace Calratec.MainMenu.Ui.Steps;

public class PostGameWindow : AbstractStepsWindow
{
    /// <summary>
    /// Hidden until saving ends with Save or with a failure; Update treats UiClose as a click only
    /// while it is visible.
    /// </summary>
    private readonly CandideIconLabelButton _backButton;
    private readonly CandideTextLabel _statusText;
    private readonly CandideTextLabel _errorText;

    /// <summary>
    /// Each task stays null when that save wasn't started for the current showing, which the poll
    /// treats the same as finished.
    /// </summary>
    private Task _characterSaveTask;
    private Task _worldSaveTask;
    private Task _worldMapSaveTask;

    /// <summary>
    /// Written by WorldSaveStepCallback and copied into the status label by the draw-time poll only
    /// while some save task is still running.
    /// </summary>
    private string _queuedTextChange;

    public PostGameWindow() : base(false)
    {
        StepsTitle = StringDefinitions.GetString("PostGame_Disconnecting");

        _backButton = new CandideIconLabelButton("arrow:left", IconFlag.Default, 50)
        {
            StringId = "Ui_Back",
            OnClickAction = OnClicked_BackButton,
            Visible = false
        };

        var panel = new CandidePanel
        {
            Width = 250,
            Height = 150
        };

        _statusText = new CandideTextLabel
        {
            Text = "",
            Wrap = true,
            TextAlign = TextHorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        panel.AddChild(_statusText);
        
        _errorText = new CandideTextLabel
        {
            Text = string.Empty,
            Wrap = true,
            TextAlign = TextHorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            TextColor = Calratec.Graphics.StyleHelper.TextWarningColor
        };

        // The error line sits above the fixed-size status panel, with the back button last.
        MainPanel.AddChild(_errorText);
        MainPanel.AddChild(panel);
        MainPanel.AddChild(_backButton);
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();

        // Each showing starts with the back button hidden, the error cleared and the task fields
        // reset, so results from an earlier session cannot end the new wait early.
        _backButton.Visible = false;

        _errorText.Text = string.Empty;

        // A connection error stored by ConnectService is shown at once, while saving still
        // proceeds below.
        if (ConnectService.State.ErrorMessage != null)
        {
            ShowError(ConnectService.State.ErrorMessage);
        }

        _worldSaveTask = null;
        _characterSaveTask = null;
        _worldMapSaveTask = null;

        var shouldSaveWorld = false;
        var shouldSaveCharacter = false;
        var shouldSaveWorldMap = false;

        // Join saves the character and world map but not the world; Offline and Host save all
        // three. Any other connect type, including NotConnectedYet, throws here.
        switch (MainMenuUi.Controller.JoinGameState.ConnectType)
        {
            case ConnectType.Offline:
                shouldSaveWorld = true;
                shouldSaveCharacter = true;
                shouldSaveWorldMap = true;
                break;
            case ConnectType.Join:
                shouldSaveCharacter = true;
                shouldSaveWorldMap = true;
                break;
            case ConnectType.Host:
                shouldSaveWorld = true;
                shouldSaveCharacter = true;
                shouldSaveWorldMap = true;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (GameState.LocalPlayer.Character == null)
        {
            // If the local player didn't even spawn with a character, don't bother saving the character or world map.
            shouldSaveCharacter = false;
            shouldSaveWorldMap = false;
        }

        if (shouldSaveWorld)
        {
            // The world is saved into a folder named after the selected world under the
            // saved-worlds folder, with progress reported through WorldSaveStepCallback.
            var worldSaveFolderPath = GameModels.Helpers.GamePathHelper.GetFolderPath(
                GameModels.Helpers.GameFolder.SavedWorlds);
            worldSaveFolderPath = Path.Combine(worldSaveFolderPath, MainMenuUi.Controller.JoinGameState.SelectedWorld.Name);

            _worldSaveTask = GameSaveManager.SaveWithCallbacks(worldSaveFolderPath, WorldSaveStepCallback);
        }

        if (shouldSaveCharacter)
        {
            var character = GameState.LocalPlayer.Character;
            var loadedCharacterSaveModel = ConnectService.State.Character;
            if (character != null && character.Character.Name == loadedCharacterSaveModel.CharacterModel.Name)
            {
                // We don't want to save the character if the disconnect happened before client finished loading and the character model is not the one that was loaded.

                _characterSaveTask = CharacterSaveManager.SaveCharacter(
                    character.Character,
                    loadedCharacterSaveModel.SaveFileName,
                    loadedCharacterSaveModel.LoadedFromBackup,
                    loadedCharacterSaveModel.TimePlayedAtLoad);
            }
        }

        if (shouldSaveWorldMap)
        {
            // The map save reports no progress, so while it runs the status only changes if the
            // world save has queued text.
            _worldMapSaveTask = WorldMapSaveManager.SaveWorldMap();
        }

        
        // For both Save and SaveAndExit, starting any save shows the saving text and leaves the
        // rest to the draw-time poll; with no save started the method just ends, and the next poll
        // takes the finishing branch straight away. None should not reach this window, so it warns
        // and steps back.
        switch (ConnectService.PostGameBehaviour)
        {
            case PostGameBehaviour.SaveAndExit:
            {
                if (_characterSaveTask != null || _worldMapSaveTask != null || _worldSaveTask != null)
                {
                    ShowText(StringDefinitions.GetString("PostGame_Saving"));
                    return;
                }

                break;
            }
            case PostGameBehaviour.Save:
            {
                if (_characterSaveTask != null || _worldMapSaveTask != null || _worldSaveTask != null)
                {
                    ShowText(StringDefinitions.GetString("PostGame_Saving"));
                    return;
                }

                break;
            }
            case PostGameBehaviour.None:
            {
                WarningHelper.Warning(
                    $"Landed in {nameof(PostGameWindow)} but {nameof(PostGameBehaviour)} was set to {PostGameBehaviour.None}. Going back.");
                MainMenuUi.Controller.Back();
                return;
            }
            default:
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Maps the world save's progress steps 0, 1 and 2 to the serializing, writing and saved texts;
    /// any other step leaves the queued text as it was. The text is only stored here, never written
    /// to the label directly.
    /// </summary>
    private void WorldSaveStepCallback(int saveStep)
    {
        switch (saveStep)
        {
            case 0:
                _queuedTextChange = StringDefinitions.GetString("PostGame_SerializingData");
                break;
            case 1:
                _queuedTextChange = StringDefinitions.GetString("PostGame_WritingData");
                break;
            case 2:
                _queuedTextChange = StringDefinitions.GetString("PostGame_GameSaved");
                break;
        }
    }

    private void ShowText(string message)
    {
        _statusText.Text = message;
    }

    private void ShowError(string message)
    {
        _errorText.Text = message;
    }

    /// <summary>
    /// Ends the analytics session before leaving, matching HandlePostGameBehaviour's path when no
    /// post-game behaviour is set.
    /// </summary>
    private void OnClicked_BackButton()
    {
        AnalyticsManager.EndSession();
        MainMenuUi.Controller.Back();
    }

    public override void Update(GameTime gameTime)
    {
        // The return skips base.Update for the frame in which the back action runs.
        if (_backButton.Visible && Input.Keybinds.UiClose.Pressed())
        {
            OnClicked_BackButton();
            return;
        }

        base.Update(gameTime);
    }

    /// <summary>
    /// Runs each frame from InternalDraw. It checks the character, map and world tasks in that
    /// order, returning early while any is unfinished and refreshing the status from
    /// _queuedTextChange meanwhile. Once none is running, a fault takes priority over the
    /// PostGameBehaviour branch.
    /// </summary>
    private void UpdateWaitForPostGameBehaviours()
    {
        if (_characterSaveTask != null && !_characterSaveTask.IsCompleted)
        {
            if (_queuedTextChange != null)
            {
                ShowText(_queuedTextChange);
            }

            return;
        }
        
        if (_worldMapSaveTask != null && !_worldMapSaveTask.IsCompleted)
        {
            if (_queuedTextChange != null)
            {
                ShowText(_queuedTextChange);
            }

            return;
        }
        
        if (_worldSaveTask != null && !_worldSaveTask.IsCompleted)
        {
            if (_queuedTextChange != null)
            {
                ShowText(_queuedTextChange);
            }

            return;
        }

        // A failed world, character or map save is reported instead of the normal exit or "saved"
        // path. The error is tracked once, guarded by the empty error text.
        var failedTask = _worldSaveTask is { IsFaulted: true } ? _worldSaveTask
            : _characterSaveTask is { IsFaulted: true } ? _characterSaveTask
            : _worldMapSaveTask is { IsFaulted: true } ? _worldMapSaveTask
            : null;
        if (failedTask != null)
        {
            if (_errorText.Text == string.Empty)
            {
                var saveName = failedTask == _worldSaveTask ? "World" : failedTask == _characterSaveTask ? "Character" : "World map";
                ShowError(StringDefinitions.GetString("PostGame_SavingError"));
                AnalyticsManager.TrackError($"{saveName} save thread crashed.\n{failedTask.Exception}");
            }

            // Set on every poll after a failure, so the window stays here until the player goes
            // back.
            _backButton.Visible = true;
            return;
        }
        
        // All saves have finished: SaveAndExit closes the game, Save shows the saved text and the
        // back button, and None warns and steps back.
        switch (ConnectService.PostGameBehaviour)
        {
            case PostGameBehaviour.SaveAndExit:
            {
                Globals.Game.Game.Exit();
                break;
            }
            case PostGameBehaviour.Save:
            {
                ShowText(StringDefinitions.GetString("PostGame_Saved"));
                _backButton.Visible = true;
                break;
            }
            case PostGameBehaviour.None:
            {
                WarningHelper.Warning(
                    $"Landed in the {nameof(Update)} loop of {nameof(PostGameWindow)} but {nameof(PostGameBehaviour)} was set to {PostGameBehaviour.None}. Going back.");
                MainMenuUi.Controller.Back();
                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Polling sits in the draw path, so save progress is checked only while this window is
        // being drawn, and before its contents render.
        UpdateWaitForPostGameBehaviours();
        base.InternalDraw(context);
    }
    
    public static void HandlePostGameBehaviour()
    {
        var mainMenuUi = MainMenuUi.Controller;

        // Without a join state there is nothing to tear down, so the method returns before
        // stopping anything.
        if (mainMenuUi.JoinGameState == null) return;

        if (ConnectService.PostGameBehaviour != PostGameBehaviour.None)
        {
            // A one-step join process whose only state is PostGame at index 0; reusing the current
            // JoinGameState lets OnWindowShown see the same connect type and selected world.
            mainMenuUi.StartJoinProcess(mainMenuUi.JoinGameState, [MainMenuPanelState.PostGame], 0);
        }
        else
        {
            AnalyticsManager.EndSession();
        }

        // Offline and Host stop the local host server as well as the client, Join stops only the
        // client, and NotConnectedYet stops nothing.
        switch (mainMenuUi.JoinGameState.ConnectType)
        {
            case ConnectType.Offline:
                NetworkManager.StopClient();
                LocalHostServerManager.StopServer();

                break;
            case ConnectType.Join:
                NetworkManager.StopClient();
                break;
            case ConnectType.Host:
                NetworkManager.StopClient();
                LocalHostServerManager.StopServer();
                break;
            case ConnectType.NotConnectedYet:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
