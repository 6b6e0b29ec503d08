/*
 * Shows dialogue text driven by a DialogueRunner and passes actor and option changes to its
 * container through events. StartDialog loads a YarnProject, creates a runner and subscribes to
 * its events. Text goes into a scrolling label, options go to the shared options component, and
 * actor changes go to SetActor. Each Update checks the current actor for sprite, frame and name
 * changes, blinks a continue indicator, advances the runner and handles Space. Mouse and
 * controller-A presses either continue the line or reveal the full text at once.
 */
namespace Calratec.CandideUI.Components.Dialogue;

using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Calratec.Dialogue;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Calratec.CalratecUI.Exceptions;

public class CandideDialogueComponent : CandidePanel
{
	public event EventHandler HideActorNameTitle;
	public event EventHandler<ActorNameTitleArgs> ShowActorNameTitle;
	public event EventHandler HideActorImage;
	public event EventHandler<ActorImageArgs> ShowActorImage;
	public event EventHandler<int> SetActorImageFrame;
	public event EventHandler<Guid> ShowCitizen;
	public event EventHandler DialogueFinished;

	private readonly CandideOptionsComponent _options;
	private DialogueRunner _runner;
	private readonly CandideTextLabel _textLabel;
	private readonly CandideVerticalScrollViewer _scrollViewer;
	private readonly CandideImage _icon;

	/// <summary>
	/// The sheet is cut into 8x8 frames; the continue indicator alternates between frames 0 and 1.
	/// </summary>
	private static SpriteSheet WindowComponentSheet = Content.SpriteSheet("media/interface/windowcomps1", 8, 8);
	/// <summary>
	/// The cached actor values below are compared with the live actor in UpdateActorGraphics, so
	/// events are raised only when something changes.
	/// </summary>
	private DialogueActor _currentActor;
	private string _currentActorSheet;
	private int _currentActorFrame;
	private string _currentActorTitle;
	private string _currentActorDisplayName;

	private readonly CandidePanel _textPanel;

	private string _currentLoadedDialogue;
	private bool _scrollToBottom;
	private float _timer;

	public CandideDialogueComponent(CandideOptionsComponent options, int? setTextBoxHeight = null)
	{
		MinWidth = 100;
		if (setTextBoxHeight.HasValue) Height = setTextBoxHeight.Value;

		_options = options;

		_textLabel = new CandideTextLabel
		{
			Wrap = true, Padding = new CandideThickness(6, 6, CandideVerticalScrollViewer.ScrollbarWidth + 3, 6), VerticalAlignment = VerticalAlignment.Stretch,
		};
		_scrollViewer = new CandideVerticalScrollViewer{HorizontalAlignment = HorizontalAlignment.Stretch, Height = setTextBoxHeight};
		_scrollViewer.SetChild(_textLabel);

		_icon = new CandideImage
		{
			SpriteSheet = WindowComponentSheet, Frame = 0, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom,
		};

		_textPanel = new CandidePanel
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
		};

		_textPanel.AddChild(_scrollViewer);
		_textPanel.AddChild(_icon);

		AddChild(_textPanel);
	}

	private void SetActor(DialogueActor a)
	{
		_currentActor = a;

		if (_currentActor == null)
		{
			// Resetting the cache to an empty sheet and frame -1 means the next actor's values are
			// seen as changes.
			_currentActorSheet = string.Empty;
			_currentActorDisplayName = null;
			_currentActorTitle = null;
			_currentActorFrame = -1;
			_scrollViewer.Padding = CandideThickness.Zero;
			HideActorImage?.Invoke(this, EventArgs.Empty);
			HideActorNameTitle?.Invoke(this, EventArgs.Empty);
		}
		else
		{
			if (_currentActor.SpriteSheetPath == null)
			{
				// An actor without a sheet has its image hidden; UpdateActorGraphics still handles
				// its name and title.
				HideActorImage?.Invoke(this, EventArgs.Empty);
				UpdateActorGraphics();
			}
			else
			{
				_scrollViewer.Padding = new CandideThickness(0, 0, 0, 0);

				// A negative frame throws a CalratecUiException.
				if (_currentActor.Frame < 0) throw new CalratecUiException("Frame on current actor is not a positive integer");
				// The sheet and frame are cached before UpdateActorGraphics runs, so it does not
				// raise ShowActorImage again for the same sheet; the name cache is left to that
				// method to compare.
				_currentActorFrame = _currentActor.Frame;
				_currentActorSheet = _currentActor.SpriteSheetPath;
				ShowActorImage?.Invoke(this, new ActorImageArgs
				{
					Sheet = Content.SpriteSheet("media/" + _currentActor.SpriteSheetPath, 96, 96), Frame = _currentActor.Frame,
				});
				UpdateActorGraphics();
			}
		}
	}

	public void ForceEnterNode(string nodeName)
	{
		_runner?.ForceEnterNode(nodeName);
	}

	public void StartDialog(Guid? dialogueContextId, string dialogueSubPath)
	{
		// The reload is skipped when the same sub-path is loaded, a runner exists, and either no
		// context id is given or the id matches the runner's. For example, calling
		// StartDialog(null, "x") twice only loads once.
		if (dialogueSubPath == _currentLoadedDialogue && _runner != null) if (dialogueContextId == null || dialogueContextId == _runner.DialogueContextId) return;
		_currentLoadedDialogue = dialogueSubPath;
		var project = Globals.ContentManager.Load<YarnProject>("dialogue/" + dialogueSubPath);
		project.EnsureLocaleLoaded(Globals.LanguageCode);

		// The actor and options are cleared before the new runner is built, so nothing from the
		// previous dialogue stays on screen.
		SetActor(null);
		_options.ResetOptions();
		// With no context id given, a fresh id is generated and registered with a new
		// CandideDialogueContext.
		if (dialogueContextId == null)
		{
			dialogueContextId = Guid.NewGuid();
			DialogueManager.SetDialogueContext(dialogueContextId.Value, new CandideDialogueContext());
		}
		_runner = new DialogueRunner(dialogueContextId.Value, project);
		// New text clears any options and asks the next Update to scroll to the bottom.
		_runner.TextChanged += (_, text) =>
		{
			_textLabel.Text = text;
			_scrollToBottom = true;
			_options.ResetOptions();
		};
		// MaxChars follows the runner's count of visible characters, which reveals the text
		// gradually.
		_runner.VisibleCharactersChanged += (_, i) => _textLabel.MaxChars = i;
		_runner.CurrentActorChanged += (_, actor) =>
		{
			SetActor(actor);
		};
		_runner.OptionsNeedPresentation += (sender, options) =>
		{
			_options.SetOptions(options, _runner);
		};
		_runner.NodeEnded += (sender, line) =>
		{
		};
		_runner.DialogueComplete += (sender, line) => DialogueFinished?.Invoke(sender, EventArgs.Empty);
		_runner.NodeStarted += (sender, line) =>
		{
		};
		_runner.CommandNeedsHandling += (sender, line) =>
		{
		};
		_runner.DisplayCitizen += (sender, guid) =>
		{
			if (guid != null) ShowCitizen?.Invoke(sender, guid.Value);
		};

		// Each dialogue starts at the node named "Start".
		_runner.StartDialogue("Start");
	}

	private void UpdateActorGraphics()
	{
		if (_currentActor == null) return;
		if (_currentActorSheet != _currentActor.SpriteSheetPath)
		{
			// An empty sheet path hides the image but leaves the cached sheet unchanged.
			if (string.IsNullOrEmpty(_currentActor.SpriteSheetPath))
			{
				HideActorImage?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				_currentActorSheet = _currentActor.SpriteSheetPath;
				_currentActorFrame = _currentActor.Frame;
				_currentActorDisplayName = _currentActor.DisplayName;
				_currentActorTitle = _currentActor.Title;

				ShowActorImage?.Invoke(this, new ActorImageArgs
				{
					Sheet = Content.SpriteSheet("media/" + _currentActor.SpriteSheetPath, 96, 96), Frame = _currentActor.Frame,
				});
			}
		}

		if (_currentActorFrame != _currentActor.Frame)
		{
			_currentActorFrame = _currentActor.Frame;
			SetActorImageFrame?.Invoke(this, _currentActor.Frame);
		}

		if (_currentActorDisplayName != _currentActor.DisplayName || _currentActorTitle != _currentActor.Title)
		{
			_currentActorDisplayName = _currentActor.DisplayName;
			_currentActorTitle = _currentActor.Title;

			// The name and title are hidden only when both are empty; otherwise both are sent
			// together.
			if (string.IsNullOrEmpty(_currentActorDisplayName) && string.IsNullOrEmpty(_currentActorTitle))
			{
				HideActorNameTitle?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				ShowActorNameTitle?.Invoke(this, new ActorNameTitleArgs
				{
					Name = _currentActorDisplayName, Title = _currentActorTitle,
				});
			}
		}
	}

	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);

		UpdateActorGraphics();

		if (IsHovered) _scrollViewer.Background = new Color(Color.White, 0.1f);
		else _scrollViewer.Background = null;

		if (_runner == null) return;
		// The indicator shows only while the runner waits to continue rather than for an option.
		// Its timer switches to frame 1 after 0.35 s, then back to frame 0 at 0.7 s and resets, so
		// it blinks with a 0.7 s period.
		if (_runner is {IsWaitingForInput: true, IsWaitingForOptions: false})
		{
			if (!_icon.Visible)
			{
				_icon.Visible = true;
				_timer = 0;
			}
			else
			{
				_timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

				if (_timer > 0.7f)
				{
					_icon.Frame = 0;
					_timer = 0;
				}
				else if (_timer > 0.35f)
				{
					_icon.Frame = 1;
				}
			}
		}
		else
		{
			_icon.Visible = false;
		}

		// The scroll set by TextChanged is applied here, on the next Update.
		if (_scrollToBottom)
		{
			_scrollViewer.ScrollYPosition = _scrollViewer.ScrollYMaximum;
			_scrollToBottom = false;
		}

		// The runner advances by the elapsed seconds. Space calls Continue without checking
		// whether the runner is waiting.
		_runner.Update(gameTime.ElapsedGameTime.TotalSeconds);
		if (InputManager.Pressed(Keys.Space)) _runner.Continue();
	}

	protected override void OnDismount()
	{
		_runner?.Dispose();
		// Clearing the loaded name makes the next StartDialog reload, even for the same path.
		_currentLoadedDialogue = null;
		base.OnDismount();
	}

	public override CandideUiElement GetFocusable()
	{
		// The component itself is the focus target, so controller presses arrive at
		// OnControllerAPressed.
		return this;
	}

	public override void OnMousePrimaryDown()
	{
		base.OnMousePrimaryDown();
		HandlePress();
	}

	public override void OnControllerAPressed()
	{
		base.OnControllerAPressed();
		HandlePress();
	}

	private void HandlePress()
	{
		// If the runner is waiting to continue, AttackHeldLock is set and the line advances.
		// Otherwise the runner shows the whole text at once, and nothing happens when there is no
		// runner.
		if (_runner is {IsWaitingForInput: true, IsWaitingForOptions: false})
		{
			Globals.Game.PlayerController.AttackHeldLock = true;
			_runner.Continue();
		}
		else
		{
			_runner?.InstantText();
		}
	}
}
