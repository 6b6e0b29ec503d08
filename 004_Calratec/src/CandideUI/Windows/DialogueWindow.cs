/*
 * Hosts the dialogue component beside an optional actor portrait and manages three companion
 * windows: the response options, the actor name and title, and a citizen display. The dialogue
 * component drives everything through events. Options are deferred: ShowOptions only sets
 * _showOptions, and Update opens the options window after base.Update and positions it. Update
 * then keeps repositioning it every frame while it is shown. Closing this window closes all three
 * companions, and controller left and right navigation passes focus between them.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Dialogue;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.UserControls;
using DorleZa.Shared;
using Calratec.Graphics;
using Calratec.Input;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Calratec.Multiplayer.Network;
using Shared.Text;

namespace Calratec.CandideUI.Windows
{
	public class DialogueWindow : ProximityWindow
	{
		private readonly CandideDialogueComponent _dialogue;
		private readonly CandideOptionsComponent _options;
		private readonly CandideWindow _optionsWindow;
		private readonly CandideWindow _nameWindow;
		private readonly CitizenDisplayWindow _citizenWindow;
		private readonly CandideImage _image;
		/// <summary>
		/// _showOptions records that options were requested. _oldShowOptions records that Update
		/// has already opened the options window; comparing the two detects the first frame after a
		/// request.
		/// </summary>
		private bool _showOptions;
		private bool _oldShowOptions;

		public DialogueWindow() : base(WindowGraphics.Standard)
		{
			CalratecHorizontalStackPanel panel = new();
			_options = new CandideOptionsComponent();
			_optionsWindow = new CandideWindow(WindowGraphics.Standard)
			{
				VerticalAlignment = VerticalAlignment.Bottom, DragDirection = DragDirection.None,
				MaxWidth = 120 * CandideUiSystem.Scale
			};
			_optionsWindow.SetChild(_options);

			_image = new CandideImage() {Width = 96, Background = StyleHelper.DarkPurple, Visible = false};

			var nameTextLabel = new CandideTextLabel();
			_nameWindow = new CandideWindow(WindowGraphics.Standard)
				{DragDirection = DragDirection.None};
			_nameWindow.SetChild(nameTextLabel);

			_citizenWindow = new CitizenDisplayWindow(WindowGraphics.Dark)
			{
				HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom,
				MaxWidth = 179
			};

			_options.ShowOptions += (sender, args) =>
			{
				if (Desktop is null) return;
				// Only records the request; the window is actually shown in Update, where Desktop
				// and this window's layout bounds are available for positioning.
				if (!_optionsWindow.Visible) _showOptions = true;
			};

			_options.HideOptions += (sender, args) =>
			{
				_showOptions = false;
				// Both flags are reset, so a later ShowOptions request opens the window again.
				_oldShowOptions = _showOptions;
				_optionsWindow.Close();
			};

			_dialogue =
				new CandideDialogueComponent(_options, 96) {HorizontalAlignment = HorizontalAlignment.Stretch};
			_dialogue.DialogueFinished += (_, _) =>
			{
				Close();
				
				// If the attack bind is pressed at the moment the dialogue ends, the player
				// controller's attack-held lock is set.
				if (PlayerControllerKeyBinds.BindAttack.Pressed())
				{
					Globals.Game.PlayerController.AttackHeldLock = true;
				}
			};

			_dialogue.ShowCitizen += (_, citizenId) =>
			{
				if (Desktop is null) return;

				_citizenWindow.CitizenId = citizenId;
				// On non-widescreen layouts this dialogue window moves to the right, because the
				// citizen window is bottom-left aligned.
				if (!Globals.Widescreen)
					HorizontalAlignment = HorizontalAlignment.Right;
                _citizenWindow.Show(Desktop);
			};

			_dialogue.ShowActorNameTitle += (_, args) =>
			{
				if (Desktop is null) return;

				// Examples: empty name with title "Smith" gives "Smith" in quotes; name "Ann" with
				// no title gives Ann; both give Ann - "Smith".
				if (string.IsNullOrEmpty(args.Name)) nameTextLabel.Text = "\"" + args.Title + "\"";
				else if (string.IsNullOrEmpty(args.Title)) nameTextLabel.Text = args.Name;
				else nameTextLabel.Text = args.Name + " - \"" + args.Title + "\"";

				if (!_nameWindow.Visible) _nameWindow.ShowAndSkipFirstVisibleFrame(Desktop);
			};
			_dialogue.HideActorNameTitle += (_, _) => { _nameWindow.Close(); };

			_dialogue.ShowActorImage += (_, args) =>
			{
				_image.SpriteSheet = args.Sheet;
				_image.Frame = args.Frame;
				if (!_image.Visible)
				{
					_image.Visible = true;
					// The image is removed and added again so it is present exactly once after
					// HideActorImage took it out. The columns then become auto width for the
					// portrait and fill for the text.
					panel.RemoveChild(_image);
					panel.AddChild(_image, true);

					panel.ColumnsProportions.Clear();
					panel.ColumnsProportions.Add(Proportion.Auto);
					panel.ColumnsProportions.Add(Proportion.Fill);
				}
			};
			_dialogue.HideActorImage += (_, _) =>
			{
				_image.Visible = false;
				panel.RemoveChild(_image);

				// With the portrait gone, the cleared proportions and the Fill default let the
				// dialogue take the whole row.
				panel.ColumnsProportions.Clear();
				panel.DefaultColumnProportion = Proportion.Fill;
			};
			_dialogue.SetActorImageFrame += (_, i) => { _image.Frame = i; };
			
			

			// Added at construction but invisible; the first ShowActorImage makes it visible.
			panel.AddChild(_image);
			panel.AddChild(_dialogue);
			SetChild(panel);

			// Controller layout from left to right is citizen window, dialogue, then options
			// window.
			_dialogue.OnControllerNavigatedRight = () => _optionsWindow.RequestFocus();
			_dialogue.OnControllerNavigatedLeft = () => _citizenWindow.RequestFocus();
			_optionsWindow.OnControllerNavigatedLeft = () => _dialogue.RequestFocus();
			_citizenWindow.OnControllerNavigatedRight = () => _dialogue.RequestFocus();
		}

		protected override void OnWindowClosed()
		{
			base.OnWindowClosed();
			// The companions are separate windows on the desktop, so they have to be closed here
			// or they would remain after the dialogue closes.
			_nameWindow.Close();
			_optionsWindow.Close();
			_citizenWindow.Close();
		}

		public void ForceEnterNode(string nodeName)
		{
			_dialogue.ForceEnterNode(nodeName);
		}

		public void StartDialog(Guid? dialogueContextId, string dialogueSubPath)
		{
			_dialogue.StartDialog(dialogueContextId, dialogueSubPath);
		}

		private void SetOptionsWindowPosition()
		{
            if (!Globals.Widescreen)
            {
                // The options window is bottom aligned. A Top of minus this window's height lifts
                // it above the dialogue, and Left right-aligns it with the dialogue's right edge.
                _optionsWindow.Top = -LayoutBounds.Height;
                _optionsWindow.Left = LayoutBounds.Right - _optionsWindow.LayoutBounds.Width;
            }
            else
            {
                // On widescreen layouts the options window sits directly to the right of the
                // dialogue window.
                _optionsWindow.Top = 0;
                _optionsWindow.Left = LayoutBounds.Right;
            }
		}

		public override void Update(GameTime gameTime)
		{
			// Runs once the options window has been opened, so it follows this window's layout
			// every frame.
			if (_oldShowOptions)
			{
				SetOptionsWindowPosition();
			}

			// Keeps the name window attached just above this window's top-left corner.
			_nameWindow.Left = LayoutBounds.Left;
			_nameWindow.Top = LayoutBounds.Top - _nameWindow.BorderBounds.Height;

			base.Update(gameTime);

			// True only on the first Update after a ShowOptions request.
			if (Desktop != null && !_oldShowOptions && _showOptions)
			{
				_oldShowOptions = _showOptions;
				_optionsWindow.ShowAndSkipFirstVisibleFrame(Desktop);

				if (!Globals.Widescreen)
				{
					// This Top value lasts only for the opening frame; from the next Update on,
					// SetOptionsWindowPosition replaces it because _oldShowOptions is now true.
					_optionsWindow.Top = Desktop.LayoutBounds.Height;
				}
				else
				{
					SetOptionsWindowPosition();
				}
			}
		}
	}
}
