/*
 * Asks for the server password while a connection is in progress. Enter writes the typed password
 * into the controller's JoinGameState and into the last-used settings, sends it with
 * ConnectService.SendLogin and returns to the previous step. Back disconnects first and then
 * returns. The field is prefilled with the last used password.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.Multiplayer.Services;
using Calratec.UserSettings;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using Shared;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;
using HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment;
using Calratec.CandideUI;

namespace Calratec.MainMenu.Ui.Steps
{
    public class ServerPasswordWindow : AbstractStepsWindow
    {
        private readonly CandideTextInputBox _passwordInput;
        private readonly CandideIconLabelButton _enterBtn;

        public ServerPasswordWindow() : base(false)
        {
            StepsTitle = StringDefinitions.GetString("MainMenu_Connecting_ServerPasswordProtected");
            HorizontalAlignment = HorizontalAlignment.Center;

            var backButton = new CandideIconLabelButton("arrow:left", IconSet.DefaultIconFlag, 50)
            {
                StringId = "Ui_Back",
                OnClickAction = () =>
                {
                    // Disconnects before going back, so leaving this step abandons the pending
                    // connection.
                    ConnectService.Disconnect(PostGameBehaviour.None);
                    MainMenuUi.Controller.Back();
                },
                HorizontalAlignment = HorizontalAlignment.Left,
            };

            _passwordInput = new CandideTextInputBox
            {
                Background = Color.Black,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(6, 2),
                Margin = new CandideThickness(0, 6),
                Width = 300,
                IsPassword = true,
            };
            // Starts disabled, and the TextChanged handler enables it only while the input holds
            // non-whitespace text.
            _enterBtn = new CandideIconLabelButton("ui:yes", IconSet.DefaultIconFlag, 80)
            {
                StringId = "Ui_Enter",
                OnClickAction = () =>
                {
                    // Write password to state and remember it
                    MainMenuUi.Controller.JoinGameState.Password = _passwordInput.Text;
                    GameUserSettings.NetworkAutoSettings.LastPassword = MainMenuUi.Controller.JoinGameState.Password;
                    // Send login with the entered password
                    ConnectService.SendLogin(MainMenuUi.Controller.JoinGameState.Password);
                    // Return to previous state
                    MainMenuUi.Controller.Back();
                },
                Enabled = false,
                HorizontalAlignment = HorizontalAlignment.Right,
            };

            // The handler is attached before the remembered password is written below, so that
            // write can set the Enter button's state.
            _passwordInput.TextChanged += (_, args) =>
            {
                _enterBtn.Enabled = !string.IsNullOrWhiteSpace(args.NewValue);
            };
            _passwordInput.Text = GameUserSettings.NetworkAutoSettings.LastPassword ?? string.Empty;

            var verticalPanel = new CandideVerticalStackPanel
            {
                Width = 300,
                HorizontalAlignment = HorizontalAlignment.Center,
            };

            // A plain panel rather than a stack, so Back aligns left and Enter aligns right within
            // the same 300-pixel row.
            var horizontalStackPanel = new CandidePanel
            {
                Width = 300,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            horizontalStackPanel.AddChild(backButton);
            horizontalStackPanel.AddChild(_enterBtn);

            verticalPanel.AddChild(_passwordInput);
            verticalPanel.AddChild(horizontalStackPanel);
            MainPanel.AddChild(verticalPanel);
            // Focus is requested so typing goes straight into the password box.
            _passwordInput.RequestFocus();
        }
    }
}
