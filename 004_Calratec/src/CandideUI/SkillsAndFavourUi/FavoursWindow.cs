/*
 * Shows a full-screen favours view for one player character: a draggable favours tree, a framed
 * summary of available favour points, and a close button. While the window is shown, it blocks
 * player key bindings, asks for single-player pause, and listens to the static SkillsManager skill
 * and favour events. Closing undoes each of these. Favour events are applied only when they carry
 * the same character model object this window was built with. The window also scrolls the
 * draggable panel so that a controller-focused element stays clear of the top and bottom edges.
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

public class FavoursWindow : CandideWindow
{
    public FavoursWindow(PlayerCharacterModel characterModel) : base(WindowGraphics.None)
    {
        _characterModel = characterModel;
        // A black background makes the full-screen view cover the game behind it.
        Background = Color.Black;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;

        var canvas = new CandidePanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };

        // The favours control sits inside a panel that can be dragged on both axes, so a tree
        // larger than the screen can be panned, and GetFocusable moves this same panel to follow
        // focus.
        _draggablePanel = new DraggablePanel()
        {
            DragDirection = DragDirection.Both,
        };
        _favoursControl = new NewFavoursUserControl(characterModel);
        _draggablePanel.SetChild(_favoursControl);
        canvas.AddChild(_draggablePanel);

        SetChild(canvas);


        // Overhead favour info control

        var overheadInfoPanel = new CandideWindow(WindowGraphics.Standard)
        {
            Margin = new CandideThickness(16, 16, 0, 0),
        };
        // This fills the overhead label from the current favour points during construction, so it
        // shows a value before any FavourChanged event arrives.
        _favoursOverheadInfo.OnFavourChanged(_characterModel.Skills);
        overheadInfoPanel.SetChild(_favoursOverheadInfo);
        canvas.AddChild(overheadInfoPanel);
        overheadInfoPanel.Visible = true;

        // The close button is pinned to the top-right corner with a 16 px margin, and clicking it
        // calls Close, which leads to OnWindowClosed.
        canvas.AddChild(new CandideIconButton("ui:no", IconFlag.HudC)
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new CandideThickness(0, 16, 16, 0),
            OnClickAction = Close,
            GetTooltipContent = () => [new CandideTextLabel() { StringId = "Ui_Exit" }],
        });

        // These calls run the refresh handlers once with no event data, before the event
        // subscriptions in OnWindowShown exist.
        OnSkillsChanged(null);
        OnFavourChanged(null);
    }

    protected override void OnWindowShown()
    {
        // Any drag in progress is cleared, so content that was being dragged does not carry into
        // this window.
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        // The blocker is keyed by the class name, and OnWindowClosed removes the same key, so both
        // calls must keep using the same string.
        Calratec.Input.PlayerControllerKeyBinds.InputBlockers.Add(nameof(FavoursWindow));
        // SkillsManager's events are static, so the window subscribes only while shown; the
        // matching unsubscribe in OnWindowClosed stops the static event from keeping a closed
        // window alive.
        SkillsManager.FavourChanged += OnFavourChanged;
        SkillsManager.SkillsChanged += OnSkillsChanged;
        StandardModeManager.Instance.ShouldPauseInSinglePlayer = true;

        base.OnWindowShown();
    }

    /// <summary>
    /// Each step of OnWindowShown is reversed here in the same order: drag reset, blocker removal,
    /// unsubscribing, and clearing the pause flag.
    /// </summary>
    protected override void OnWindowClosed()
    {
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        Calratec.Input.PlayerControllerKeyBinds.InputBlockers.Remove(nameof(FavoursWindow));
        SkillsManager.FavourChanged -= OnFavourChanged;
        SkillsManager.SkillsChanged -= OnSkillsChanged;
        StandardModeManager.Instance.ShouldPauseInSinglePlayer = false;

        base.OnWindowClosed();
    }

    private void OnFavourChanged(FavourChangedEventArgs e)
    {
        // The check compares object references, so events for any other character, or with null
        // arguments, are ignored.
        if (e?.CharacterModel != _characterModel)
        {
            // If a different model object has the same EntityId, the event is still ignored, but
            // an analytics error is recorded.
            if (e?.CharacterModel?.EntityId == _characterModel.EntityId)
            {
                AnalyticsManager.TrackError("Let Robin know about this");
            }
            return;
        }

        // The overhead label and the favours tree both re-read the character's current skills, so
        // no data from the event itself is used.
        _favoursOverheadInfo.OnFavourChanged(_characterModel.Skills);
        _favoursControl.OnFavoursChanged();
    }

    /// <summary>
    /// This returns the favours control's focused element and, as a side effect, shifts the
    /// draggable panel so that element keeps a 64-unit margin from the top and bottom.
    /// </summary>
    public override CandideUiElement GetFocusable()
    {
        var focusedElement = _favoursControl.GetFocusable();

        if (focusedElement == null)
        {
            return null;
        }

        var screenOffsetY = focusedElement.CalculateScreenPosition();
        // The margin is in screen pixels; for example, a Scale of 2 gives 128 px.
        var offset2f = 64 * CandideUiSystem.Scale;
        if (screenOffsetY.Y - offset2f < 0)
        {
            // Example with Scale 2: an element at Y = 50 is 78 px short of the 128 px margin, so
            // the offset moves by 78 / 2 = 39 units, because DragOffset is stored in unscaled
            // units.
            _draggablePanel.DragOffset -= new Vector2(0, offset2f - screenOffsetY.Y) / CandideUiSystem.Scale;
        }
        else if (screenOffsetY.Y + offset2f > _draggablePanel.ActualBounds.Height)
        {
            // Example with Scale 2 and a panel 1080 px high: an element at Y = 1000 overshoots by
            // 1000 + 128 − 1080 = 48 px, so the offset grows by 24.
            _draggablePanel.DragOffset += new Vector2(0, screenOffsetY.Y + offset2f - _draggablePanel.ActualBounds.Height) / CandideUiSystem.Scale;
        }

        return focusedElement;
    }

    private void OnSkillsChanged(SkillSystemChangedEventArgs e)
    {
        _favoursOverheadInfo.OnSkillsChanged(_characterModel.Skills);
    }

    private readonly PlayerCharacterModel _characterModel;
    private readonly NewFavoursUserControl _favoursControl;
    private readonly DraggablePanel _draggablePanel;
    /// <summary>
    /// This is created at field initialisation, so it already exists when the constructor fills it
    /// and places it in the framed window.
    /// </summary>
    private readonly NewFavoursOverheadInfoControl _favoursOverheadInfo = new()
    {
        HorizontalAlignment = HorizontalAlignment.Center,
    };
}
