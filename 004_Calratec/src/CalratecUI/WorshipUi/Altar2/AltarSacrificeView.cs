/*
 * Altar tab for sacrificing citizens of one town. It shows a citizen list, a description pane with
 * a sacrifice action, and the worship change for the picked citizen. On mount it subscribes to
 * TownsController.TownsChanged and asks TownsService for the town while listening for updates. On
 * dismount it unsubscribes, removes any pending request and tells the service to stop listening,
 * so the two calls must pair. Both the response and matching town events rebuild the list from the
 * shared TownOverviewDisplayData, reselecting the remembered citizen when still present.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.TownOverview.DisplayData;
using Calratec.CandideUI.WorshipUi.Altar;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Towns;
using Shared.Text;
using Calratec.CandideUI;
using Calratec.CandideUI.Windows;
using Calratec.CandideUI.WorshipUi;
using Calratec.CandideUI.WorshipUi.Altar2;
using FontStashSharp.RichText;

namespace Calratec.CalratecUI.WorshipUi.Altar2;

public class AltarSacrificeView : CandidePanel, IAltarContext
{
	public SpriteSheet GetBackground => CandideAltarWindow.AltarLevellingSheet;

	private readonly CandideListView _citizenListView = new CandideListView
	{
		GridColumn = 0,
		Width = 150,
		Padding = new CandideThickness(6f, 6f, 0f, 6f)
	};

	private readonly SacrificeCitizenView _descriptionView = new SacrificeCitizenView
	{
		GridColumn = 2,
		Padding = new CandideThickness(6f),
		HorizontalAlignment = HorizontalAlignment.Stretch,
		VerticalAlignment = VerticalAlignment.Stretch
	};

	private readonly SacrificesWorshipChangeDisplay _worshipChangeDisplay = new SacrificesWorshipChangeDisplay
	{
		Width = 140,
		GridColumn = 4
	};

	private GetResponseHandler _getTownHandle;

	/// <summary>
	/// Built from the constructor's town. Its TownId decides which town events and requests this
	/// view handles.
	/// </summary>
	private TownOverviewDisplayData _displayData;

	/// <summary>
	/// Set only by the list's selection handler. UpdateCitizens reads it to restore the selection
	/// after a rebuild.
	/// </summary>
	private Guid? _selectedCitizen;

	public AltarSacrificeView(ClientTownModel town)
	{
		_displayData = new TownOverviewDisplayData(town);
		_descriptionView.OnSacrifice = delegate(Guid citizenId, string citizenName)
		{
			// The request is dropped when there is no desktop, for the empty Guid, or when the
			// citizen is no longer in the display data.
			if ((Desktop != null) && !(citizenId == Guid.Empty) && _displayData.Citizens.TryGetValue(citizenId, out var citizen))
			{
				CandideModalWindow.ShowConfirmationModal(Desktop, StringDefinitions.GetFormatString("Gods_Sacrifice_Confirm", citizenName), delegate
				{
					if (OfferingsManager.TryDoSacrifice(citizen, _displayData.TownId))
					{
						SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_offering_offer");
					}
					// Both panes are cleared after confirmation whether or not TryDoSacrifice
					// succeeded; only the sound depends on the result.
					_descriptionView.UpdateCitizenData(null);
					_worshipChangeDisplay.UpdateCitizen(null);
				});
			}
		};
		CandidePanel panel = new CandidePanel
		{
			GridRow = 0,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch
		};
		CandideGrid grid = new CandideGrid
		{
			ColumnsProportions = 
			{
				Proportion.Auto,
				Proportion.Auto,
				Proportion.Fill,
				Proportion.Auto,
				Proportion.Auto
			},
			DefaultRowProportion = Proportion.Fill,
			Top = 166 * CandideUiSystem.Scale,
			Height = 310,
			Width = 616
		};
		_citizenListView.SelectedChanged += delegate(object _, CandideUiElement element)
		{
			string tag = element?.Tag;
			Guid citizenId;
			// Tags hold the citizen Guid as text, as written by UpdateCitizens. A missing tag,
			// unparsable text or an absent citizen logs a warning.
			if (tag == null || !Guid.TryParse(tag, out citizenId) || !_displayData.Citizens.TryGetValue(citizenId, out var citizen))
			{
				WarningHelper.Warning("Couldn't find citizen ID in the element's tag");
			}
			else
			{
				_selectedCitizen = citizenId;
				_descriptionView.UpdateCitizenData(citizen);
				_worshipChangeDisplay.UpdateCitizen(citizen);
				SoundPlayer.PlayEventOneShot("event:/interface/navigate");
			}
		};
		grid.AddChild(_citizenListView);
		grid.AddChild(new CandideVerticalSeparator
		{
			GridColumn = 1,
			Padding = new CandideThickness(0f, 0f, 6f, 0f)
		});
		grid.AddChild(_descriptionView);
		grid.AddChild(new CandideVerticalSeparator
		{
			GridColumn = 3,
			Padding = new CandideThickness(6f, 0f, 6f, 0f),
			VerticalAlignment = VerticalAlignment.Stretch
		});
		grid.AddChild(_worshipChangeDisplay);
		AddChild(panel);
		AddChild(grid);
	}

	protected override void OnDismount()
	{
		TownsController.TownsChanged -= TownsControllerOnTownsChanged;
		// Removing the handle cancels handling of a request still in flight. The handle is already
		// null once a response or error has arrived.
		_getTownHandle?.Remove();
		_getTownHandle = null;
		TownsService.SendStopListeningToTown(new StopListeningToTownMessage
		{
			TownId = _displayData.TownId
		});
		base.OnDismount();
	}

	protected override void OnMount()
	{
		TownsController.TownsChanged += TownsControllerOnTownsChanged;
		_getTownHandle = TownsService.GetAndListenToTown(new GetAndListenToTownRequest
		{
			TownGuid = _displayData.TownId
		}, OnResponse_GetTown, OnError, 3f);
		PlayerUi.AltarWindow?.Dialogue.StartDialog(null, "altar/sacrifices/sacrifices");
		base.OnMount();
		_citizenListView.RequestFocus();
	}

	private void TownsControllerOnTownsChanged(GameStateTownChangedArgs args)
	{
		// The doubled negation means only events for this view's town are handled.
		if (!(_displayData.TownId != args.TownId))
		{
			if (args.Town == null)
			{
				WarningHelper.Warning("Error in updating town TownsControllerOnTownsChanged for altar");
				return;
			}
			_displayData.Update(args);
			UpdateCitizens(_displayData);
		}
	}

	/// <summary>
	/// The handle is cleared and nothing else changes, so the list keeps whatever it last showed.
	/// </summary>
	private void OnError(byte obj)
	{
		_getTownHandle = null;
	}

	private void OnResponse_GetTown(GetAndListenToTownResponse response)
	{
		_getTownHandle = null;
		// The response is handed to TownsController first. The town must then exist in GameState,
		// or a development exception stops the rebuild.
		TownsController.UpdateOverviewTown(response.Town);
		if (!GameState.TryGetTown(response.Town.TownId, out var _))
		{
			throw new IxbelioDevelopmentException("Unexpected missing town in GameState");
		}
		UpdateCitizens(_displayData);
	}

	/// <summary>
	/// Empty on purpose for this tab, which refreshes from town events and responses rather than
	/// from altar state.
	/// </summary>
	public void SetState(AltarState state)
	{
	}

	private void UpdateCitizens(TownOverviewDisplayData displayData)
	{
		Guid? displayTownId = _displayData?.TownId;
		Guid townId = displayData.TownId;
		// Guards against rebuilding from another town's data. With a null _displayData, the lifted
		// comparison also throws.
		if (displayTownId != townId)
		{
			throw new IxbelioDevelopmentException("Not expected to happen");
		}
		_displayData = displayData;
		_citizenListView.ClearAllItems();
		CandideRecipeListItem itemToSelect = null;
		// Each citizen becomes an item tagged with its Guid string. The item matching
		// _selectedCitizen is kept for reselection after the loop.
		foreach (var (key, citizenTownOverviewData) in _displayData.Citizens)
		{
			CandideRecipeListItem listItem = new CandideRecipeListItem("ui:citizen", IconFlag.Left)
			{
				Text = citizenTownOverviewData.Name.GetTranslation(),
				Tag = key.ToString(),
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Margin = new CandideThickness(0f, 0f, 9f, 0f)
			};
			_citizenListView.AddItem(listItem);
			if (key == _selectedCitizen)
			{
				itemToSelect = listItem;
			}
		}
		// The empty-state label depends on TotalCitizens, not on how many items were just added.
		if (_displayData.TotalCitizens == 0)
		{
			_citizenListView.AddNonItem(new CandideTextLabel
			{
				StringId = "Town_Overview_NoCitizens",
				Margin = new CandideThickness(0f, 12f, 0f, 0f),
				Wrap = true,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center,
				TextAlign = TextHorizontalAlignment.Center
			});
		}
		// Reselection happens only after all items exist. If the remembered citizen is gone,
		// nothing is selected.
		if (itemToSelect != null)
		{
			_citizenListView.SelectedItem = itemToSelect;
		}
	}
}
