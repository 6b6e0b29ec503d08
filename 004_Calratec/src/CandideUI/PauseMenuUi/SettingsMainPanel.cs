/*
 * Hosts one settings category at a time in Panel, under a title row and above Apply and Cancel
 * buttons. Each Enable method swaps in a fresh category view, first undoing the old one's
 * unapplied edits. Every frame, Update asks the current category whether it has changes and
 * enables both buttons to match. Apply saves through UserSave and Cancel undoes. Unsaved edits are
 * also undone when the panel is dismounted, unless IgnoreAutoResetOnClose is set.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using DorleZa.Shared.Graphics;
using Calratec.UserSettings;
using Shared.Text;
using Microsoft.Xna.Framework;


namespace Calratec.CandideUI.PauseMenuUi;

public class SettingsMainPanel : CandideUiContainerSingleItem
{
    private YesButton? _yesButton;
    private NoIconLabelButton? _noButton;
    private readonly CalratecHorizontalStackPanel _buttonPanel;
    private readonly CandideIconLabel _titleIconLabel = new(IconFlag.NoIcon, false)
    {
        Padding = new(6),
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Margin = new(6, 0, 0, 12)
    };

    /// <summary>
    /// Static switch read in OnDismount; while it is true, leaving the panel keeps unapplied edits
    /// instead of undoing them.
    /// </summary>
    internal static bool IgnoreAutoResetOnClose;

    public SettingsMainPanel()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;

        // Rows from top: title, category view filling the rest, separator, buttons.
        CandideGrid candideGrid = new CandideGrid()
        {
            RowsProportions = {Proportion.Auto, Proportion.Fill, Proportion.Auto, Proportion.Auto},
            ColumnsProportions = {Proportion.Fill},
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        candideGrid.AddChild(_titleIconLabel, false);

        Panel = new CandidePanelSingleChild()
        {
            Padding = new CandideThickness(8, 0, 0, 0),
            GridRow = 1,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        _buttonPanel = new()
        {
            GridRow = 3,
            Padding = new CandideThickness(8, 8, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Center,
            ControllerUseDefaultNavigation = true
        };

        candideGrid.AddChild(Panel, false);

        candideGrid.AddChild(new CandideHorizontalSeparator()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 2,
            Padding = new CandideThickness(0, 1, 0, 0)
        }, false);

        candideGrid.AddChild(_buttonPanel, false);

        SetChild(candideGrid);

        // Buttons are built here so _yesButton and _noButton are set before any Update, which
        // dereferences them.
        BuildUi();
    }

    /// <summary>
    /// Recreates both buttons on each call; they start disabled, and Update enables them once the
    /// category reports changes.
    /// </summary>
    public void BuildUi()
    {
        _buttonPanel.ClearChildren();

        _yesButton = new YesButton(60)
        {
            StringId = StringId.Ui_Apply,
            OnClickAction = Save,
            OnClickedSoundEvent = "event:/interface/navigate",
            Enabled = false,
            Margin = new CandideThickness(3, 0, 3, 3),
            Padding = new CandideThickness(6, 4),
        };

        _noButton = new NoIconLabelButton(60)
        {
            StringId = StringId.Ui_Cancel,
            OnClickAction = Reset,
            OnClickedSoundEvent = "event:/interface/navigate",
            Enabled = false,
            Margin = new CandideThickness(3, 0, 3, 3),
            Padding = new CandideThickness(6, 4),
        };

        _buttonPanel.AddChild(_yesButton, false);

        _buttonPanel.AddChild(_noButton, false);

    }

    private void Reset()
    {
        // Does nothing when no category is shown, including before the first Enable call when
        // Child is null, or when the shown view is not a settings category.
        if (Panel.Child is not ISettingsCategoryUi settingsCategory)
        {
            return;
        }

        settingsCategory.Undo();
    }

    /// <summary>
    /// Undoing the outgoing category means switching categories discards its unapplied edits. Focus
    /// then moves to whatever the new view reports as focusable, if anything.
    /// </summary>
    private void SetCurrentSetting(CandideUiElement settings)
    {
        if (Panel.Child is ISettingsCategoryUi settingsCategoryUi)
        {
            settingsCategoryUi.Undo();
        }

        settings.HorizontalAlignment = HorizontalAlignment.Center;

        Panel.SetChild(settings);
        UpdateFocusable();
    }

    private void UpdateFocusable()
    {
        CandideUiElement? focusable = Panel.Child?.GetFocusable();
        focusable?.RequestFocus();
    }

    public void EnableLocalizationSettings(LocalizationUserSettings settings)
    {
        // Re-selecting the category already shown returns early, so its pending edits are neither
        // undone nor rebuilt; the other Enable methods follow the same pattern.
        if (Panel.Child is CandideLocalizationSettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideLocalizationSettings(settings));
        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Language;
        _titleIconLabel.Icon = Icons.Cog;
    }

    public void EnableDisplaySettings(DisplayUserSettings displaySettings)
    {
        if (Panel.Child is CandideDisplaySettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideDisplaySettings(displaySettings));
        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Display;
        _titleIconLabel.Icon = Icons.Cog;
    }

    public void EnableGraphicsSettings(GraphicsUserSettings settings)
    {
        if (Panel.Child is CandideGraphicsSettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideGraphicsSettings(settings));
        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Graphics;
        _titleIconLabel.Icon = Icons.Cog;
    }

    public void EnableSoundSettings(SoundUserSettings settings)
    {
        if (Panel.Child is CandideSoundSettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideSoundSettings(settings));
        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Sound;
        _titleIconLabel.Icon = Icons.Cog;
    }

    public void EnableControlsSettings(ControlsUserSettings settings)
    {
        if (Panel.Child is CandideControlsSettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideControlsSettings(settings));
        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Controls;
        _titleIconLabel.Icon = Icons.Cog;
    }

    public void EnableMiscSettings(MiscUserSettings settings)
    {
        if (Panel.Child is CandideMiscSettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideMiscSettings(settings));

        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Misc;
        _titleIconLabel.Icon = Icons.Cog;
    }

    public void EnableTutorialSettings(TutorialUserSettings settings)
    {
        if (Panel.Child is CandideTutorialSettings)
        {
            return;
        }

        _buttonPanel.Visible = true;

        SetCurrentSetting(new CandideTutorialSettings(settings));

        _titleIconLabel.StringId = StringId.PauseMenu_Settings_Tutorial;
        _titleIconLabel.Icon = Icons.Cog;
    }

    /// <summary>
    /// Apply is disabled at once, and the next Update recomputes both buttons from HasChanges.
    /// </summary>
    private void Save()
    {
        if (Panel.Child is not ISettingsCategoryUi settingsCategory)
        {
            return;
        }

        settingsCategory.UserSave();
        _yesButton!.Enabled = false;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if(Panel.Child is not ISettingsCategoryUi settingsCategory)
        {
            return;
        }

        // Both buttons follow the same check, so Apply and Cancel are enabled together. When the
        // child is not a settings category, the buttons keep their last state.
        _yesButton!.Enabled = settingsCategory.HasChanges();
        _noButton!.Enabled = settingsCategory.HasChanges();
    }

    /// <summary>
    /// Assigned once in the constructor before BuildUi, and all category switching goes through its
    /// single child.
    /// </summary>
    public readonly CandidePanelSingleChild Panel;

    public void EnableAbout()
    {
        if (Panel.Child is CandideAboutPanel)
        {
            return;
        }

        // The about page hides the button row; the other Enable methods show it again.
        _buttonPanel.Visible = false;

        SetCurrentSetting(new CandideAboutPanel());

        _titleIconLabel.StringId = StringId.PauseMenu_About;
        _titleIconLabel.Icon = "scroll:red";
    }

    /// <summary>
    /// Runs after the base dismount logic, and Reset then undoes unapplied edits of the shown
    /// category.
    /// </summary>
    protected override void OnDismount()
    {
        base.OnDismount();

        if (IgnoreAutoResetOnClose)
        {
            return;
        }
        Reset();
    }
}
