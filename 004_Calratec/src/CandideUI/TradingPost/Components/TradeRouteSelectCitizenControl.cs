/*
 * Shows either a button for picking a carrier or the chosen carrier's name with an estimated round
 * trip time. The button opens a citizen selection window whose callback feeds UpdateData. The
 * owner pushes unit counts through TradeUnitsChanged, which reruns UpdateData for the same citizen
 * so the estimate follows the units. The chosen id stays in the public SelectedCitizenId field for
 * the owner to read.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.TradingPost.Contexts;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Text;
using FontStashSharp.RichText;
using Calratec.CalratecUI.TradingPost;

namespace Calratec.CandideUI.TradingPost.Components
{
    public class TradeRouteSelectCitizenControl : CandidePanel
    {
        /// <summary>
        /// Set before the citizen lookup, so it holds an id even when the lookup fails and ERROR is
        /// shown.
        /// </summary>
        public Guid? SelectedCitizenId;
        /// <summary>
        /// Holds one child at a time: the select button, the citizen button or the error label.
        /// </summary>
        private readonly CandidePanel _panel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Height = 28
        };
        private readonly CandideLabelButton _selectBtn;
        private readonly CandideIconLabelButton _citizenBtn;
        private readonly TranslationCenteredTextLayout _timeSummary;
        
        
        public TradeRouteSelectCitizenControl()
        {
            var stackPanel = new CandideVerticalStackPanel()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch, 
                DefaultColumnProportion = Proportion.Fill
            };

            _selectBtn = new CandideLabelButton(200)
            {
                StringId = "TradingPost_SelectACarrier",
                HorizontalAlignment = HorizontalAlignment.Center,
                OnClickAction = OnClickAction,
                Padding = new CandideThickness(0, 4)
            };

            _citizenBtn = new CandideIconLabelButton("ui:citizen", IconFlag.Both)
            {
                HorizontalAlignment = HorizontalAlignment.Center
            };
            
            _timeSummary = new TranslationCenteredTextLayout()
            {
                Text = string.Empty,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlign = TextHorizontalAlignment.Center,
                Margin = new CandideThickness(0, 3, 0, 0)
            };
            
            _panel.AddChild(_selectBtn);
            stackPanel.AddChild(_panel);
            stackPanel.AddChild(_timeSummary);
            AddChild(stackPanel);
        }

        /// <summary>
        /// No id restores the select button, and an id without an active citizen shows ERROR.
        /// Otherwise the citizen is shown with a trip estimate.
        /// </summary>
        public void UpdateData(Guid? selectedCitizenId)
        {
            SelectedCitizenId = selectedCitizenId;
            if (!selectedCitizenId.HasValue)
                SetNoCitizen();
            else if(!GameState.TryGetActiveCitizen(selectedCitizenId.Value, out var citizen))
                SetError();
            else
                SetCitizen(citizen);
        }
        
        private void SetNoCitizen()
        {
            _timeSummary.Text = string.Empty;
            _panel.ClearChildren();
            _panel.AddChild(_selectBtn);
        }

        private void SetError()
        {
            _timeSummary.Text = string.Empty;
            _panel.ClearChildren();
            _panel.AddChild(new CandideTextLabel
            {
                Text = "ERROR"
            });
        }

        /// <summary>
        /// The estimate needs the route data from the trading post context and both trading post
        /// buildings. If any of them is missing, the method returns with the time text empty and
        /// the panel left as it was.
        /// </summary>
        private void SetCitizen(GameModels.Models.Citizens.Citizen citizen)
        {
            _citizenBtn.Text = citizen.Model.Name.GetTranslation();
            _timeSummary.Text = string.Empty;
            
            var editTradeRouteData = TradingPostContext.State.EditTradeRouteData;
            if (editTradeRouteData == null)
            {
                WarningHelper.Warning("TradeRouteSelectCitizenControl: EditTradeRouteData is null");
                return;
            }
            
            if(!GameState.TryGetBuilding(editTradeRouteData.Value.DestinationTownTradingPostId, out Building? destination))
                return;

            if (!GameState.TryGetBuilding(editTradeRouteData.Value.HomeTownTradingPostId, out Building? source))
                return;

            // A missing speed stat is warned about and replaced by 1, so the estimate can still be
            // computed.
            if (!GameState.CalculatedWorldStats.TryGetValue("WorldStats_TradeRouteSpeed", out var tradeRouteSpeed))
            {
                WarningHelper.Warning("Failed fetching world stat WorldStats_TradeRouteSpeed");
                tradeRouteSpeed = 1f;
            }

            var timeTrip = TradeRoutesHelper.Client_GetEstimatedRoundTripTime(
                source.Model, 
                destination.Model, 
                citizen.CitizenStats, 
                citizen.Model,
                GameState.Config,
                _units,
                tradeRouteSpeed);
            
            _timeSummary.Text = StringDefinitions.GetFormatString("TradingPost_EstimatedRoundTripTime", timeTrip.GetTimeLeftDisplayCombined());

            // Every unit change calls this method again. Swapping only when the citizen button is
            // not already first keeps the panel from being rebuilt each time.
            if (_panel.GetChild(0) == _citizenBtn) 
                return;
            
            _panel.ClearChildren();
            _panel.AddChild(_citizenBtn);
        }

        /// <summary>
        /// Closes any open selection window first, so the static slot holds only the newest one.
        /// </summary>
        private void OnClickAction()
        {
            TradingPostWindow.CitizenSelectionWindow?.Close();
            TradingPostWindow.CitizenSelectionWindow = new TradeRouteCitizenSelectionWindow(OnCitizenSelected);
        }

        private void OnCitizenSelected(Guid citizenId)
        {
            UpdateData(citizenId);
        }

        /// <summary>
        /// Units used for the trip estimate, which stay at 1 until the owner first reports a
        /// change.
        /// </summary>
        private int _units = 1;
        public void TradeUnitsChanged(int units)
        {
            _units = units;
            UpdateData(SelectedCitizenId);
        }
    }
}
