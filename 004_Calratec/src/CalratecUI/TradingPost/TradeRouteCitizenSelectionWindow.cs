/*
 * Shows a window that lists carrier citizens for the open trade route, grouped under a home-town
 * heading and a destination-town heading. Each time it is shown, it reads the route data from
 * TradingPostWindow.TradeRouteModal and rebuilds the list. Only active citizens whose job is
 * "job:carrier" and who live at one of the two trading posts are listed. Clicking an entry passes
 * that citizen's Guid to the callback given to the constructor.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Windows;
using FontStashSharp.RichText;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.Tooltip;
using Calratec.CalratecUI.TradingPost.DisplayStates;
using Calratec.GameModels;
using DorleZa.Shared.Helpers;
using ObteRa.Models.Citizen;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.TradingPost
{
	public class TradeRouteCitizenSelectionWindow : CandideWindow
	{
		/// <summary>
		/// Called with the clicked citizen's id. The window does not close itself afterwards; that
		/// is left to whatever the callback does.
		/// </summary>
		readonly Action<Guid> _onCitizenSelected;
		/// <summary>
		/// Every item is rebuilt by SetData each time the window is shown.
		/// </summary>
		private readonly CandideListView _list = new()
		{
			Height = 400,
			HorizontalAlignment = HorizontalAlignment.Stretch,
		};

		public TradeRouteCitizenSelectionWindow(Action<Guid> onCitizenSelected)
		{
			var content = new CandideVerticalStackPanel
			{
				Width = 160,
				DefaultColumnProportion = Proportion.Fill,
			};

			_onCitizenSelected = onCitizenSelected;

			content.AddChild(new TranslationCenteredTextLayout
			{
				StringId = "TradingPost_SelectACarrier",
				HorizontalAlignment = HorizontalAlignment.Stretch,
				TextAlign = TextHorizontalAlignment.Center
			});
			content.AddChild(new CandideHorizontalSeparator
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Margin = new CandideThickness(0, 6),
			});
			content.AddChild(_list);

			SetChild(content);
		}

		protected override void OnWindowShown()
		{
			base.OnWindowShown();
			// The window only works while the trade route modal is open, because that modal is its
			// only data source. Without it, the window warns and closes instead of showing an
			// empty list.
			if (TradingPostWindow.TradeRouteModal == null)
			{
				WarningHelper.Warning("TradeRouteCitizenSelectionWindow: Tried opening but the trade route modal is not open.");
				Close();
				return;
			}

			var data = TradingPostWindow.TradeRouteModal.Data;
			// Reloading on every show keeps the list in step with citizens who were hired, moved
			// or made inactive since the last show.
			SetData(data.CitizenIds, data.HomeTownName, data.HomeTownTradingPostId, data.DestinationTownName, data.DestinationTownTradingPostId);
		}

		private void SetData(HashSet<Guid> citizenIds, string homeTownName, Guid homeTradingPostId, string destinationTownName, Guid destinationTradingPostId)
		{
			// Keyed by citizen id. Add cannot throw on a duplicate key here because the ids come
			// from a HashSet.
			var carriers = new Dictionary<Guid, GameModels.Models.Citizens.Citizen>();


			foreach (var id in citizenIds)
			{
				if (!GameState.TryGetActiveCitizen(id, out var citizen))
				{
					continue;
				}

				if (citizen.Model.Status != CitizenStatus.Active)
				{
					continue;
				}

				if (citizen.Model.CurrentJob != "job:carrier")
				{
					continue;
				}

				// Drops carriers that live at any building other than the two trading posts. The
				// two grouping passes below can then split the rest by HomeBuildingId alone.
				if (citizen.Model.HomeBuildingId != homeTradingPostId && citizen.Model.HomeBuildingId != destinationTradingPostId)
				{
					continue;
				}

				carriers.Add(id, citizen);
			}

			// Clearing first stops repeated shows from stacking copies of the headings and
			// entries.
			_list.ClearAllItems();

			// The heading is added as a non-item so it cannot be clicked like a citizen entry.
			_list.AddNonItem(new TranslationCenteredIconLabel
			{
				Text = homeTownName,
				Icon = "town_core",
				Margin = new CandideThickness(0, 12, 0, 6),
				HorizontalAlignment = HorizontalAlignment.Stretch,
			});

			//Add citizens assigned to home town
			foreach (var (id, citizen) in carriers)
			{
				if (citizen.Model.HomeBuildingId != homeTradingPostId)
				{
					continue;
				}

				AddCitizenToList(id, citizen);
			}

			//Add destination town
			_list.AddNonItem(new TranslationCenteredIconLabel
			{
				Text = destinationTownName,
				Icon = "town_core",
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Margin = new CandideThickness(0, 18, 0, 6),
			});

			// The filtered set is walked a second time so the destination carriers appear below
			// their own heading, after all home carriers.
			foreach (var (id, citizen) in carriers)
			{
				if (citizen.Model.HomeBuildingId != destinationTradingPostId)
				{
					continue;
				}

				AddCitizenToList(id, citizen);
			}
		}

		private void AddCitizenToList(Guid id, GameModels.Models.Citizens.Citizen citizen)
		{
			// The lambdas capture id and citizen. The tooltip is built only when it is requested,
			// and a click reports this entry's own id.
			_list.AddItem(new CandideRecipeListItem("ui:citizen")
			{
				Text = citizen.Model.Name.GetTranslation(),
				GetTooltipContent = () => CandideTooltipHelper.BuildActiveCitizenTooltipContent(citizen),
				OnClickAction = () => { _onCitizenSelected.Invoke(id); },
				HorizontalAlignment = HorizontalAlignment.Stretch,
			});
		}
	}
}
