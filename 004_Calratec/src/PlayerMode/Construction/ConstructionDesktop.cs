/*
 * Builds and runs the construction-mode windows: a main construction list, a town panel, an
 * upgrade dialog and a details panel. OnDesktopEnabled creates the windows, shows the main one,
 * subscribes handlers to ConstructionContext state events and to the constructing handler's
 * selection event, then runs each state handler once so the new windows match the current state.
 * Each handler reads ConstructionContext.State and passes it only to windows that are visible.
 * Some handlers also show or close a window when town or selection data appears or goes away.
 * OnDesktopRemoved closes the windows and removes the same handlers, so enable and remove calls
 * are expected to come in pairs.
 */
using System;
using Calratec.CandideUI;
using Calratec.CandideUI.ConstructionsUi;
using Calratec.CandideUI.Windows;
using Shared.Text;

namespace Calratec.PlayerMode.Construction
{

	public class ConstructionDesktop : CandideDesktop
	{

		/// <summary>
		/// These four windows are assigned only in OnDesktopEnabled, which is also where the
		/// handlers that read them are subscribed.
		/// </summary>
		public ConstructionsUiWindow MainWindow;
		public ConstructionModeSelectionWindow TownWindow;
		public UpgradeBuildingWindow UpgradeBuildingWindow;
		public ConstructionDetailsDisplayWindow DetailsDisplayWindow;

		public void OpenUpgradeBuildingWindow()
		{
			// The upgrade dialog is wrapped in a modal, and its exit button is bound to that
			// modal's Close. Every later close of the dialog in this class goes through
			// ExitButton.OnClickAction.
			CandideModalWindow uiWindow = CandideModalWindow.ShowWindowAsModal(this, UpgradeBuildingWindow);
			UpgradeBuildingWindow.ExitButton.OnClickAction = uiWindow.Close;
			// State is pushed after showing, because OnUpdate_UpgradeWindowShown only updates a
			// visible window.
			OnUpdate_UpgradeWindowShown();
		}

		public override void OnDesktopEnabled()
		{
			base.OnDesktopEnabled();

			// The main window sits bottom-right on widescreen and bottom-centre otherwise. Its
			// exit button leaves the whole mode, not just the window.
			MainWindow = new ConstructionsUiWindow()
			{
				HorizontalAlignment = Globals.Widescreen ? HorizontalAlignment.Right : HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Bottom,
				DragDirection = DragDirection.None,
				ExitButton =
				{
					OnClickAction = BigModeManager.Instance.Exit,
				},
			};

			TownWindow = new ConstructionModeSelectionWindow();
			UpgradeBuildingWindow = new UpgradeBuildingWindow
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
			DetailsDisplayWindow = new ConstructionDetailsDisplayWindow();

			MainWindow.Show(this);
			ConstructionModeManager.Instance.ConstructingHandler.SelectedConstructionChanged += ConstructingHandler_SelectedConstructionChanged;
			ConstructionContext.StateUpdated_HighestLevelledCarpenter += OnUpdate_HighestLevelledCarpenter;
			ConstructionContext.StateUpdated_Town += OnUpdate_Town;
			ConstructionContext.StateUpdated_AvailableResources += OnUpdate_AvailableResources;
			ConstructionContext.StateUpdated_SelectedConstruction += OnUpdate_SelectedConstruction;
			ConstructionContext.StateUpdated_LogisticsTent += OnUpdate_LogisticsTent;

			// Events fire only on change, so each handler is run by hand with a null sender.
			// OnUpdate_Town goes first because it may show TownWindow, which the tent and
			// resources handlers only refresh when visible.
			OnUpdate_Town(null, EventArgs.Empty);
			OnUpdate_HighestLevelledCarpenter(null, EventArgs.Empty);
			OnUpdate_AvailableResources(null, EventArgs.Empty);
			OnUpdate_SelectedConstruction(null, EventArgs.Empty);
			OnUpdate_LogisticsTent(null, EventArgs.Empty);
		}


		public override void OnDesktopRemoved()
		{
			base.OnDesktopRemoved();

			if (MainWindow.Visible)
			{
				MainWindow.Close();
			}
			if (TownWindow.Visible)
			{
				TownWindow.Close();
			}
			if (DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow.Close();
			}
			if (UpgradeBuildingWindow.Visible)
			{
				// The dialog is closed through its exit action, since that is where
				// OpenUpgradeBuildingWindow bound the modal's Close.
				UpgradeBuildingWindow.ExitButton.OnClickAction?.Invoke();
			}

			// Removes exactly the handlers added in OnDesktopEnabled, so the static context and
			// the singleton manager stop calling into this desktop.
			ConstructionModeManager.Instance.ConstructingHandler.SelectedConstructionChanged -= ConstructingHandler_SelectedConstructionChanged;
			ConstructionContext.StateUpdated_HighestLevelledCarpenter -= OnUpdate_HighestLevelledCarpenter;
			ConstructionContext.StateUpdated_Town -= OnUpdate_Town;
			ConstructionContext.StateUpdated_AvailableResources -= OnUpdate_AvailableResources;
			ConstructionContext.StateUpdated_SelectedConstruction -= OnUpdate_SelectedConstruction;
			ConstructionContext.StateUpdated_LogisticsTent -= OnUpdate_LogisticsTent;
		}

		private void ConstructingHandler_SelectedConstructionChanged(object sender, PlacingConstruction e)
		{
			// A null selection, meaning nothing is being placed, is ignored. Choosing something to
			// place closes the details panel and any open upgrade dialog.
			if (e == null)
			{
				return;
			}

			DetailsDisplayWindow?.Close();
			if (UpgradeBuildingWindow.Visible)
			{
				UpgradeBuildingWindow?.ExitButton.OnClickAction?.Invoke();
			}
		}

		private void OnUpdate_LogisticsTent(object sender, EventArgs eventArgs)
		{
			if (TownWindow.Visible)
			{
				// The town panel takes resources, town data and tent id together, so a change to
				// any one of them resends all three.
				TownWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
			}
		}

		private void OnUpdate_AvailableResources(object sender, EventArgs eventArgs)
		{
			if (TownWindow.Visible)
			{
				TownWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
			}

			if (UpgradeBuildingWindow.Visible)
			{
				UpgradeBuildingWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.SelectedConstructionDisplayData, ConstructionContext.State.HighestLevelledCarpenterBuildingId);
			}

			if (DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow?.SetState(ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.TownDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId,
					ConstructionContext.State.AvailableResources);
			}
		}

		private void OnUpdate_Town(object sender, EventArgs eventArgs)
		{
			// TownWindow is opened here the first time town data has a value. This handler never
			// closes it; OnDesktopRemoved does.
			if (ConstructionContext.State.TownDisplayData.HasValue && !TownWindow.Visible)
			{
				TownWindow.Show(this);
			}

			if (TownWindow.Visible)
			{
				TownWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
			}

			if (MainWindow.Visible)
			{
				// Passes false as the second argument, while OnUpdate_AvailableConstructions
				// passes true in the same call.
				MainWindow?.SetState(ConstructionContext.State.TownDisplayData.HasValue, false);
			}

			if (DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow?.SetState(ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.TownDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId,
					ConstructionContext.State.AvailableResources);
			}
		}

		private void OnUpdate_HighestLevelledCarpenter(object sender, EventArgs eventArgs)
		{
			// When the carpenter id is lost, the upgrade dialog is closed first, so the visibility
			// check below then skips refreshing it.
			if (!ConstructionContext.State.HighestLevelledCarpenterBuildingId.HasValue &&
			    UpgradeBuildingWindow.Visible)
			{
				UpgradeBuildingWindow.ExitButton.OnClickAction?.Invoke();
			}

			if (DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow?.SetState(ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.TownDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId,
					ConstructionContext.State.AvailableResources);
			}

			if (UpgradeBuildingWindow.Visible)
			{
				UpgradeBuildingWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId);
			}
		}

		private void OnUpdate_SelectedConstruction(object sender, EventArgs eventArgs)
		{
			// No selection closes the details panel. A new selection opens and focuses it once,
			// and a panel that is already open is only refreshed below.
			if (!ConstructionContext.State.SelectedConstructionDisplayData.HasValue)
			{
				DetailsDisplayWindow.Close();
			}
			else if (!DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow.Show(this);
				DetailsDisplayWindow.RequestFocus();
			}

			if (UpgradeBuildingWindow.Visible)
			{
				UpgradeBuildingWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId);
			}

			if (DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow?.SetState(ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.TownDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId,
					ConstructionContext.State.AvailableResources);
			}
		}

		public void OnUpdate_AvailableConstructions()
		{
			if (MainWindow.Visible)
			{
				MainWindow?.SetState(ConstructionContext.State.TownDisplayData.HasValue, true);
			}
		}

		private void OnUpdate_UpgradeWindowShown()
		{
			if (UpgradeBuildingWindow.Visible)
			{
				UpgradeBuildingWindow?.SetState(ConstructionContext.State.AvailableResources,
					ConstructionContext.State.SelectedConstructionDisplayData,
					ConstructionContext.State.HighestLevelledCarpenterBuildingId);
			}
		}

		/// <summary>
		/// Closes the details panel if it is open. Returns false when nothing was closed, so the
		/// close-key handling in the mode manager can go on to hide the UI or exit.
		/// </summary>
		public bool UserPressedClose()
		{
			bool anyClosed = false;

			if (DetailsDisplayWindow.Visible)
			{
				DetailsDisplayWindow.Close();
				anyClosed = true;
			}

			return anyClosed;
		}

	}

}
