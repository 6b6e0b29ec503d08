/*
 * Collects the port and an optional password for hosting and writes them into the controller's
 * JoinGameState before moving to the next step. The password box is enabled only while the
 * checkbox is on, and a null JoinGameState.Password stands for no password; the toggle and text
 * handlers keep it in step with the box. OnWindowShown restores the port from the join state and
 * the last host password from user settings, and OnStartGameClicked saves the final password back
 * to those settings.
 */
using Calratec.CandideUI;
using Calratec.CalratecUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Input;
using Calratec.CandideUI.Input;
using Calratec.Graphics;
using Calratec.UserSettings;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.MainMenu.Ui.Steps;

public class HostServerWindow : AbstractStepsWindow {
    private readonly CandideVerticalStackPanel _createMenuPanel = new() {
        Width = 300, 
        DefaultColumnProportion = Proportion.Fill,
    };
    private readonly CandideTextInputBox _serverPort;
    private readonly CandideLabelButton _startButton;
    private readonly CalratecCheckboxLabel _usePassword;
    private readonly CandideTextInputBox _password;
    
    public HostServerWindow() : base(true) {
        StepsTitle = StringDefinitions.GetString("HostServer_HostSettings");
        CandideIconLabelButton backButton = new("arrow:left", IconFlag.Default, 50) {
            StringId = "Ui_Back", 
            OnClickAction = MainMenuUi.Controller.Back
        };
        
        _serverPort = new CandideTextInputBox {
            Background = Color.Black, 
            Padding = new CandideThickness(4),
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        _startButton = new CandideLabelButton(120) {
            OnClickAction = OnStartGameClicked, 
            Margin = new CandideThickness(0, 10, 0, 0),
            Padding = new CandideThickness(7, 5, 7, 7),
            HorizontalAlignment = HorizontalAlignment.Center,
            StringId = "HostServer_Host",
        };
        _password = new CandideTextInputBox {
            Background = Color.Black, 
            Padding = new CandideThickness(4),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DisabledTextColor = StyleHelper.TextDisabledColor,
            Enabled = false,
        };
        // Mirrors typing into the join state only while a password is in use; a null Password
        // means the checkbox is off, and typing must not turn it back on.
        _password.TextChanged += ( (_, args) => {
            if (MainMenuUi.Controller.JoinGameState.Password == null) return;
            
            MainMenuUi.Controller.JoinGameState.Password = args.NewValue;
        });
        _usePassword = new CalratecCheckboxLabel(CheckboxType.Medium) {
            Margin = new CandideThickness(0, 10, 0, 0),
            Text = StringDefinitions.GetString("HostServer_UsePassword")
        };
        // Turning the box on adopts the current text as the password, and turning it off clears
        // the password to null.
        _usePassword.Checkbox.Toggled += (_, b) => {
            if (b) {
                _password.Enabled = true;
                MainMenuUi.Controller.JoinGameState.Password = _password.Text;
            } else {
                _password.Enabled = false;
                MainMenuUi.Controller.JoinGameState.Password = null;
            }
        };

        _createMenuPanel.AddChild(_serverPort);
        _createMenuPanel.AddChild(_usePassword);
        _createMenuPanel.AddChild(_password);
        _createMenuPanel.AddChild(_startButton);
        
        MainPanel.AddChild(_createMenuPanel);
        MainPanel.AddChild(backButton);
    }

    /// <summary>
    /// The port falls back to 8050 when the text does not parse. A checked box with an empty or
    /// whitespace password counts as no password, so '  ' gives null. The result is saved as the
    /// last host password before Next.
    /// </summary>
    private void OnStartGameClicked() {
        JoinGameState joinGameState = MainMenuUi.Controller.JoinGameState;
        joinGameState.Port = ParseHelper.ParseInt(_serverPort.Text, 8050);
        joinGameState.Password = _usePassword.Checkbox.IsToggledOn && !string.IsNullOrWhiteSpace(_password.Text) ? 
            _password.Text : null;
        GameUserSettings.NetworkAutoSettings.LastHostPassword = joinGameState.Password;
        
        GameUserSettings.SaveAutoSettings();
        MainMenuUi.Controller.Next();
    }

    /// <summary>
    /// Refills the fields each time the window appears: a saved password fills and enables the box
    /// and ticks the checkbox, while a null one clears and disables the box and unticks it.
    /// </summary>
    protected override void OnWindowShown() {
        JoinGameState join = MainMenuUi.Controller.JoinGameState;
        _serverPort.Text = join.Port.ToString();

        string? pw = GameUserSettings.NetworkAutoSettings.LastHostPassword;
        if (pw == null) {
            _password.Text = string.Empty;
            _password.Enabled = false;
            _usePassword.Checkbox.IsToggledOn = false;
        } else {
            _password.Text = pw;
            _password.Enabled = true;
            _usePassword.Checkbox.IsToggledOn = true;
        }
    }
}
