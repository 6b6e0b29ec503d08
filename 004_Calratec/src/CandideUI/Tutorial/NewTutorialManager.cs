/*
 * Queues tutorials and shows them one at a time in a TutorialWindow, next to small popup windows
 * keyed by tutorial id. Update runs each frame. It does nothing outside the standard and big mode
 * managers or while certain standard-mode windows are open, and it closes every window when the
 * desktop changes. Otherwise it shows the next queued entry that is not already done and keeps
 * popups alive only for ids re-added to ActiveTutorials after its clear. Finishing a tutorial
 * marks it done in the tutorial user settings and writes them to file at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.Input;
using Calratec.UISystems.Notification;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Calratec.CalratecUI.Tutorial;
using Calratec.CandideUI.Containers;

namespace Calratec.CandideUI.Tutorial
{
	public static class NewTutorialManager
	{
		/// <summary>
		/// Pending main tutorials in FIFO order. AddTutorial keeps at most one entry per tutorial
		/// id, counting the current entry too.
		/// </summary>
		private static readonly Queue<TutorialDisplayData> _tutorialQueue = new();
		/// <summary>
		/// The window showing _currentTutorial. Update treats null as "nothing open" and then shows
		/// or reopens an entry, so both the Closed handler and CloseWindow reset it.
		/// </summary>
		public static TutorialWindow TutorialWindow;
		/// <summary>
		/// Popup windows keyed by id. Update shows and updates only the first one in enumeration
		/// order, and only while no main window is open.
		/// </summary>
		private static readonly Dictionary<Tutorials, SmallTutorialWindow> ImmediateTutorial = new();
		/// <summary>
		/// The desktop last seen by Update, on which all windows are shown. The first Update that
		/// sees a desktop only records it and returns, and ShowCurrentTutorial does nothing while
		/// this is null.
		/// </summary>
		private static CandideDesktop _oldDesktop;
		/// <summary>
		/// Ids registered in the current frame. Update clears this before TutorialHandler.Update
		/// and reads it afterwards to decide which popups survive.
		/// </summary>
		private static readonly HashSet<Tutorials> ActiveTutorials = new();
		/// <summary>
		/// Scratch list reused each frame, because removing entries from ImmediateTutorial while
		/// enumerating it would throw.
		/// </summary>
		private static readonly List<Tutorials> ReuseImmediateTutorialsRemoveList = new();

		/// <summary>
		/// The entry being shown. It stays set after its window closes, so Update reopens it; only
		/// FinishCurrentTutorial or ShowCurrentTutorial (for a done, non-question entry) clears it.
		/// </summary>
		private static TutorialDisplayData? _currentTutorial;

		public static void Update(GameTime gameTime)
		{
			if (!ReferenceEquals(Globals.Game.ModeManager,
					Calratec.PlayerMode.StandardModeManager.Instance) &&
				!ReferenceEquals(Globals.Game.ModeManager, Calratec.PlayerMode.BigModeManager.Instance))
				return;

			// In standard mode the whole update pauses, popup pruning included, while the altar,
			// objectives or journal window is visible.
			if (ReferenceEquals(Globals.Game.ModeManager,
					Calratec.PlayerMode.StandardModeManager.Instance) &&
				((PlayerUi.AltarWindow?.Visible == true) ||
				 (PlayerUi.ObjectivesWindow?.Visible == true) ||
				 (PlayerUi.TutorialJournalWindow?.Visible == true)))
				return;

			// Popups are closed but kept in the dictionary, and _currentTutorial is kept, so the
			// next frame reshows both on the new desktop.
			if (!ReferenceEquals(CandideUiSystem.Desktop, _oldDesktop))
			{
				_oldDesktop = CandideUiSystem.Desktop;
				CloseWindow();
				foreach (var (key, val) in ImmediateTutorial)
				{
					val.Close();
				}

				return;
			}

			if (TutorialWindow == null)
			{
				// The current entry's window was closed without the tutorial being finished, so it
				// is shown again.
				if (_currentTutorial != null)
				{
					ShowCurrentTutorial();
				}
				else if (_tutorialQueue.Count > 0)
				{
					// Skips done non-question entries but never empties the queue past its last
					// entry. For example, with a queue of [A done, B done], A is dequeued, then B,
					// then the loop stops at count 0 and ShowCurrentTutorial discards B.
					_currentTutorial = _tutorialQueue.Dequeue();
					while (GameUserSettings.TutorialUserSettings.IsTutorialDone(_currentTutorial.Value.Tutorial) &&
						   !_currentTutorial.Value.IsQuestion && _tutorialQueue.Count != 0)
					{
						_currentTutorial = _tutorialQueue.Dequeue();
					}

					ShowCurrentTutorial();
				}
			}

			TutorialWindow?.TutorialUpdate(gameTime);
			if (TutorialWindow == null)
			{
				// The break after the first pass means one popup at a time; a second registered
				// popup waits until the first is pruned.
				foreach (var (_, tutorialWindow) in ImmediateTutorial)
				{
					if (_oldDesktop == null)
						break;

					if (!tutorialWindow.Visible)
						tutorialWindow.Show(_oldDesktop);
					tutorialWindow.TutorialUpdate(gameTime);
					break;
				}
			}
			else
			{
				// An open main window hides the popups but leaves them in the dictionary, so they
				// reappear when it closes.
				foreach (var (_, tutorialWindow) in ImmediateTutorial)
				{
					tutorialWindow.Close();
				}
			}

			ActiveTutorials.Clear();
			TutorialHandler.Update();

			// Any popup whose id was not re-added since the clear above is closed and forgotten
			// this frame.
			ReuseImmediateTutorialsRemoveList.Clear();
			foreach (var (key, val) in ImmediateTutorial)
			{
				if (!ActiveTutorials.Contains(key))
				{
					ReuseImmediateTutorialsRemoveList.Add(key);
				}
			}

			foreach (var v in ReuseImmediateTutorialsRemoveList)
			{
				ImmediateTutorial[v].Close();
				ImmediateTutorial.Remove(v);
			}
		}

		public static void NotificationWindowTutorial(Tutorials tutorial)
		{
			if (!GameUserSettings.TutorialUserSettings.ShowTutorial)
				return;

			if (GameUserSettings.TutorialUserSettings.IsTutorialDone(tutorial))
				return;

			// The notification is raised on every call until the tutorial is done; the found flag
			// is saved only the first time.
			NotificationSystem.OnTutorialNotification(tutorial);

			if (GameUserSettings.TutorialUserSettings.IsTutorialFound(tutorial))
				return;

			GameUserSettings.TutorialUserSettings.SetTutorialFound(tutorial);
			UserSettingsCategory<TutorialUserSettings>.SaveToFile(GameUserSettings.TutorialUserSettings);
			// The save above already wrote the change, so the pending-changes flag is reset.
			GameUserSettings.TutorialUserSettings.HasChanges = false;
		}

		public static void AddTutorial(TutorialDisplayData tutorialDisplayData)
		{
			if (!GameUserSettings.TutorialUserSettings.ShowTutorial)
				return;

			if (GameUserSettings.TutorialUserSettings.IsTutorialDone(tutorialDisplayData.Tutorial) &&
				!tutorialDisplayData.IsQuestion)
				return;

			// Rejects duplicates of a queued or current entry, so repeated calls per frame do not
			// pile up.
			if (_tutorialQueue.Any(data => data.Tutorial == tutorialDisplayData.Tutorial) ||
				(_currentTutorial != null && _currentTutorial.Value.Tutorial == tutorialDisplayData.Tutorial))
				return;

			_tutorialQueue.Enqueue(tutorialDisplayData);
		}

		/// <summary>
		/// Requires _currentTutorial to be non-null. If there is no desktop yet, it returns with
		/// the entry kept so a later frame retries.
		/// </summary>
		private static void ShowCurrentTutorial()
		{
			if (!GameUserSettings.TutorialUserSettings.ShowTutorial)
				return;

			if (_oldDesktop == null)
				return;

			var currentTutorial = _currentTutorial!.Value;
			if (GameUserSettings.TutorialUserSettings.IsTutorialDone(currentTutorial.Tutorial) &&
				!currentTutorial.IsQuestion)
			{
				_currentTutorial = null;
				return;
			}

			TutorialWindow = new TutorialWindow(currentTutorial)
			{
				Margin = new CandideThickness(24)
			};
			// A blocking window is centred, and it holds an input blocker only between its Showed
			// and Closed events.
			if (currentTutorial.TutorialWindowBlockInput)
			{
				TutorialWindow.VerticalAlignment = VerticalAlignment.Center;
				TutorialWindow.HorizontalAlignment = HorizontalAlignment.Center;
				TutorialWindow.Showed += (sender, args) => { PlayerControllerKeyBinds.InputBlockers.Add("NewTutorialManager"); };
				TutorialWindow.Closed += (sender, args) => { PlayerControllerKeyBinds.InputBlockers.Remove("NewTutorialManager"); };
			}

			// Clearing the field on close lets Update reopen the entry or move on to the next one.
			TutorialWindow.Closed += delegate { TutorialWindow = null; };
			TutorialWindow.Show(_oldDesktop);
			// Lays out the new window at once, before TutorialUpdate runs on it later in the same
			// Update.
			_oldDesktop.UpdateLayout();
		}

		public static void FinishCurrentTutorial()
		{
			// A question for an already-done tutorial is turned into a normal entry and its window
			// closed; the next frame drops it, as it is done.
			if (_currentTutorial is { IsQuestion: true } &&
				GameUserSettings.TutorialUserSettings.IsTutorialDone(_currentTutorial.Value.Tutorial))
			{
				_currentTutorial = _currentTutorial.Value with
				{
					IsQuestion = false
				};
				CloseWindow();
				return;
			}

			// Nothing current, or the current entry already done, makes this a no-op.
			if (_currentTutorial == null ||
				GameUserSettings.TutorialUserSettings.IsTutorialDone(_currentTutorial.Value.Tutorial))
				return;

			GameUserSettings.TutorialUserSettings.SetTutorialDone(_currentTutorial.Value.Tutorial);
			UserSettingsCategory<TutorialUserSettings>.SaveToFile(GameUserSettings.TutorialUserSettings);
			GameUserSettings.TutorialUserSettings.HasChanges = false;

			// Cleared before closing so the next Update dequeues a new entry rather than reopening
			// this one.
			_currentTutorial = null;
			CloseWindow();
		}

		private static void CloseWindow()
		{
			TutorialWindow?.Close();
			TutorialWindow = null;
		}

		public static void OnTutorialSettingsLoaded()
		{
		}

		/// <summary>
		/// Must be called every frame to keep the popup alive. The window is built once, and the
		/// data passed on later calls is ignored.
		/// </summary>
		public static void AddImmediateTutorial(Tutorials id, TutorialDisplayData data)
		{
			ActiveTutorials.Add(id);

			if (ImmediateTutorial.ContainsKey(id))
				return;
			ImmediateTutorial.Add(id, new SmallTutorialWindow(data));
		}

		/// <summary>
		/// Delegates when id is the current entry. Otherwise it only marks the id done, so a queued
		/// non-question entry for it is skipped when dequeued, and a popup with that id is pruned
		/// unless re-added.
		/// </summary>
		public static void FinishTutorial(Tutorials id)
		{
			if (_currentTutorial != null && _currentTutorial.Value.Tutorial == id)
			{
				FinishCurrentTutorial();
			}
			else if (!GameUserSettings.TutorialUserSettings.IsTutorialDone(id))
			{
				GameUserSettings.TutorialUserSettings.SetTutorialDone(id);
				UserSettingsCategory<TutorialUserSettings>.SaveToFile(GameUserSettings.TutorialUserSettings);
				GameUserSettings.TutorialUserSettings.HasChanges = false;
			}

			ActiveTutorials.Remove(id);
		}
	}

	/// <summary>
	/// A popup that lists a tutorial definition's UI elements and can follow an attach target and
	/// be shifted by a fraction of the viewport.
	/// </summary>
	public class SmallTutorialWindow : CandideWindow
	{
		private readonly TutorialDisplayData _tutorialData;
		/// <summary>
		/// Holds the update of this window's tutorial.
		/// </summary>
		private Action<float> _currentTutorialUpdate;

		/// <summary>
		/// Ensures an unattached window gets its viewport offset once per showing rather than every
		/// frame.
		/// </summary>
		private bool _hasAppliedOffset = false;

		public SmallTutorialWindow(TutorialDisplayData tutorialData)
		{
			_tutorialData = tutorialData;
			
			MaxWidth = 500;
			DragDirection = DragDirection.None;

			var verticalPanel = new CandideVerticalStackPanel
			{
				Padding = new CandideThickness(6)
			};

			var tutorial = TutorialsDefinitions.GetTutorial(_tutorialData.Tutorial);
			foreach (var uiElement in tutorial.UiElements)
			{
				verticalPanel.AddChild(uiElement);
			}

			_currentTutorialUpdate = tutorial.Update;
			
			// Only an unattached window is centred; an attached one is positioned by
			// TutorialUpdate each frame.
			if (_tutorialData.AttachTarget == null)
			{
				VerticalAlignment = VerticalAlignment.Center;
				HorizontalAlignment = HorizontalAlignment.Center;
			}
			
			SetChild(verticalPanel);
		}

		protected override void OnWindowShown()
		{
            base.OnWindowShown();
		}

		protected override void OnWindowClosed()
		{
			base.OnWindowClosed();

			// Undoes the offset added by TutorialUpdate, so showing the window again does not
			// stack it. For example, with a viewport height of 1000 and Y of 0.1, the window moves
			// +100 on the first update and -100 here.
			if (_tutorialData.ViewPortPercentageOffset != null)
			{
				_hasAppliedOffset = false;
				Top -= (int)(Globals.GraphicsDevice.Viewport.Height * _tutorialData.ViewPortPercentageOffset.Value.Y);
				Left -= (int)(Globals.GraphicsDevice.Viewport.Width * _tutorialData.ViewPortPercentageOffset.Value.X);
			}
		}

		public void TutorialUpdate(GameTime gameTime)
		{
			var target = _tutorialData.AttachTarget;
			var viewPortPercentageOffset = _tutorialData.ViewPortPercentageOffset;

			if (target != null)
			{
				var targetPosition = target.CalculateScreenPosition();
				// Sets the window's bottom edge on the target and its left edge at the target's X.
				// For example, a target at (400,300) with a window height of 80 gives Top 220 and
				// Left 400, and a Y offset of 0.05 on a 1000-high viewport then gives Top 270.
				Top = (int)(targetPosition.Y - ActualBounds.Height);
				Left = (int)(targetPosition.X);

				if (viewPortPercentageOffset != null)
				{
					Top += (int)(Globals.GraphicsDevice.Viewport.Height * viewPortPercentageOffset.Value.Y);
					Left += (int)(Globals.GraphicsDevice.Viewport.Width * viewPortPercentageOffset.Value.X);
				}
			}
			else if (viewPortPercentageOffset != null && !_hasAppliedOffset)
			{
				Top += (int)(Globals.GraphicsDevice.Viewport.Height * viewPortPercentageOffset.Value.Y);
				Left += (int)(Globals.GraphicsDevice.Viewport.Width * viewPortPercentageOffset.Value.X);
				_hasAppliedOffset = true;
			}

			// The tutorial's own update receives the frame time in seconds.
			_currentTutorialUpdate?.Invoke((float)gameTime.ElapsedGameTime.TotalSeconds);
		}
	}
}
