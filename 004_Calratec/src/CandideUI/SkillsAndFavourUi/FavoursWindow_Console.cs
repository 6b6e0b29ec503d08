/*
 * Builds a full-screen favours screen for a given player character and keeps it current while it
 * is open. A draggable container holds the favours tree, a framed box in the top-left shows
 * spendable favour points, and an icon button in the top-right closes the screen. Opening the
 * screen registers an input blocker, subscribes to SkillsManager's static skill and favour events,
 * and sets the single-player pause flag; closing reverses each step. When a favour change arrives
 * for the same model object, both the overhead text and the tree are refreshed. Controller focus
 * requests pan the container so the focused element stays visible.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.PlayerMode;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using Shared.Data;
using Shared.Models.Player;
using Shared.Text;

namespace Calratec.CandideUI.SkillsAndFavourUi;

public class FavoursWindow_Console : CandideWindow
{
    public FavoursWindow_Console(PlayerCharacterModel characterModel) : base(WindowGraphics.None)
    {
        _characterModel = characterModel;
        Background = Color.Black;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;

        var canvas = new CandidePanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };

        // DragDirection.Both lets the player pan the favours tree horizontally and vertically;
        // GetFocusable also adjusts this panel's DragOffset.
        _draggablePanel = new DraggablePanel()
        {
            DragDirection = DragDirection.Both,
        };
        // The tree control receives the same character model that the event guard in
        // OnFavourChanged compares against.
        _favoursControl = new NewFavoursUserControl(characterModel);
        _draggablePanel.SetChild(_favoursControl);
        canvas.AddChild(_draggablePanel);

        SetChild(canvas);


        // Overhead favour info control

        var overheadInfoPanel = new CandideWindow(WindowGraphics.Standard)
        {
            Margin = new CandideThickness(16, 16, 0, 0),
        };
        // The summary is filled once here so it is not empty before the first favour event.
        _favoursOverheadInfo.OnFavourChanged(_characterModel.Skills);
        overheadInfoPanel.SetChild(_favoursOverheadInfo);
        canvas.AddChild(overheadInfoPanel);
        overheadInfoPanel.Visible = true;

        canvas.AddChild(new CandideIconButton("ui:no", IconFlag.HudC)
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new CandideThickness(0, 16, 16, 0),
            OnClickAction = Close,
            GetTooltipContent = () => [new CandideTextLabel() { StringId = "Ui_Exit" }],
        });

        // These initial refreshes run before OnWindowShown has subscribed to any SkillsManager
        // event.
        OnSkillsChanged(null);
        OnFavourChanged(null);
    }

    protected override void OnWindowShown()
    {
        // Clearing dragged content first keeps any drag in progress from continuing onto this
        // screen.
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        // The blocker key is the string "FavoursWindow", and OnWindowClosed removes that same
        // string, so the add and the remove stay paired.
        Calratec.Input.PlayerControllerKeyBinds.InputBlockers.Add(nameof(FavoursWindow));
        SkillsManager.FavourChanged += OnFavourChanged;
        SkillsManager.SkillsChanged += OnSkillsChanged;
        // The pause flag stays set until OnWindowClosed clears it, so every show needs a matching
        // close.
        StandardModeManager.Instance.ShouldPauseInSinglePlayer = true;

        base.OnWindowShown();
    }

    protected override void OnWindowClosed()
    {
        // This undoes OnWindowShown step by step; a missed unsubscribe would leave the static
        // SkillsManager events pointing at this closed window.
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        Calratec.Input.PlayerControllerKeyBinds.InputBlockers.Remove(nameof(FavoursWindow));
        SkillsManager.FavourChanged -= OnFavourChanged;
        SkillsManager.SkillsChanged -= OnSkillsChanged;
        StandardModeManager.Instance.ShouldPauseInSinglePlayer = false;

        base.OnWindowClosed();
    }

    private void OnFavourChanged(FavourChangedEventArgs e)
    {
        // A different or null character model means the event is not for this screen, so the
        // method returns without refreshing.
        if (e?.CharacterModel != _characterModel)
        {
            if (e?.CharacterModel?.EntityId == _characterModel.EntityId)
            {
                // When the references differ but the EntityId values match, an analytics error is
                // logged before the event is ignored.
                AnalyticsManager.TrackError("FavoursWindow_Console Let Robin know about this");
            }
            return;
        }

        // Both refreshes read _characterModel.Skills directly rather than data from the event
        // arguments.
        _favoursOverheadInfo.OnFavourChanged(_characterModel.Skills);
        _favoursControl.OnFavoursChanged();
    }

    private void OnSkillsChanged(SkillSystemChangedEventArgs e)
    {
        _favoursOverheadInfo.OnSkillsChanged(_characterModel.Skills);
    }

    /// <summary>
    /// This asks the tree for its focused element and pans the container so that element sits at
    /// least 64 scaled units inside the panel's height.
    /// </summary>
    public override CandideUiElement GetFocusable()
    {
        var focusedElement = _favoursControl.GetFocusable();
        if (focusedElement == null)
        {
            return null;
        }

        var screenOffsetY = focusedElement.CalculateScreenPosition();
        // offset2f is 64 units converted to pixels; at Scale 1.5 it is 96 px.
        var offset2f = 64 * CandideUiSystem.Scale;
        if (screenOffsetY.Y - offset2f < 0)
        {
            // Example at Scale 1.5: with focus at Y = 30, the shortfall is 96 − 30 = 66 px, so
            // DragOffset changes by 44 units along Y.
            _draggablePanel.DragOffset -= new Vector2(0, offset2f - screenOffsetY.Y) / CandideUiSystem.Scale;
        }
        else if (screenOffsetY.Y + offset2f > _draggablePanel.ActualBounds.Height)
        {
            // Example at Scale 1.5: with focus at Y = 700 in a 720 px panel, the overshoot is 700
            // + 96 − 720 = 76 px, so DragOffset grows by about 50.7 units along Y.
            _draggablePanel.DragOffset += new Vector2(0, screenOffsetY.Y + offset2f - _draggablePanel.ActualBounds.Height) / CandideUiSystem.Scale;
        }

        return focusedElement;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }

    private readonly PlayerCharacterModel _characterModel;
    private readonly NewFavoursUserControl _favoursControl;
    private readonly DraggablePanel _draggablePanel;
    /// <summary>
    /// This is built centred during field initialisation, before the constructor places it inside
    /// the framed box.
    /// </summary>
    private readonly NewFavoursOverheadInfoControl _favoursOverheadInfo = new()
    {
        HorizontalAlignment = HorizontalAlignment.Center,
    };
}
