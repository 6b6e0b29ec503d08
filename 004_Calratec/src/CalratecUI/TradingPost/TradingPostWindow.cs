/*
 * Trading post window with a routes list on the left, a draggable map on the right, and a close
 * button when no controller is in use. Showing the window subscribes to every TradingPostContext
 * event and then activates the context; closing it closes child windows, unsubscribes and
 * deactivates. Each handler pushes the current State into the controls that display it. Item
 * selection, citizen selection and the trade route modal live in static slots; Update shows
 * whatever has been placed there on this window's desktop.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.TradingPost.Contexts;
using Calratec.CandideUI.TradingPost.Components;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.UserControls;
using Calratec.CandideUI.Windows;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.TradingPost
{
    public class TradingPostWindow : ProximityWindow
    {
        public static ItemSelectionWindow ItemSelectionWindow;
        public static TradeRouteModal TradeRouteModal;
        public static TradeRouteCitizenSelectionWindow CitizenSelectionWindow;
        /// <summary>
        /// Cleared at the end of every Update, after the children have updated, so an entry lasts
        /// for one frame.
        /// </summary>
        public static HashSet<Guid> HoveredTradeRouteIds = new();
        
        private readonly TradingPostRoutesUserControl _routesControl = new()
        {
            GridColumn = 0,
            Width = 250,
        };

        private readonly TradingPostMapUserControl _mapControl = new();
        private readonly DraggableMapFocusable _draggableFocusable;

        public TradingPostWindow() : base(WindowGraphics.Standard)
        {
            // Selection windows left over from an earlier window are closed when a new one is
            // built.
            ItemSelectionWindow?.Close();
            ItemSelectionWindow = null;
            
            CitizenSelectionWindow?.Close();
            CitizenSelectionWindow = null;
            
            CandidePanel panel = new()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            CandideGrid grid = new()
            {
                ColumnsProportions = { Proportion.Auto, Proportion.Fill }
            };

            grid.AddChild(_routesControl);

            // The callback requests focus for the routes list.
            _draggableFocusable = new DraggableMapFocusable(_mapControl, () => _routesControl.RequestFocus())
            {
                GridColumn = 1,
            };

            grid.AddChild(_draggableFocusable);
            panel.AddChild(grid);

            if (!CandideUiSystem.ControllerEnabled)
            {
                panel.AddChild(new CandideIconButton("ui:no", IconFlag.MediumIcon)
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new CandideThickness(0, 8, 8, 0),
                    OnClickAction = Close,
                    GetTooltipContent = () => new[] { new CandideTextLabel() { StringId = "Ui_Exit" } }
                });
            }
            
            SetChild(panel);
        }

        protected override void OnWindowShown()
        {
            // The class name is the blocker key, and the same key is removed on close.
            PlayerControllerKeyBinds.InputBlockers.Add(nameof(TradingPostWindow));
            
            TradingPostContext.StateUpdated_Error += OnUpdate_Error;
            TradingPostContext.StateUpdated_SelectedTown += OnUpdate_SelectedTown;
            TradingPostContext.StateUpdated_TownList += OnUpdate_TownList;
            TradingPostContext.StateUpdated_EditTradeRoute += OnUpdate_EditTradeRoute;
            TradingPostContext.StateUpdated_TradeRoutes += OnUpdate_TradeRoutes;
            TradingPostContext.StateUpdated_ToggleCreateNewTradeRoute += OnUpdate_ToggleCreateNewTradeRoute;
            
            // Handlers are attached before Activate, so the TownList and TradeRoutes events raised
            // during activation already reach the controls.
            TradingPostContext.Activate();
            
            base.OnWindowShown();
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            
            PlayerControllerKeyBinds.InputBlockers.Remove(nameof(TradingPostWindow));
            
            ItemSelectionWindow?.Close();
            ItemSelectionWindow = null;

            TradeRouteModal?.Exit();
            TradeRouteModal = null;
            
            CitizenSelectionWindow?.Close();
            CitizenSelectionWindow = null;
            
            TradingPostContext.StateUpdated_Error -= OnUpdate_Error;
            TradingPostContext.StateUpdated_SelectedTown -= OnUpdate_SelectedTown;
            TradingPostContext.StateUpdated_TownList -= OnUpdate_TownList;
            TradingPostContext.StateUpdated_EditTradeRoute -= OnUpdate_EditTradeRoute;
            TradingPostContext.StateUpdated_TradeRoutes -= OnUpdate_TradeRoutes;
            TradingPostContext.StateUpdated_ToggleCreateNewTradeRoute -= OnUpdate_ToggleCreateNewTradeRoute;
            
            // Deactivate runs after the handlers are removed, so clearing the state causes no
            // redraw here.
            TradingPostContext.Deactivate();
        }

        private void OnUpdate_ToggleCreateNewTradeRoute(object sender, EventArgs e)
        {
            _routesControl.SetState(TradingPostContext.State.SelectedTownDisplayData, TradingPostContext.State.ToggledCreatingNewTradeRoute);
        }

        private void OnUpdate_TradeRoutes(object sender, EventArgs e)
        {
            _routesControl.SetState(TradingPostContext.State.SelectedTownDisplayData, TradingPostContext.State.ToggledCreatingNewTradeRoute);
            _mapControl.SetState(TradingPostContext.State.TownListDisplayData, TradingPostContext.State.SelectedTownDisplayData);
        }

        private void OnUpdate_EditTradeRoute(object sender, EventArgs e)
        {
            // Missing editor data exits any open modal.
            if (!TradingPostContext.State.EditTradeRouteData.HasValue)
            {
                TradeRouteModal?.Exit();
                return;
            }
            
            var data = TradingPostContext.State.EditTradeRouteData.Value;

            // If different town data, restart
            if (TradeRouteModal != null || TradeRouteModal?.Desktop != null)
            {
                if (TradeRouteModal.Data.DestinationTownId != data.DestinationTownId || 
                    TradeRouteModal.Data.HomeTownId != data.HomeTownId)
                {
                    TradeRouteModal.Exit();
                }
                return;
            }

            TradeRouteModal = new TradeRouteModal(data);
        }

        private void OnUpdate_TownList(object sender, EventArgs e)
        {
            _routesControl.SetState(TradingPostContext.State.SelectedTownDisplayData, TradingPostContext.State.ToggledCreatingNewTradeRoute);
            _mapControl.SetState(TradingPostContext.State.TownListDisplayData, TradingPostContext.State.SelectedTownDisplayData);
            TradeRouteModal?.SetState(TradingPostContext.State.TownListDisplayData, TradingPostContext.State.SelectedTownDisplayData);
        }

        private void OnUpdate_SelectedTown(object sender, EventArgs e)
        {
            _routesControl.SetState(TradingPostContext.State.SelectedTownDisplayData, TradingPostContext.State.ToggledCreatingNewTradeRoute);
            _mapControl.SetState(TradingPostContext.State.TownListDisplayData, TradingPostContext.State.SelectedTownDisplayData);
            TradeRouteModal?.SetState(TradingPostContext.State.TownListDisplayData, TradingPostContext.State.SelectedTownDisplayData);
        }

        private void OnUpdate_Error(object sender, EventArgs e)
        {
            // Any error reported by the context closes the whole window, which in turn deactivates
            // the context.
            if (TradingPostContext.State.Error) Close();
        }

        public override void Update(GameTime gameTime)
        {
            if (Desktop != null)
            {
                // A selection window placed in its slot is shown once, and the other selection
                // window is closed, so at most one stays open. If both are set in the same frame,
                // the item window wins because its block runs first and empties the citizen slot.
                if(ItemSelectionWindow != null && !ItemSelectionWindow.Visible)
                {
                    ItemSelectionWindow.Show(Desktop);
                    CitizenSelectionWindow?.Close();
                    CitizenSelectionWindow = null;
                }
                
                if(CitizenSelectionWindow != null && !CitizenSelectionWindow.Visible)
                {
                    CitizenSelectionWindow.Show(Desktop);
                    ItemSelectionWindow?.Close();
                    ItemSelectionWindow = null;
                }

                // A modal with no desktop has not been shown yet. When the shown modal closes, its
                // slot and both selection windows are cleared.
                if (TradeRouteModal is { Desktop: null })
                {
                    CandideModalWindow.ShowCustomModal(Desktop, TradeRouteModal).Closed += (_, _) =>
                    {
                        TradeRouteModal = null;
                        
                        ItemSelectionWindow?.Close();
                        ItemSelectionWindow = null;
                        
                        CitizenSelectionWindow?.Close();
                        CitizenSelectionWindow = null;

                        // All-null arguments take the invalid-input path there, which stops
                        // citizen listening and clears EditTradeRouteData.
                        TradingPostContext.SetEditTradeRouteData(null, null, null, null, false);
                    };
                }
            }
            
            base.Update(gameTime);

            HoveredTradeRouteIds.Clear();
        }
    }
}
