/*
 * Shows a tutorial's UI elements in a scrolling window with an OK button. OK and the exit button
 * both finish the current tutorial through NewTutorialManager. Positioning happens in
 * TutorialUpdate. With an attach target, the window is moved above the target's screen position on
 * every call. Without one, it keeps a center or bottom-right alignment and the optional viewport
 * offset is applied once. The tutorial's own update callback is stored statically and invoked from
 * TutorialUpdate with the elapsed seconds.
 */
using Calratec.CalratecUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Text;
using System;
using Calratec.CandideUI;
using Calratec.CandideUI.Tutorial;

namespace Calratec.CalratecUI.Tutorial
{
	public class TutorialWindow : CalratecExtendedWindow
	{
		private readonly TutorialDisplayData _tutorialData;
		/// <summary>
		/// Static, so building a new TutorialWindow replaces the callback used by every instance;
		/// the last window constructed wins.
		/// </summary>
		private static Action<float>? _currentTutorialUpdate;
		private bool _hasAppliedOffset;

		public TutorialWindow(TutorialDisplayData tutorialData) : base(WindowGraphics.Standard)
		{
			_tutorialData = tutorialData;
			MaxWidth = 500;

			// Dragging is turned off because TutorialUpdate controls the position.
			DragDirection = DragDirection.None;

			ExitButton.OnClickAction = NewTutorialManager.FinishCurrentTutorial;

			// Caps the scroll viewer's height; longer tutorial content scrolls.
			var leftPanelHeight = 424;

			var scrollView = new CandideVerticalScrollViewer
			{
				MaxHeight = leftPanelHeight
			};

			var window = new CandideVerticalStackPanel
			{
				Padding = new CandideThickness(12)
			};

			var pageContent = new CandideVerticalStackPanel();
			var tutorial = TutorialsDefinitions.GetTutorial(_tutorialData.Tutorial);
			foreach (var element in tutorial.UiElements)
			{
				pageContent.AddChild(element, false);
			}

			// Stored here so TutorialUpdate can drive tutorials that need per-frame logic.
			_currentTutorialUpdate = tutorial.Update;


			scrollView.SetChild(pageContent);
			window.AddChild(scrollView, false);
			// The button starts disabled, and DelayedEnabledTimer 0.5 governs when it becomes
			// clickable.
			window.AddChild(new YesButton(60)
			{
				StringId = "Ui_Ok",
				OnClickAction = NewTutorialManager.FinishCurrentTutorial,
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin = new CandideThickness(0, 9, 0, 0),
				DelayedEnabledTimer = 0.5f,
				Enabled = false
			}, false);

			// Alignment is only set when there is no target. An attached window is positioned
			// through Top and Left in TutorialUpdate instead.
			if (_tutorialData.AttachTarget == null)
			{
				if (_tutorialData.PreferCenterWindow)
				{
					VerticalAlignment = VerticalAlignment.Center;
					HorizontalAlignment = HorizontalAlignment.Center;
				}
				else
				{
					VerticalAlignment = VerticalAlignment.Bottom;
					HorizontalAlignment = HorizontalAlignment.Right;
				}
			}


			SetChild(window);
		}

		protected override void OnWindowShown()
		{
			base.OnWindowShown();
		}

		protected override void OnWindowClosed()
		{
			SoundPlayer.PlayEventOneShot("event:/interface/close_window", 1f, 1f);
			base.OnWindowClosed();
		}

		public void TutorialUpdate(GameTime gameTime)
		{
			var target = _tutorialData.AttachTarget;
			var offset = _tutorialData.ViewPortPercentageOffset;

			if (target != null)
			{
				var position = target.CalculateScreenPosition();
				// Puts the window's bottom edge at the target's screen Y. For example, a target Y
				// of 300 with a window height of 120 gives Top = 180.
				Top = (int) (position.Y - ActualBounds.Height);
				Left = (int) position.X;

				if (offset != null)
				{
					// The offset is a fraction of the viewport. With a viewport height of 1080 and
					// Y = 0.1, the window moves down 108 pixels.
					Top += (int) (Globals.GraphicsDevice.Viewport.Height * offset.Value.Y);
					Left += (int) (Globals.GraphicsDevice.Viewport.Width * offset.Value.X);
				}
			}
			else if (offset != null && !_hasAppliedOffset)
			{
				Top += (int) (Globals.GraphicsDevice.Viewport.Height * offset.Value.Y);
				Left += (int) (Globals.GraphicsDevice.Viewport.Width * offset.Value.X);
				_hasAppliedOffset = true;
			}

			//Call current tutorials update for tutorials with custom update
			_currentTutorialUpdate?.Invoke((float) gameTime.ElapsedGameTime.TotalSeconds);
		}
	}
}
