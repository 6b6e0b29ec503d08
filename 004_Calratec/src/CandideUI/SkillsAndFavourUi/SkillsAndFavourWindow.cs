/*
 * A standard framed window for one player model that shows favour progress at the top and a
 * skills/favours content area below. The top part holds a favour-level badge, a bar of experience
 * toward the next favour, and an available-points label. Two toggle buttons choose the content:
 * Skills calls SetContent, and Favours calls PlayerUi.ShowFavoursWindow. SkillsManager's static
 * events are subscribed only while the window is shown. Each skills event refreshes the bar and
 * the skills control, and each favour event refreshes the points text, the badge, and the favours
 * control.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using Shared.Models.Player;
using Shared.Text;

namespace Calratec.CandideUI.SkillsAndFavourUi;

public class SkillsAndFavourWindow : CalratecExtendedWindow
{
    /// <summary>
    /// Undefined is only the starting value of _currentContent; passing it to SetContent reaches
    /// the default case and throws.
    /// </summary>
    private enum SkillsAndFavourContentType
    {
        Skills,
        Favours,
        Undefined,
    }
    public SkillsAndFavourWindow(PlayerCharacterModel playerModel, bool openFavours) : base(WindowGraphics.Standard)
    {
        _playerModel = playerModel;
        Height = 420;

        _toggleButtonsGrid = new CandideGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(3, 16, 3, 0),
        };
        // LockWhenToggledOn is set on both toggles, so clicking an already-on button does not
        // switch it off.
        _skillsToggleButton = new CandideToggleIconLabelButton("sword", IconFlag.HudA, 80)
        {
            Text = StringDefinitions.GetString("Skills_Player"),
            OnToggledOnAction = () => SetContent(SkillsAndFavourContentType.Skills),
            Padding = new CandideThickness(4, 3, 4, 5),
            GridColumn = 0,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            LockWhenToggledOn = true,
        };
        // Turning this toggle on opens the separate favours window through PlayerUi instead of
        // calling SetContent.
        _favoursToggleButton = new CandideToggleIconLabelButton("favours", IconFlag.HudA, 80)
        {
            Text = StringDefinitions.GetString("Skills_Favours"),
            Padding = new CandideThickness(4, 3, 4, 5),
            OnToggledOnAction = PlayerUi.ShowFavoursWindow,
            GridColumn = 1,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            LockWhenToggledOn = true,
            Enabled = true,
        };
        _toggleButtonsGrid.AddChild(_skillsToggleButton);
        _toggleButtonsGrid.AddChild(_favoursToggleButton);

        // Favours Level Indicator
        var favoursLevelIndicatorHolder = new CandideHolderBase
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(6),
            Padding = new CandideThickness(3),
            GetTooltipContent = () =>
                [
                    new CandideTextLabel
                    {
                        StringId = "Skills_FavoursTooltip",
                        TextColor = StyleHelper.TextYellowColor,
                    },
                    new CandideTextLabel
                    {
                        Wrap = true,
                        StringId = "Skills_FavoursTooltipDescription",
                    },
                ]
        };
        var albertaIcon = new CandideIcon(IconFlag.HudC)
        {
            Icon = "favours",
        };

        _levelIndicator = new CandideTextLabel()
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
        };
        var favoursLevelCanvas = new CandidePanel();
        favoursLevelCanvas.AddChild(albertaIcon);
        favoursLevelCanvas.AddChild(_levelIndicator);
        favoursLevelIndicatorHolder.SetChild(favoursLevelCanvas);


        var bar = new CandidePanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
        };
        _favourBar = new CandideHorizontalProgressBar
        {
            Height = 26,
            Width = 150,
        };
        bar.AddChild(_favourBar);

        _text = new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        bar.AddChild(_text);

        _availableFavourPoints = new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 8, 0, 0),
        };

        _mainPanel.AddChild(favoursLevelIndicatorHolder);
        _mainPanel.AddChild(bar);
        _mainPanel.AddChild(_availableFavourPoints);
        _mainPanel.AddChild(_toggleButtonsGrid);
        _mainPanel.AddChild(_contentView);
        // SetContent gives the skills control its player model before the refresh calls below
        // reach it through OnSkillsChanged.
        SetContent(SkillsAndFavourContentType.Skills);
        // These calls fill the bar, the points label, and the badge once, before the event
        // subscriptions made in OnWindowShown.
        OnSkillsChanged(null);
        OnFavourChanged(null);

        var viewPanel = new CandidePanel();
        viewPanel.AddChild(_mainPanel);

        // The "Unlearn favours" debug button is added only in debug builds when controller input
        // is off.
        if (!CandideUiSystem.ControllerEnabled && Globals.Debug)
        {
            viewPanel.AddChild(new CandideLabelButton(128)
            {
                Text = "Unlearn favours",
                OnClickAction = FavourManager.UnlearnAllFavours,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new CandideThickness(12),
                OnClickedSoundEvent = "event:/interface/favours/ui_favours_unlearn",
            });
        }

        // When the window is asked to open on favours, the favours toggle is switched on during
        // construction.
        if (openFavours)
        {
            _favoursToggleButton.IsToggled = true;
        }

        SetChild(viewPanel);
    }

    protected override void OnWindowShown()
    {
        // The handlers are attached only while the window is shown and removed in OnWindowClosed,
        // so the static events do not keep a closed window alive.
        SkillsManager.FavourChanged += OnFavourChanged;
        SkillsManager.SkillsChanged += OnSkillsChanged;
        base.OnWindowShown();
    }

    protected override void OnWindowClosed()
    {
        SkillsManager.FavourChanged -= OnFavourChanged;
        SkillsManager.SkillsChanged -= OnSkillsChanged;
        base.OnWindowClosed();
    }

    /// <summary>
    /// SetContent swaps the single child of the content area and sets both toggles, so exactly one
    /// toggle shows as on.
    /// </summary>
    private void SetContent(SkillsAndFavourContentType type)
    {
        // This check compares against _currentContent, which nothing shown here ever changes after
        // its Undefined start.
        if (_currentContent == type)
        {
            return;
        }

        _contentView.ClearChildren();
        switch (type)
        {
            case SkillsAndFavourContentType.Skills:
                _skillsToggleButton.IsToggled = true;
                _favoursToggleButton.IsToggled = false;
                // The player model is assigned each time Skills is chosen, before the control is
                // added to the content area.
                _skillsUserControl.PlayerCharacterModel = _playerModel;
                _contentView.AddChild(_skillsUserControl);
                break;
            case SkillsAndFavourContentType.Favours:
                _skillsToggleButton.IsToggled = false;
                _favoursToggleButton.IsToggled = true;
                _contentView.AddChild(_favoursUserControl);
                // Each switch to Favours sends the "on-skills-and-favours-opened" client event.
                Globals.Game.ClientEventBusManager.SendEvent("on-skills-and-favours-opened", null, true);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    private void OnSkillsChanged(SkillSystemChangedEventArgs e)
    {
        // Example: a total of 123.7 toward 500.2 gives a progress of about 0.247, shown as "123 /
        // 500" because both numbers are rounded down.
        _favourBar.Progress = _playerModel.Skills.TotalExperience / _playerModel.Skills.ExperienceRequiredForNextFavour;
        _text.Text = $"{MathF.Floor(_playerModel.Skills.TotalExperience)} / {MathF.Floor(_playerModel.Skills.ExperienceRequiredForNextFavour)}";
        _skillsUserControl.OnSkillsChanged();
    }

    private void OnFavourChanged(FavourChangedEventArgs e)
    {
        // With no spendable points, the label is hidden and the toggle shows its plain title;
        // otherwise the count appears in both places.
        if (_playerModel.Skills.CurrentFavourPoints > 0)
        {
            _availableFavourPoints.Text = StringDefinitions.GetFormatString("Skills_FavoursAvailablePoints_Description", _playerModel.Skills.CurrentFavourPoints.ToString());
            _availableFavourPoints.Visible = true;
            _favoursToggleButton.Text = StringDefinitions.GetFormatString("Skills_FavoursAvailablePoints", _playerModel.Skills.CurrentFavourPoints.ToString());
        }
        else
        {
            _favoursToggleButton.Text = StringDefinitions.GetString("Skills_Favours");
            _availableFavourPoints.Visible = false;
        }

        // The badge and the favours control are refreshed on every favour event, whether or not
        // there are spendable points.
        _levelIndicator.Text = _playerModel.Skills.FavourLevel.ToString();
        _favoursUserControl.OnFavoursChanged();
    }


    private readonly PlayerCharacterModel _playerModel;
    private readonly CandideHorizontalProgressBar _favourBar;
    private readonly CandideTextLabel _availableFavourPoints;
    private readonly CandideTextLabel _levelIndicator;
    private readonly CandideToggleIconLabelButton _favoursToggleButton;
    private readonly CandideToggleIconLabelButton _skillsToggleButton;
    private readonly CandideGrid _toggleButtonsGrid;
    private readonly CandideTextLabel _text;
    private readonly CandideVerticalStackPanel _mainPanel = new();
    /// <summary>
    /// Both content controls are created once, each 400 wide, and reused whenever SetContent swaps
    /// them in.
    /// </summary>
    private readonly SkillsUserControl _skillsUserControl = new()
    {
        Width = 400,
    };
    private readonly FavoursUserControl _favoursUserControl = new()
    {
        Width = 400,
    };
    private readonly CandidePanel _contentView = new()
    {
        Padding = new CandideThickness(12, 0, 12, 12),
    };
    /// <summary>
    /// This starts as Undefined, so the first SetContent call never returns early.
    /// </summary>
    private SkillsAndFavourContentType _currentContent = SkillsAndFavourContentType.Undefined;
}
