/*
 * Shows the tooltip content of one construction in a window that places itself every frame. Update
 * calls UpdatePos after the base update. In widescreen, UpdatePos puts the window just left of the
 * construction desktop's main window; otherwise it aligns the window left. SetConstruction
 * rebuilds the stacked content, and any visibility change makes the next draw be dropped.
 */
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.PlayerMode.Construction;
using Calratec.UserSettings;
using Shared.Data;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.ConstructionsUi
{
    public class ConstructionDescriptionWindow : CandideWindow
    {

        private readonly CandideVerticalStackPanel _stackPanel;
        public ConstructionDescriptionWindow()
        {
            _stackPanel = new CandideVerticalStackPanel();
            // Every show or hide arms the skip, so one draw is dropped after each change.
            VisibilityChanged += (sender, b) =>
            {
                _skipFirst = true;
            };
            SetChild(_stackPanel);
        }

        private bool _skipFirst;

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            UpdatePos();
        }


        protected override void InternalDraw(UiRenderContext context)
        {
            if (_skipFirst)
            {
                _skipFirst = false;
                return;
            }

            base.InternalDraw(context);
        }

        public void UpdatePos()
        {
            if(Desktop is not ConstructionDesktop desktop) return;
            if (!Globals.Widescreen)
            {
                HorizontalAlignment = HorizontalAlignment.Left;
                return;
            }

            var mainWindow = desktop.MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            var pos = mainWindow.CalculateScreenPosition();
            // Puts this window's right edge on the main window's left edge: a main window at
            // screen X 400 and a window 250 wide give Left 150.
            Left = (int)(pos.X - Bounds.Width);
        }

        public void SetConstruction(string constructionId)
        {
            // Clearing first makes each call replace the content instead of appending to it.
            _stackPanel.ClearChildren();
            var output = CandideTooltipHelper.BuildConstructionTooltip(ConstructionDataBase.GetConstructionOrMissing(constructionId), true);
            foreach (var element in output)
            {
                _stackPanel.AddChild(element);
            }
        }
    }
}
