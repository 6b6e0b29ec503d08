/*
 * Shows one trade route as a black panel. Source and destination town labels sit on either side of
 * a cart image, followed by send and receive summaries, a travel countdown, the route status, and
 * either a cancel button or the reason the route was cancelled. SetState passes each new
 * TradeRouteDisplayState to OnStateUpdated, which hides the panel or refreshes every label, and
 * then stores the state. Update reads the stored state each frame: it highlights the panel while
 * its route id is in TradingPostWindow's shared hovered set, and it advances the countdown while
 * the route is travelling. Cancelling asks for confirmation before calling TradeRouteManager.
 */
using System;
using System.Text;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.TradingPost.Components;
using Calratec.CalratecUI.TradingPost.DisplayStates;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Managers;
using Calratec.Toolkit;
using Microsoft.Xna.Framework;
using ObteRa.SimulationModels;
using FontStashSharp.RichText;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.TradingPost
{
	public class TradeRouteUserControl : CandidePanel
	{
		/// <summary>
		/// Static, so the sprite sheet is loaded once and shared by every route panel.
		/// </summary>
		public static readonly SpriteSheet CartManSheet =
			Content.SpriteSheet("media/interface/cartman");
		/// <summary>
		/// Starts as a state built from null, so Update and the cancel handler have a value before
		/// the first SetState call.
		/// </summary>
		private TradeRouteDisplayState _state;

		/// <summary>
		/// Shows the state's SendAmounts under the "Sending" heading.
		/// </summary>
		private readonly TradeRouteSendReceiveDisplay _summaryDestination;
		/// <summary>
		/// Shows the state's ReceiveAmounts under the "Receiving" heading.
		/// </summary>
		private readonly TradeRouteSendReceiveDisplay _summarySource;
		private readonly TranslationCenteredIconLabel _sourceTownLabel;
		private readonly TranslationCenteredIconLabel _destinationTownLabel;
		/// <summary>
		/// OnStateUpdated sets this clock with SyncTimer, and Update advances it between state
		/// updates.
		/// </summary>
		private readonly PredictionCountdownClock _countdownClock = new();
		private readonly TranslationCenteredTextLayout _roundTripTime;
		private readonly TranslationCenteredTextLayout _status;
		private readonly TranslationCenteredTextLayout _cancelStatus;
		private readonly CandideIconButton _cancelBtn;

		public TradeRouteUserControl()
		{
			Background = Color.Black;

			_state = new TradeRouteDisplayState(null);

			var content = new CandideVerticalStackPanel();

			_sourceTownLabel = new TranslationCenteredIconLabel(IconFlag.Default, 100)
			{
				GridColumn = 0,
			};

			_destinationTownLabel = new TranslationCenteredIconLabel(IconFlag.Default, 100)
			{
				GridColumn = 2,
			};

			_summaryDestination = new TradeRouteSendReceiveDisplay();
			_summarySource = new TradeRouteSendReceiveDisplay();

			_roundTripTime = new TranslationCenteredTextLayout
			{
				TextAlign = TextHorizontalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch
			};

			_cancelStatus = new TranslationCenteredTextLayout
			{
				Margin = new CandideThickness(0, 12, 0, 0),
				TextAlign = TextHorizontalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Visible = false
			};

			_status = new TranslationCenteredTextLayout
			{
				Margin = new CandideThickness(0, 12, 0, 0),
				TextAlign = TextHorizontalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch,
			};

			// The middle column is sized to the cart image, and the outer columns hold the two
			// town labels.
			var panel = new CandideGrid()
			{
				ColumnsProportions = { Proportion.GridDefault, Proportion.Auto, Proportion.GridDefault }
			};

			panel.AddChild(_sourceTownLabel);
			panel.AddChild(new CandideImage
			{
				SpriteSheet = CartManSheet,
				GridColumn = 1,
				HorizontalAlignment = HorizontalAlignment.Center
			});
			panel.AddChild(_destinationTownLabel);

			content.AddChild(panel);

			content.AddChild(new TranslationCenteredTextLayout
			{
				StringId = "TradingPost_Sending",
				Margin = new CandideThickness(0, 12, 0, 0),
				TextAlign = TextHorizontalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch
			});

			content.AddChild(_summaryDestination);

			content.AddChild(new TranslationCenteredTextLayout
			{
				StringId = "TradingPost_Receiving",
				TextAlign = TextHorizontalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch
			});

			content.AddChild(_summarySource);

			content.AddChild(_roundTripTime);

			content.AddChild(_cancelStatus);

			content.AddChild(_status);

			_cancelBtn = new CandideIconButton("ui:no", IconFlag.Default)
			{
				OnClickAction = OnCancelClick,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Bottom,
			};

			AddChild(content);
			// Added to the panel rather than to the stack, so it is aligned to the panel's
			// bottom-left corner.
			AddChild(_cancelBtn);
		}

		private void OnCancelClick()
		{
			// A confirmation modal needs a Desktop to host it. While the control is detached, a
			// click does nothing.
			if (Desktop == null)
			{
				return;
			}

			// Ignores clicks while the button is disabled after a cancel request.
			if (!_cancelBtn.Enabled)
			{
				return;
			}

			// Null town names become empty strings, so formatting the message still works.
			CandideModalWindow.ShowConfirmationModal(
				Desktop,
				StringDefinitions.GetFormatString("TradingPost_CancelTradeRoute", _state.SourceTownName ?? string.Empty, _state.DestinationTownName ?? string.Empty),
				() =>
				{
					// The button is disabled whether or not the cancel attempt succeeds.
					// DelayedEnabledTimer is then set to 2, which governs when the button is
					// re-enabled.
					TradeRouteManager.TryCancelActiveTradeRoute(_state.TradeRouteId);
					_cancelBtn.Enabled = false;
					_cancelBtn.DelayedEnabledTimer = 2;
				});
		}

		/// <summary>
		/// OnStateUpdated runs before the field is replaced, so it receives both the previous and
		/// the new state.
		/// </summary>
		public void SetState(TradeRouteDisplayState state)
		{
			OnStateUpdated(_state, state);
			_state = state;
		}

		public void OnStateUpdated(TradeRouteDisplayState oldState, TradeRouteDisplayState newState)
		{
			// A disabled state hides the panel and returns early, so every label keeps the values
			// from the last enabled state.
			if (newState.Enabled == false)
			{
				Visible = false;
				return;
			}

			Visible = true;

			_sourceTownLabel.Text = newState.SourceTownName ?? string.Empty;
			_destinationTownLabel.Text = newState.DestinationTownName ?? string.Empty;

			//Update status
			_summaryDestination.UpdateData(newState.SendAmounts, newState.UnitAmount);
			_summarySource.UpdateData(newState.ReceiveAmounts, newState.UnitAmount);

			// Any cancel status other than Active replaces the cancel button with the cancellation
			// reason, so a route cannot be cancelled twice.
			if (newState.CancelStatus != TradeRouteCancelStatus.Active)
			{
				_cancelStatus.Text = GetTextForCancelStatus(newState.CancelStatus);
				_cancelStatus.Visible = true;
				_cancelBtn.Visible = false;
			}
			else
			{
				_cancelStatus.Visible = false;
				_cancelBtn.Visible = true;
			}

			_status.Text = GetTextForStatus(newState.CurrentStatus);
			// Resyncs the countdown on every state update. For example, a CalculatedRouteTime of
			// 90.4 and a Timer of 30 give Ceiling(90.4) - 30 = 61.
			if (newState.CurrentStatus is TradeRouteStatus.TravellingToDestination or TradeRouteStatus.TravellingToHome)
			{
				_countdownClock.SyncTimer(MathF
					.Ceiling(newState.CalculatedRouteTime) - newState.Timer);
				_roundTripTime.Text = StringDefinitions.GetFormatString("TradingPost_TravelTime", _countdownClock.GetTimeString(ClockStringFormat.HMS));
			}
			else
			{
				// Outside the two travelling statuses, the travel-time line is blank.
				_roundTripTime.Text = string.Empty;
			}
		}

		/// <summary>
		/// WaitingToUnloadAtSource reuses the home unload text, and
		/// WaitingToUnloadAtLastDestination reuses the destination unload text. A value outside the
		/// listed cases throws.
		/// </summary>
		private string GetTextForStatus(TradeRouteStatus status)
		{
			StringId sid = status switch
			{
				TradeRouteStatus.Initializing => "TradingPost_Route_Initializing",
				TradeRouteStatus.WaitingToLoadAtHome => "TradingPost_Route_WaitingToLoadAtHome",
				TradeRouteStatus.TravellingToDestination => "TradingPost_Route_TravellingToDestination",
				TradeRouteStatus.WaitingToUnloadAtDestination => "TradingPost_Route_WaitingToUnloadAtDestination",
				TradeRouteStatus.WaitingToLoadAtDestination => "TradingPost_Route_WaitingToLoadAtDestination",
				TradeRouteStatus.TravellingToHome => "TradingPost_Route_TravellingToHome",
				TradeRouteStatus.WaitingToUnloadAtHome => "TradingPost_Route_WaitingToUnloadAtHome",
				TradeRouteStatus.WaitingToUnloadAtSource => "TradingPost_Route_WaitingToUnloadAtHome",
				TradeRouteStatus.WaitingToUnloadAtLastDestination => "TradingPost_Route_WaitingToUnloadAtDestination",
				TradeRouteStatus.Disposing => "TradingPost_Route_Deleting",
				_ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
			};
			return sid.GetTranslation();
		}

		/// <summary>
		/// The four failure reasons all map to the same error string. Active maps to an empty
		/// string, although OnStateUpdated only calls this for non-Active statuses.
		/// </summary>
		private string GetTextForCancelStatus(TradeRouteCancelStatus cancelStatus)
		{
			var res = cancelStatus switch
			{
				TradeRouteCancelStatus.Active => string.Empty,
				TradeRouteCancelStatus.ManualCancel => StringDefinitions.GetString("TradingPost_Route_CancelledManually"),
				TradeRouteCancelStatus.CitizenMissing => StringDefinitions.GetString("TradingPost_Route_CancelledError"),
				TradeRouteCancelStatus.BuildingMissing => StringDefinitions.GetString("TradingPost_Route_CancelledError"),
				TradeRouteCancelStatus.VehicleMissing => StringDefinitions.GetString("TradingPost_Route_CancelledError"),
				TradeRouteCancelStatus.RouteFailure => StringDefinitions.GetString("TradingPost_Route_CancelledError"),
				_ => throw new ArgumentOutOfRangeException(nameof(cancelStatus), cancelStatus, null)
			};
			return res;
		}

		public override void Update(GameTime gameTime)
		{
			// The hovered set is shared through TradingPostWindow. Hovering this panel therefore
			// also highlights any other control that checks the same set for the same route id.
			if (IsHovered)
			{
				TradingPostWindow.HoveredTradeRouteIds.Add(_state.TradeRouteId);
			}

			Background = TradingPostWindow.HoveredTradeRouteIds.Contains(_state.TradeRouteId) ? Color.DarkSlateGray : Color.Black;

			if (_state.CurrentStatus is TradeRouteStatus.TravellingToDestination or TradeRouteStatus.TravellingToHome)
			{
				// The clock is only advanced once it has been synced, so the text set in
				// OnStateUpdated stays until then.
				if (_countdownClock.HasBeenInitialized)
				{
					_countdownClock.Update(gameTime);
					_roundTripTime.Text = StringDefinitions.GetFormatString("TradingPost_TravelTime", _countdownClock.GetTimeString(ClockStringFormat.HMS));
				}
			}

			base.Update(gameTime);
		}
	}
}
