/*
 * Serves as the base window for the main menu's step panels. It is a vertical stack that starts
 * with a title label and a separator, and subclasses append their own widgets through MainPanel.
 * StepsTitle reads and writes that label's text directly.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using ObteRa.Server;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Text;

namespace Calratec.MainMenu.Ui.Steps
{
    public class AbstractStepsWindow : CandideWindow
    {
        private readonly bool _canGoBackWhenever;
        public readonly CandideVerticalStackPanel MainPanel;
        private readonly CandideTextLabel _label;

        public string StepsTitle
        {
            get => _label.Text;
            set => _label.Text = value;
        }

        public AbstractStepsWindow(bool canGoBackWhenever)
        {
            _canGoBackWhenever = canGoBackWhenever;
            MainPanel = new CandideVerticalStackPanel();
            _label = new CandideTextLabel
            {
                Text = "Step",
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            MainPanel.AddChild(_label);

            MainPanel.AddChild(new CandideHorizontalSeparator
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Thickness = 1,
                Margin = new CandideThickness(0, 2, 0, 6),
                DecorationType = HorizontalDecorationType.Large,
            });

            SetChild(MainPanel);
        }

        /// <summary>
        /// Returns true when the press is consumed. If the base window does not handle it and
        /// canGoBackWhenever is set, the controller steps back one panel. Otherwise false is
        /// returned, and a subclass such as ConnectingStatusWindow handles the close key itself.
        /// </summary>
        public override bool OnUiClosePressed()
        {
            if (base.OnUiClosePressed())
                return true;

            if (_canGoBackWhenever)
            {
                MainMenuUi.Controller.Back();
                return true;
            }

            return false;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
