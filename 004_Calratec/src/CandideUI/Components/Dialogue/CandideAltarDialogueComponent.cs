/*
 * Wraps a dialogue component in a panel that can have an actor column, holding a portrait and a
 * name, and a separate options window that floats beside it. The inner dialogue raises show and
 * hide events for the actor image and name. The handlers toggle those child controls and then call
 * UpdateActorPanel, which adds or removes the actor column and the background. The options
 * component's show and hide events open and close the window. Each Update pins the window to this
 * panel's right edge.
 */
namespace Calratec.CandideUI.Components.Dialogue;

using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using DorleZa.Shared.Graphics;
using Calratec.Graphics;
using Microsoft.Xna.Framework;

public class CandideAltarDialogueComponent : CandidePanel
{
	private readonly CandideDialogueComponent _dialogue;

	private readonly CandideOptionsComponent _options;
	private readonly CandideWindow _optionsWindow;
	private readonly CandideImage _image;
	private readonly CandidePanel _actorPanel;
	private readonly TranslationCenteredTextLayout _nameTextLabel;

	private readonly CalratecHorizontalStackPanel _panel;

	/// <summary>
	/// The background is shown only while the actor column is present; UpdateActorPanel toggles it.
	/// </summary>
	private readonly CandideImage _bgImage = new()
	{
		SpriteSheet = BgSheet,
		Frame = 0,
	};

	public CandideAltarDialogueComponent(int? setTextBoxHeight = null)
	{
		_panel = new CalratecHorizontalStackPanel{VerticalAlignment = VerticalAlignment.Stretch, DefaultRowProportion = Proportion.Fill};

		_actorPanel = new CandidePanel
		{
			Visible = false, VerticalAlignment = VerticalAlignment.Stretch, Width = 98, Padding = new CandideThickness(2),
		};

		_options = new CandideOptionsComponent();

		_optionsWindow = new CandideWindow(WindowGraphics.Standard)
		{
			DragDirection = DragDirection.None,
			MaxWidth = 120 * CandideUiSystem.Scale,
		};
		_optionsWindow.SetChild(_options);

		_nameTextLabel = new TranslationCenteredTextLayout(new Point(95, 34))
		{
			Visible = false,
			TextStyle = CandideTextStyle.Title,
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			Top = 98 * CandideUiSystem.Scale,
			ShadowColor = Color.Transparent,
			TextColor = Color.Black,
		};

		_image = new CandideImage
		{
			Width = 96, Background = StyleHelper.DarkPurple, Visible = false,
		};

		_options.ShowOptions += (_, _) =>
		{
			// The window can only be shown once this panel is attached to a Desktop; with no
			// Desktop the request is dropped.
			if (Desktop == null) return;

			if (!_optionsWindow.Visible)
			{
				_optionsWindow.Show(Desktop);
			}
		};
		_options.HideOptions += (_, _) =>
		{
			_optionsWindow.Close();
		};

		_dialogue = new CandideDialogueComponent(_options, setTextBoxHeight){HorizontalAlignment = HorizontalAlignment.Stretch};
		_dialogue.ShowActorNameTitle += (_, args) =>
		{
			// A null or empty name hides the label. The Title in the args is not used here.
			if (string.IsNullOrEmpty(args.Name))
			{
				_nameTextLabel.Visible = false;
				UpdateActorPanel();
				return;
			}
			// The label is made visible and the layout rebuilt only when it was hidden; a name
			// change alone just replaces the text.
			_nameTextLabel.Text = args.Name.ToUpper();
			if (!_nameTextLabel.Visible)
			{
				_nameTextLabel.Visible = true;
				UpdateActorPanel();
			}
		};
		_dialogue.HideActorNameTitle += (_, _) =>
		{
			_nameTextLabel.Visible = false;
			UpdateActorPanel();
		};
		_dialogue.ShowActorImage += (_, args) =>
		{
			_image.SpriteSheet = args.Sheet;
			_image.Frame = args.Frame;
			if (!_image.Visible)
			{
				_image.Visible = true;
				UpdateActorPanel();
			}
		};
		_dialogue.HideActorImage += (_, _) =>
		{
			_image.Visible = false;
			UpdateActorPanel();
		};
		_dialogue.SetActorImageFrame += (_, i) =>
		{
			_image.Frame = i;
		};

		_panel.AddChild(_dialogue);

		_actorPanel.AddChild(_image);
		_actorPanel.AddChild(_nameTextLabel);

		AddChild(_bgImage);
		AddChild(_panel);

		// Controller right moves focus to the options window only when it is visible, and the
		// result of RequestFocus is returned. Controller left always goes back to the dialogue.
		_dialogue.OnControllerNavigatedRight = () => _optionsWindow.Visible && _optionsWindow.RequestFocus();
		_optionsWindow.OnControllerNavigatedLeft = () => _dialogue.RequestFocus();
	}

	/// <summary>
	/// When neither the portrait nor the name is visible, the actor column is removed and the
	/// column proportions are cleared, so the dialogue fills the row. Otherwise, the actor column
	/// is inserted only if it is not already shown, which prevents adding it twice. The columns are
	/// then set to Auto then Fill, so the actor column sizes to its content and the dialogue takes
	/// the rest.
	/// </summary>
	private void UpdateActorPanel()
	{
		if (!_image.Visible && !_nameTextLabel.Visible)
		{
			_dialogue.Padding = CandideThickness.Zero;
			_bgImage.Visible = false;
			_actorPanel.Visible = false;
			_panel.RemoveChild(_actorPanel);
			_panel.ColumnsProportions.Clear();
			_panel.DefaultColumnProportion = Proportion.Fill;
		}
		else
		{
			if (!_actorPanel.Visible)
			{
				_dialogue.Padding = DialoguePadding;
				_bgImage.Visible = true;
				_actorPanel.Visible = true;
				_panel.AddChild(_actorPanel, true);
				_panel.ColumnsProportions.Clear();
				_panel.ColumnsProportions.Add(Proportion.Auto);
				_panel.ColumnsProportions.Add(Proportion.Fill);
			}
		}
	}

	public void ForceEnterNode(string nodeName)
	{
		_dialogue.ForceEnterNode(nodeName);
	}

	public void StartDialog(Guid? dialogueContextId, string dialogueSubPath)
	{
		_dialogue.StartDialog(dialogueContextId, dialogueSubPath);
	}
	/// <summary>
	/// The node is forced after starting. ForceEnterNode does nothing without a runner, and if the
	/// same dialogue is already loaded the start returns early but the node is still entered.
	/// </summary>
	public void StartDialog(Guid? dialogueContextId, string dialogueSubPath, string nodeName)
	{
		StartDialog(dialogueContextId, dialogueSubPath);
		ForceEnterNode(nodeName);
	}

	public override void Update(GameTime gameTime)
	{
		// The options window is placed at this panel's top-right corner every frame, before the
		// base update.
		var screenPos = CalculateScreenPosition();
		_optionsWindow.Left = (int)screenPos.X + BorderBounds.Width;
		_optionsWindow.Top = (int)screenPos.Y;

		base.Update(gameTime);
	}

	protected override void OnDismount()
	{
		// The options window lives on the desktop rather than inside this panel, so it has to be
		// closed explicitly when this panel is dismounted.
		_optionsWindow.Close();
		base.OnDismount();
	}

	private static readonly SpriteSheet BgSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_altar_portrait");
	private static readonly CandideThickness DialoguePadding = new CandideThickness(0, 2, 2, 2);
}
