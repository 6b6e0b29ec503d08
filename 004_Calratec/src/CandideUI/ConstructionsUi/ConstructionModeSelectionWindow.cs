/*
 * Builds a window that switches between construction, furniture and logistics sub-modes, offers a
 * screenshot sub-mode, and shows the town name and icon plus the town's construction resources.
 * Each mode button asks ConstructionContext for a sub-mode. Update then reads
 * BigModeManager.Instance.SubMode every frame and sets each toggle from it, so the buttons match
 * the mode however it was changed. SetState is called from outside to fill in the town header,
 * enable logistics and show or hide the resources. With a controller, the mode buttons start
 * hidden and are shown, with focus restored, once the sub-mode returns to None.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.Input;
using Calratec.PlayerMode;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Models.Construction;
using Shared.Text;
using System;

namespace Calratec.CandideUI.ConstructionsUi;

public class ConstructionModeSelectionWindow : CalratecExtendedWindow
{
    /// <summary>
    /// Hidden at first; only SetState shows it, and only when it is given a non-null resource
    /// aggregate.
    /// </summary>
    private readonly ResourceDisplayControl _resourceDisplay;

    private readonly CandideIconLabel _townName;
    private readonly CandideToggleIconLabelButton _constructionBtn;
    private readonly CandideToggleIconLabelButton _furnitureBtn;
    private readonly CandideToggleIconLabelButton _logisticsBtn;
    private readonly CandideTextLabel _totalTownResources;

    private readonly CandideIconButton _screenshotBtn;

    public ConstructionModeSelectionWindow() : base(WindowGraphics.Standard)
    {
        var panel = new CandidePanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Width = 180, Margin = new CandideThickness(0, 0, 0, 4)
        };

        _townName = new CandideIconLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 0, 4, 0),
        };

        // Holds, from top to bottom and in the order they are added, the header panel, the three
        // mode buttons, the resource caption, the resource display and the screenshot button.
        var ehhh = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(12),
            DefaultColumnProportion = Proportion.Fill,
        };
        ehhh.AddChild(panel);
        
        _constructionBtn = new CandideToggleIconLabelButton("skill:construction_hammer:0", size: 142)
        {
            OnClickAction = () =>
            {
                // The press is marked consumed before the sub-mode is switched.
                Keybinds.UiPrimary.PressConsumed = true;
                ConstructionContext.SetSubMode(SubMode.Construction);
            },
            Text = StringDefinitions.GetString("Constructions_ConstructionMode"),
            Padding = new CandideThickness(-1, 2, 0, 3),
        };
        _furnitureBtn = new CandideToggleIconLabelButton("ui:furniture_mode_large", size: 142)
        {
            OnClickAction = () =>
            {
                Keybinds.UiPrimary.PressConsumed = true;
                ConstructionContext.SetSubMode(SubMode.Furniture);
            },
            Text = StringDefinitions.GetString("Constructions_FurnitureMode"),
            Padding = new CandideThickness(-1, 2, 0, 3),
        };
        // Starts disabled; SetState enables it only when a logistics tent id is passed.
        _logisticsBtn = new CandideToggleIconLabelButton("logistics_tent", size: 142)
        {
            OnClickAction = () =>
            {
                Keybinds.UiPrimary.PressConsumed = true;
                ConstructionContext.SetSubMode(SubMode.Logistics);
            },
            Text = StringDefinitions.GetString("Constructions_LogisticsMode"),
            Padding = new CandideThickness(-1, 2, 0, 3),
            Enabled = false,
        };
        _logisticsBtn.IconLabel.CandideIcon.Background = Color.Black;
        ehhh.AddChild(_constructionBtn);
        ehhh.AddChild(_furnitureBtn);
        ehhh.AddChild(_logisticsBtn);

        // Caption over the resource display; it is shown and hidden together with
        // _resourceDisplay.
        _totalTownResources = new TranslationCenteredTextLayout(140, 18)
        {
            StringId = "Constructions_TotalTownResources", HorizontalAlignment = HorizontalAlignment.Center,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
            Margin = new CandideThickness(0, 12, 0, 3), Visible = false
        };
        ehhh.AddChild(_totalTownResources);
        // These six resource ids fix which materials are listed and in what order.
        _resourceDisplay = new ResourceDisplayControl([
            "resource:lumber", "resource:stone", "resource:clay", "resource:brick", "resource:marble", "resource:concrete"])
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Visible = false
        };
        ehhh.AddChild(_resourceDisplay);

        _screenshotBtn = new CandideIconButton("film")
        {
            OnClickAction = () =>
            {
                // Clicking while already in screenshot mode does nothing, so the sub-mode is not
                // entered a second time.
                if (BigModeManager.Instance.SubMode == SubMode.Screenshot)
                {
                    return;
                }
                BigModeManager.Instance.EnterSubMode(SubMode.Screenshot);
            },
            Margin = new CandideThickness(0, 9, 0, 0),
        };
        ehhh.AddChild(_screenshotBtn);
        
        SetChild(ehhh);
        // The window's exit button leaves the whole mode through BigModeManager, not just the
        // current sub-mode.
        ExitButton.OnClickAction = BigModeManager.Instance.Exit;

        // With a controller the window is pinned to the top-left and the four buttons are hidden;
        // Update shows them again once no sub-mode is active.
        if (CandideUiSystem.ControllerEnabled)
        {
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            Margin = new CandideThickness(12, 12, 0, 0);
            _furnitureBtn.Visible = false;
            _logisticsBtn.Visible = false;
            _constructionBtn.Visible = false;
            _screenshotBtn.Visible = false;
        }
        else
        {
            // With a mouse, the position comes from the saved user settings under this id, with
            // the town-mode default positioning as fallback. A 180 by 24 drag strip across the
            // header panel lets the player move the window.
            MouseSettingsId = nameof(ConstructionModeSelectionWindow);
            UserSettings
                .GameUserSettings.MouseUiAutoSettings
                .ApplySettings(this, CandideWindowDefaultPositioning.TownModeSelectionWindow);
            panel.AddChild(new CandideWindowAnchorDrag(this, new Rectangle(0, 0, 180, 24))
            {
                HorizontalAlignment = HorizontalAlignment.Stretch
            });
        }

        panel.AddChild(_townName);
    }

    /// <summary>
    /// When townDisplayData is null nothing is touched, not even the resource display, so the
    /// previous values stay on screen. Otherwise logistics is enabled only when a tent id is given.
    /// A null resource aggregate hides both the caption and the display.
    /// </summary>
    public void SetState(ConstructionMaterialsAggregate? availableResources,
        TownDisplayData? townDisplayData, Guid? stateLogisticsTentId)
    {
        if (!townDisplayData.HasValue)
        {
            return;
        }

        _townName.Text = townDisplayData.Value.TownName;
        _townName.Icon = townDisplayData.Value.TownIcon;

        _logisticsBtn.Enabled = stateLogisticsTentId != null;

        if (availableResources == null)
        {
            _totalTownResources.Visible = false;
            _resourceDisplay.Visible = false;
            return;
        }
        
        _totalTownResources.Visible = true;
        _resourceDisplay.Visible = true;
        _resourceDisplay.AvailableResources = availableResources;
    }

    public override void Update(GameTime gameTime)
    {
        // The toggles are set every frame from the live sub-mode, so at most one is on and all are
        // off in None or Screenshot.
        _constructionBtn.SetToggleSilent(BigModeManager.Instance.SubMode == SubMode.Construction);
        _furnitureBtn.SetToggleSilent(BigModeManager.Instance.SubMode == SubMode.Furniture);
        _logisticsBtn.SetToggleSilent(BigModeManager.Instance.SubMode == SubMode.Logistics);

        // The !_constructionBtn.Visible check makes this run once per reveal. Nothing in this
        // class hides the buttons again after that, so later frames skip it.
        if (CandideUiSystem.ControllerEnabled && BigModeManager.Instance.SubMode == SubMode.None
            && !_constructionBtn.Visible)
        {
            _furnitureBtn.Visible = true;
            _logisticsBtn.Visible = true;
            _constructionBtn.Visible = true;
            _screenshotBtn.Visible = true;
            // Focus goes to the button of the sub-mode that was just left, so returning from
            // Furniture focuses _furnitureBtn. Any other previous mode, including Screenshot,
            // focuses _constructionBtn.
            switch (BigModeManager.Instance.PreviousSubMode)
            {
                case SubMode.Construction:
                    _constructionBtn.RequestFocus();
                    break;
                case SubMode.Logistics:
                    _logisticsBtn.RequestFocus();
                    break;
                case SubMode.Furniture:
                    _furnitureBtn.RequestFocus();
                    break;
                default:
                    _constructionBtn.RequestFocus();
                    break;
            }
        }
        
        base.Update(gameTime);
    }

    /// <summary>
    /// While any sub-mode is active the window gives no focus target; controller focus only lands
    /// here in SubMode.None.
    /// </summary>
    public override CandideUiElement GetFocusable()
    {
        if (BigModeManager.Instance.SubMode != SubMode.None)
        {
            return null;
        }
        return base.GetFocusable();
    }
}
