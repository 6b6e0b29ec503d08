/*
 * Builds the modal in which a player sets up a trade route between a home town's trading post and
 * a destination's, and sends it to the server. Two item lists hold per-unit send and receive
 * amounts. A units spinner scales them in normal mode, and two reserve spinners scale them in
 * repeating mode. Summary panels show the scaled totals and are refreshed when the units change
 * and every two seconds from Update, which also enables Create only while IsTradeRouteComplete
 * passes. CreateBtn_OnClick packs the choices into TradeRouteArgs and keeps the returned request
 * handle in a static field, which blocks further creation until OnDismount clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using ObteRa;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.ServerManagers;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.TradingPost.DisplayStates;
using Calratec.CalratecUI.TradingPost.DisplayStates;
using Calratec.CalratecUI.TradingPost.Contexts;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using Calratec.Toolkit;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Models.Items;
using Shared.Models.TradeRoutes;
using Shared.Text;
using FontStashSharp.RichText;
using Calratec.CalratecUI.TradingPost;

namespace Calratec.CandideUI.TradingPost.Components
{
    
    public class TradeRouteModal : CandidePanel
    {
        public readonly TradeRouteEditingData Data;
        /// <summary>
        /// Static, so one pending request is shared by every instance of the modal. While it is
        /// non-null, IsTradeRouteComplete returns false, and only OnDismount sets it back to null.
        /// </summary>
        private static GetResponseHandler? _getTradeRouteHandle;
        private readonly CandideVerticalStackPanel _mainPanel = new();
        private readonly ItemListTradeRoute _sendItemList;
        private readonly TradingPostRepeatingCheck _repeatingCheck;
        /// <summary>
        /// Shares grid row 3 with the units control. OnRepeatingToggled shows one or the other, and
        /// this one starts hidden.
        /// </summary>
        private readonly TradeRouteReserveControl _repeatingReserveControl = new()
        {
            Margin = new CandideThickness(0, 6, 0, 24),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridColumnSpan = 3,
            GridRow = 3,
            Visible = false
        };
        private readonly ItemListTradeRoute _receiveItemList;
        private readonly TradeRouteUnitsControl _tradeRouteUnitsControl = new()
        {
            Margin = new CandideThickness(0, 6, 0, 24),
            HorizontalAlignment = HorizontalAlignment.Center,
            GridColumnSpan = 3,
            GridRow = 3
        };
        /// <summary>
        /// Its SelectedCitizenId is sent as args.CitizenId, and it receives the unit count through
        /// TradeUnitsChanged for its trip estimate.
        /// </summary>
        private readonly TradeRouteSelectCitizenControl _carrierSelect = new()
        {
            GridRow = 5,
            GridColumnSpan = 3,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 12, 0, 12)
        };
        /// <summary>
        /// The normal summaries and the reserve pair below share the same row 4 cells, and only one
        /// pair is visible at a time.
        /// </summary>
        private readonly TradeRouteSummaryDisplay _summaryDestination;
        private readonly TradeRouteSummaryDisplay _summarySource;
        private readonly TradeRouteSummaryDisplay _reserveSummaryDestination;
        private readonly TradeRouteSummaryDisplay _reserveSummarySource;
        private readonly CandideLabelButton _createBtn = new(100, 24)
        {
            Text = "Create"
        };
        private float _timer;
        
        public TradeRouteModal(TradeRouteEditingData data)
        {
            Height = 486;
            Data = data;
            
            // Three columns hold the home town on the left, the cart image and per label in the
            // middle, and the destination on the right. Rows are 0 town labels, 1 item lists, 2
            // repeating check, 3 units or reserve control, 4 summaries and 5 carrier selection.
            CandideGrid midPanel = new CandideGrid
            {
                ColumnsProportions =
                {
                    Proportion.GridDefault,
                    Proportion.Auto,
                    Proportion.GridDefault
                },
                HorizontalAlignment = HorizontalAlignment.Stretch,
                DefaultRowProportion = Proportion.Auto,
                Width = 400,
            };

            _createBtn.OnClickAction = CreateBtn_OnClick;
            
            // Each list is bound to a trading post: the home post's list is what gets sent, the
            // destination post's list what gets received.
            _sendItemList = new ItemListTradeRoute(Data.HomeTownTradingPostId)
            {
                GridColumn = 0,
                GridRow = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            
            _receiveItemList = new ItemListTradeRoute(Data.DestinationTownTradingPostId)
            {
                GridColumn = 2,
                GridRow = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // Starts hidden. Its toggle calls OnRepeatingToggled, which switches between
            // single-run and reserve controls.
            _repeatingCheck = new TradingPostRepeatingCheck(OnRepeatingToggled)
            {
                GridRow = 2,
                GridColumnSpan = 3,
                Margin = new CandideThickness(0, 18, 0, 0),
                Visible = false
            };

            _summarySource = new TradeRouteSummaryDisplay(this.Data.HomeTownName)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridRow = 4,
            };
            
            _summaryDestination = new TradeRouteSummaryDisplay(this.Data.DestinationTownName)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridColumn = 2,
                GridRow = 4,
            };
            
            _reserveSummarySource = new TradeRouteSummaryDisplay(this.Data.HomeTownName, false, true)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridRow = 4,
                Visible = false
            };
            
            _reserveSummaryDestination = new TradeRouteSummaryDisplay(this.Data.DestinationTownName, false, true)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridColumn = 2,
                GridRow = 4,
                Visible = false
            };
            
            // Layout

            midPanel.AddChild(new TranslationCenteredIconLabel(IconFlag.Both)
            {
                Icon = "town_core",
                Text = this.Data.HomeTownName,
                GridColumn = 0,
                HorizontalAlignment = HorizontalAlignment.Center
            });

            midPanel.AddChild(new CandideImage()
            {
                SpriteSheet = TradeRouteUserControl.CartManSheet,
                GridColumn = 1,
                HorizontalAlignment = HorizontalAlignment.Center
            });
            
            midPanel.AddChild(new TranslationCenteredIconLabel(IconFlag.Both)
            {
                Icon = "town_core",
                Text = this.Data.DestinationTownName,
                GridColumn = 2,
                HorizontalAlignment = HorizontalAlignment.Center
            });
            
            midPanel.AddChild(_sendItemList);
            
            midPanel.AddChild(new CandideTextLabel()
            {
                StringId = "TradingPost_per",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = TextHorizontalAlignment.Center,
                GridColumn = 1,
                GridRow = 1
            });
            
            midPanel.AddChild(_receiveItemList);
            
            midPanel.AddChild(_repeatingCheck);
            midPanel.AddChild(_repeatingReserveControl);
            midPanel.AddChild(_tradeRouteUnitsControl);
            midPanel.AddChild(_summarySource);
            midPanel.AddChild(_summaryDestination);
            midPanel.AddChild(_reserveSummarySource);
            midPanel.AddChild(_reserveSummaryDestination);
            midPanel.AddChild(_carrierSelect);
            
            CandideGrid bottomPanel = new CandideGrid()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new CandideThickness(0, 12, 0, 0),
                Background = Color.Black
            };
            
            bottomPanel.AddChild(_createBtn);
            bottomPanel.AddChild(new CandideLabelButton(100, 24)
            {
                StringId = "Ui_Cancel",
                GridColumn = 1,
                OnClickAction = Exit
            });


            #region Add components
            
            _mainPanel.AddChild(new CandideTextLabel()
            {
                StringId = "TradingPost_NewTradeRoute",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlign = TextHorizontalAlignment.Center,
                Margin = new CandideThickness(0, 0, 0, 12)
            });
            
            _mainPanel.AddChild(midPanel);
            
            _mainPanel.AddChild(bottomPanel);
            
            AddChild(_mainPanel);
            #endregion
            
            // Subscribed last, after every control it touches exists, so a units change refreshes
            // the summaries and the carrier's trip estimate.
            _tradeRouteUnitsControl.Spinner.ValueChanged += TradeRouteUnitsChanged;
        }

        /// <summary>
        /// Entering repeating mode forces the units to 1. This keeps the SingleRouteUnitAmount sent
        /// at 1 and keeps the units &gt; 0 check in IsTradeRouteComplete passing while the spinner
        /// is hidden.
        /// </summary>
        private void OnRepeatingToggled(bool isRepeating)
        {
            if (isRepeating)
            {
                _tradeRouteUnitsControl.Spinner.Value = 1;
                _tradeRouteUnitsControl.Visible = false;
                _summaryDestination.Visible = false;
                _summarySource.Visible = false;
                _reserveSummaryDestination.Visible = true;
                _reserveSummarySource.Visible = true;
                _repeatingReserveControl.Visible = true;
            }
            else
            {
                _tradeRouteUnitsControl.Visible = true;
                _summaryDestination.Visible = true;
                _summarySource.Visible = true;
                _reserveSummaryDestination.Visible = false;
                _reserveSummarySource.Visible = false;
                _repeatingReserveControl.Visible = false;
            }
        }

        private void TradeRouteUnitsChanged(object? sender, int units)
        {
            UpdateData();
            _carrierSelect.TradeUnitsChanged(units);
        }
        
        public void UpdateData()
        {
            // The normal summary's visibility tells which mode is active, since OnRepeatingToggled
            // always sets it opposite to the reserve summaries.
            if (_summaryDestination.Visible)
            {
                // The lists are crossed: the destination receives what home sends, and home
                // receives what the destination sends. For example, 2 wood per unit with 3 units
                // shows 6 wood under the destination.
                _summaryDestination.UpdateData(_sendItemList.ItemAmounts, _tradeRouteUnitsControl.Spinner.Value);
                _summarySource.UpdateData(_receiveItemList.ItemAmounts, _tradeRouteUnitsControl.Spinner.Value);
            }
            else
            {
                // In repeating mode each town's summary is multiplied by its own reserve spinner,
                // so a reserve of 0 leaves that summary empty.
                _reserveSummaryDestination.UpdateData(_receiveItemList.ItemAmounts, _repeatingReserveControl.DestinationReserveSpinner.Value);
                _reserveSummarySource.UpdateData(_sendItemList.ItemAmounts, _repeatingReserveControl.SourceReserveSpinner.Value);
            }
        }

        protected override void OnMount()
        {
            base.OnMount();
        }

        /// <summary>
        /// Dropping the shared handle here is what lets the Create button be enabled again
        /// afterwards.
        /// </summary>
        protected override void OnDismount()
        {
            _getTradeRouteHandle?.Remove();
            _getTradeRouteHandle = null;
            base.OnDismount();
        }

        public override void Update(GameTime gameTime)
        {
            // Accumulates frame time, and once it passes two seconds the summaries are rebuilt and
            // the timer restarts at 0, discarding the overshoot.
            _timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_timer > 2)
            {
                UpdateData();
                _timer = 0;
            }
            
            // Update create btn
            _createBtn.Enabled = IsTradeRouteComplete();

            base.Update(gameTime);
        }

        /// <summary>
        /// Closes through the enclosing window's exit button action, found three parents up.
        /// Without a Desktop nothing happens, and any other parent chain throws.
        /// </summary>
        public void Exit()
        {
            if(Desktop == null)
                return;
            if (Parent?.Parent?.Parent is CalratecExtendedWindow window)
                window.ExitButton.OnClickAction?.Invoke();
            else
                throw new IxbelioDevelopmentException("Unexpected in TradeRouteModal");
        }
        
        /// <summary>
        /// The null check on the selection comes before its fields are read, so a null selection
        /// exits without being dereferenced.
        /// </summary>
        public void SetState(Dictionary<Guid, TownListDisplayData> townListDisplayData, SelectedTownDisplayData selectedTownDisplayData)
        {
            // close the window if there is not suitable town
            if (!townListDisplayData.ContainsKey(Data.HomeTownId) ||
                !townListDisplayData.ContainsKey(Data.DestinationTownId) ||
                selectedTownDisplayData == null ||
                selectedTownDisplayData.TownId != Data.HomeTownId ||
                selectedTownDisplayData.TradingPostBuildingId != Data.HomeTownTradingPostId)
            {
                Exit();
            }
        }

        /// <summary>
        /// Called every frame from Update to drive the Create button, and again on click.
        /// </summary>
        private bool IsTradeRouteComplete()
        {
            // The trade route is not complete if there is no carrier selected
            if (!_carrierSelect.SelectedCitizenId.HasValue)
                return false;
            
            // The trade route must send or receive at least one resource or item
            if (_sendItemList.ItemAmounts.Count <= 0 && _receiveItemList.ItemAmounts.Count <= 0)
                return false;
            
            // The number of units must be more than 0
            if (_tradeRouteUnitsControl.Spinner.Value <= 0)
                return false;
            
            // If a handle exists means there is a transaction pending to be verified by the server
            if (_getTradeRouteHandle != null)
                return false;

            return true;
        }

        private void CreateBtn_OnClick()
        {
            // Double check request does not have any issue
            if (IsTradeRouteComplete() == false)
                return;
            
            var request = new GetSetTradeRouteArgsRequest();
            // Every required member is set below, one by one, so the args start from default.
            var args = default(TradeRouteArgs);
            // Cannot be null here, because IsTradeRouteComplete just passed and it requires a
            // selected carrier.
            args.CitizenId = _carrierSelect.SelectedCitizenId!.Value;
            
            // Only new routes continue past this point, and each one gets a fresh Guid as its id.
            if (Data.IsNewTradeRoute == false)
            {
                throw new NotImplementedException("Use the existing ID on the trade route");
            }
            {
                args.NewId = Guid.NewGuid();
            }
            
            // Each list's entries are split by type into resource and item arrays, and entries of
            // any other type are left out. Amounts are sent per unit, without the unit
            // multiplication the summaries apply.
            args.SendResourceRatio = _sendItemList.ItemAmounts
                .Where(ia => ia.Value.Type == ItemType.Resource)
                .Select(ia => new ResourceAmount(ia.Value.DataId, ia.Value.Amount))
                .ToArray();

            args.SendItemRatio = _sendItemList.ItemAmounts
                .Where(ia => ia.Value.Type == ItemType.Item)
                .Select(ia => new ItemAmount(ia.Value.DataId, ia.Value.Amount))
                .ToArray();
            
            args.ReceiveResourceRatio = _receiveItemList.ItemAmounts
                .Where(ia => ia.Value.Type == ItemType.Resource)
                .Select(ia => new ResourceAmount(ia.Value.DataId, ia.Value.Amount))
                .ToArray();

            args.ReceiveItemRatio = _receiveItemList.ItemAmounts
                .Where(ia => ia.Value.Type == ItemType.Item)
                .Select(ia => new ItemAmount(ia.Value.DataId, ia.Value.Amount))
                .ToArray();


            args.SingleRouteUnitAmount = _tradeRouteUnitsControl.Spinner.Value;
            args.DestinationTradingPostId = Data.DestinationTownTradingPostId;
            args.HomeTradingPostId = Data.HomeTownTradingPostId;
            
            // Both reserve values are sent whether or not repeating is on.
            args.IsRepeating = _repeatingCheck.IsChecked;
            args.DestinationReserveUnitAmount = _repeatingReserveControl.DestinationReserveSpinner.Value;
            args.HomeReserveUnitAmount = _repeatingReserveControl.SourceReserveSpinner.Value;
            
            request.Args = args;

            request.IsNewTradeRoute = Data.IsNewTradeRoute;
            
            // Storing the handle makes IsTradeRouteComplete fail from now on, so Update disables
            // Create and repeat clicks return early. The second callback receives a duration and
            // does nothing.
            _getTradeRouteHandle = TradeRoutesService.GetSetTradeRouteArgs(request, response =>
            {
                switch (response.Result)
                {
                    // On success the returned route, if any, is registered with the controller.
                    // The modal then closes, and the home town and its trading post are selected
                    // again.
                    case TradeRouteResult.Success:
                        if (response.Model != null) 
                            TradeRoutesController.RegisterActiveTradeRoute(response.Model);
                        break;
                    case TradeRouteResult.ErrorDataNotFound:
                    case TradeRouteResult.ErrorBadCitizenAssignment:
                    case TradeRouteResult.ErrorInvalidRequest:
                        throw new NotImplementedException("Handle error and display message for user");
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                Exit();
                TradingPostContext.SetSelectedTown(Data.HomeTownId, Data.HomeTownTradingPostId);

            }, duration =>
            {
            });   
        }
    }
}
