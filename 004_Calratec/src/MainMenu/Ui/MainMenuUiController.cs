/*
 * Runs the main menu as a state machine over panel states, showing one freshly built window per
 * state and keeping an ordered step list for a join flow. StartJoinProcess appends steps and jumps
 * to one of them. Next and Back move through the list, and temporary steps added with
 * InsertTemporaryState are removed when left. Setup must be called before any state change, since
 * StateChanged uses the desktop and the window table it stores.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
using Calratec.Multiplayer.Services;
using Calratec.Sound;

namespace Calratec.MainMenu.Ui;

public class MainMenuUiController
{
    public JoinGameState JoinGameState;

    private Dictionary<MainMenuPanelState, Func<CandideWindow>> _windows = new();

    /// <summary>
    /// The steps of the current flow; a temporary step is removed when Next or Back leaves it.
    /// </summary>
    private readonly List<(MainMenuPanelState state, bool temporary)> _steps = new();

    private int _stepIndex = 0;

    private CandideDesktop _desktop;

    private MainMenuPanelState _state;
    public MainMenuPanelState State
    {
        get => _state;
        set
        {
            // Setting the current state again does nothing, so it neither rebuilds the window nor
            // clears the steps.
            if (_state == value) return;
            _state = value;
            StateChanged();
        }
    }

    private void StateChanged()
    {
        _desktop.CloseAll();
        // Closes every desktop window and shows a newly built one; entering Default also empties
        // the step list.
        _windows[_state]().Show(_desktop);
        switch (_state)
        {
            case MainMenuPanelState.Default:
                _steps.Clear();
                break;

            case MainMenuPanelState.IsConnectingToServer:
            case MainMenuPanelState.ErrorHappened:
            case MainMenuPanelState.SelectingCharacter:
            case MainMenuPanelState.SelectingWorld:
            case MainMenuPanelState.CreatingCharacter:
            case MainMenuPanelState.CreatingWorld:
            case MainMenuPanelState.HostServer:
            case MainMenuPanelState.SelectServer:
            case MainMenuPanelState.InputServerPassword:
            case MainMenuPanelState.PostGame:
            case MainMenuPanelState.Settings:
            case MainMenuPanelState.Multiplayer:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void Setup(CandideDesktop desktop, Dictionary<MainMenuPanelState, Func<CandideWindow>> windows)
    {
        _desktop?.CloseAll();
        _desktop = desktop;
        _windows = windows;
        StateChanged();
    }

    public void Back()
    {
        // With no steps, Back resets the index and goes straight to Default without playing the
        // back sound.
        if (_steps.Count == 0)
        {
            _stepIndex = 0;
            State = MainMenuPanelState.Default;
            return;
        }

        // Example: with steps [A, T(temporary)] at index 1, Back removes T, moves to index 0 and
        // shows A.
        if (_steps[_stepIndex].temporary)
        {
            _steps.RemoveAt(_stepIndex);
        }
        SoundPlayer.PlayEventOneShot("event:/interface/main menu/ui_mainmenu_back");

        if (_stepIndex == 0)
        {
            State = MainMenuPanelState.Default;
            return;
        }

        _stepIndex--;
        State = _steps[_stepIndex].state;
    }

    public void Next()
    {
        // Removing a temporary step slides the next one into the same index: [A, T, B] at index 1
        // becomes [A, B] and shows B.
        if (_steps[_stepIndex].temporary)
        {
            _steps.RemoveAt(_stepIndex);
            // Don't increase stepIndex!
        }
        else
        {
            _stepIndex++;
        }

        if (_stepIndex >= _steps.Count)
        {
            throw new NotFiniteNumberException("Implement finish last step");
        }

        State = _steps[_stepIndex].state;
    }

    public void InsertTemporaryState(MainMenuPanelState state)
    {
        // The new step goes right after the current one and is entered at once: [A, B] at index 0
        // becomes [A, T, B] showing T.
        _steps.Insert(_stepIndex + 1, (state, true));
        Next();
    }

    public void StartJoinProcess(JoinGameState newState, MainMenuPanelState[] steps, int startIndex = 0)
    {
        if (steps.Length == 0)
        {
            throw new ArgumentException("Steps array can't be empty");
        }

        ConnectService.State.Step = ConnectionStep.NotConnected;
        JoinGameState = newState;

        // Steps are appended without clearing, since the list is emptied only on entering Default;
        // startIndex indexes the whole list.
        foreach (var s in steps)
        {
            _steps.Add((s, false));
        }

        _stepIndex = startIndex;
        State = _steps[_stepIndex].state;
    }

    public void Reset()
    {
        // Goes through the State setter, so the steps are cleared only if the state actually
        // changes to Default.
        State = MainMenuPanelState.Default;
    }
}
