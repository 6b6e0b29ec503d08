/*
 * Sets up and tears down the furniture-mode desktop. On enable it creates the town, furniture,
 * style and edit windows and shows the furniture window. When InWorkbench is set, it also
 * subscribes three construction-state events and calls each handler once so the town window starts
 * in sync. On removal it closes whichever windows are visible and, in workbench use, unsubscribes
 * the same handlers, so InWorkbench must keep its value between enable and removal. All three
 * handlers push the same three state values into the town window, but only the town handler can
 * show that window or exit the mode.
 */
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.ConstructionsUi;
using Calratec.CandideUI.Containers;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using MonoGame.IMEHelper;
using System;
using Calratec.UserSettings;

namespace Calratec.PlayerMode.Furniture
{
    public class FurnitureDesktop : CandideDesktop
    {
        /// <summary>
        /// Cells are 20 by 20; each button picks its frames by column and row index in this sheet.
        /// </summary>
        private static readonly SpriteSheet EditFurnitureButtons = Content.SpriteSheet("media/interface/new_ui_parts/furniture_mode_icon_buttons", 20, 20);

        public ConstructionModeSelectionWindow TownWindow;

        public FurnitureWindow FurnitureWindow;

        public FurnitureStyleWindow FurnitureStyleWindow;

        public CandideWindow EditFurnitureWindow;
        public CandideImageButton EditStyleButton;
        public CandideImageButton RotateButton;
        public CandideImageButton MoveButton;
        public CandideImageButton RemoveButton;
        public CandideImageButton DeselectButton;

        /// <summary>
        /// Must be set before OnDesktopEnabled, because it decides both the event subscriptions
        /// here and the matching unsubscriptions in OnDesktopRemoved.
        /// </summary>
        public bool InWorkbench;

        public override void OnDesktopEnabled()
        {
            base.OnDesktopEnabled();

            TownWindow = new ConstructionModeSelectionWindow();

            FurnitureWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new FurnitureWindow
            {
                MouseSettingsId = "FurnitureWindow"
            }, CandideWindowDefaultPositioning.FurnitureWindow);

            FurnitureStyleWindow = new FurnitureStyleWindow();
            
            EditFurnitureWindow = new CandideWindow(WindowGraphics.None);
            SetUpEditFurnitureWindow();

            if (InWorkbench)
            {
                ConstructionContext.StateUpdated_Town += OnUpdate_Town;
                ConstructionContext.StateUpdated_AvailableResources += OnUpdate_AvailableResources;	
                ConstructionContext.StateUpdated_LogisticsTent += OnUpdate_LogisticsTent;

                // OnUpdate_Town runs first because it may show TownWindow, and the two handlers
                // after it only push state while that window is visible.
                OnUpdate_Town(null, EventArgs.Empty);
                OnUpdate_AvailableResources(null, EventArgs.Empty);
                OnUpdate_LogisticsTent(null, EventArgs.Empty);
            }

            FurnitureWindow.Show(this, null, null);

            // The top bar is forced visible only when the active mode manager is not a
            // BigModeManager.
            if (Globals.Game.ModeManager is not BigModeManager)
            { 
                PlayerUi.EnsureTopBarVisible(this);
            }
        }

        private void SetUpEditFurnitureWindow()
        {
            CalratecHorizontalStackPanel panel = new CalratecHorizontalStackPanel();

            var columnCount = EditFurnitureButtons.ColumnCount;
            // Each button gets four frames from one column in sheet rows 0 to 3; with a column
            // count c, RotateButton uses 1, 1+c, 1+2c and 1+3c. The sheet's column order differs
            // from the panel order: Move uses column 4 and Remove uses column 2.
            EditStyleButton = new CandideImageButton(EditFurnitureButtons, 0,
                columnCount * 1, columnCount * 2, columnCount * 3);
            RotateButton = new CandideImageButton(EditFurnitureButtons, 1,
                1 + columnCount * 1, 1 + columnCount * 2, 1 + columnCount * 3);
            MoveButton = new CandideImageButton(EditFurnitureButtons, 4,
                4 + columnCount * 1, 4 + columnCount * 2, 4 + columnCount * 3);
            RemoveButton = new CandideImageButton(EditFurnitureButtons, 2,
                2 + columnCount * 1, 2 + columnCount * 2, 2 + columnCount * 3);
            // Unlike the other buttons, the deselect button is sized explicitly to 15 by 14.
            DeselectButton = new CandideImageButton(EditFurnitureButtons, 3,
                3 + columnCount * 1, 3 + columnCount * 2, 3 + columnCount * 3)
            { Width = 15, Height = 14 };

            panel.AddChild(EditStyleButton, false);
            panel.AddChild(RotateButton, false);
            panel.AddChild(MoveButton, false);
            panel.AddChild(RemoveButton, false);
            panel.AddChild(DeselectButton, false);
            EditFurnitureWindow.SetChild(panel);
            // Black backdrop at alpha 160 of 255, so the world stays partly visible behind the
            // buttons.
            EditFurnitureWindow.Background = new Color(0, 0, 0, 160);
        }

        public override void OnDesktopRemoved()
        {
            base.OnDesktopRemoved();

            if (FurnitureWindow.Visible)
            {
                FurnitureWindow.Close();
            }

            if (FurnitureStyleWindow.Visible)
            {
                FurnitureStyleWindow.Close();
            }

            if (EditFurnitureWindow.Visible)
            {
                EditFurnitureWindow.Close();
            }

            // TownWindow and the event handlers are only set up for workbench use, so cleanup
            // mirrors that same condition.
            if (InWorkbench)
            {
                if (TownWindow.Visible)
                {
                    TownWindow.Close();
                }

                ConstructionContext.StateUpdated_Town -= OnUpdate_Town;
                ConstructionContext.StateUpdated_AvailableResources -= OnUpdate_AvailableResources;
                ConstructionContext.StateUpdated_LogisticsTent -= OnUpdate_LogisticsTent;
            }
        }

        private void OnUpdate_AvailableResources(object sender, EventArgs eventArgs)
        {
            // A hidden window is skipped; it gets current state when OnUpdate_Town shows it.
            if (TownWindow.Visible)
            {
                TownWindow?.SetState(ConstructionContext.State.AvailableResources, ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
            }
        }

        private void OnUpdate_Town(object sender, EventArgs eventArgs)
        {
            // With no town data the whole mode is exited and the window is left untouched.
            if (!ConstructionContext.State.TownDisplayData.HasValue)
            {
                BigModeManager.Instance.Exit();
                return;
            }

            // HasValue was already checked above, so this shows the window whenever it is hidden,
            // before the state push below.
            if (ConstructionContext.State.TownDisplayData != null && !TownWindow.Visible)
            {
                TownWindow.Show(this, null, null);
            }

            if (TownWindow.Visible)
            {
                TownWindow?.SetState(ConstructionContext.State.AvailableResources, ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
            }
        }

        private void OnUpdate_LogisticsTent(object sender, EventArgs eventArgs)
        {
            if (TownWindow.Visible)
            {
                TownWindow?.SetState(ConstructionContext.State.AvailableResources, ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
            }
        }
    }
}
