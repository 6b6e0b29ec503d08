/*
 * One clickable slot in a binding row: a stretched holder with a centered text label showing the
 * current binding. Clicking the holder builds a small stack panel with a localized prompt
 * containing the action name, a separator, and Clear and Cancel hint labels. It then opens the
 * input-binding modal, passing along the three callbacks given at construction. The Text property
 * reads and writes the label directly, which lets the parent row update the slot's caption after a
 * binding changes.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.Input;
using Calratec.Toolkit;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Text;
using System;
using Calratec.CandideUI.Windows;

namespace Calratec.CandideUI.Input;

public class CandideBindingInput : CandideUiContainerSingleItemFocusable
{
    private readonly CandideTextLabel _text;
    public override InputFocusableType GetFocusableType => InputFocusableType.All;

    public string Text
    {
        get => _text.Text;
        set => _text.Text = value;
    }

    public CandideBindingInput(bool isGamePad, string name, int index,
        Func<MouseButtons?, bool> onMouseKeyRegistered,
        Func<Keys, bool> onKeyboardKeyRegistered,
        Func<Buttons, bool> onButtonRegistered)
    {
        // The slot index doubles as the grid column, so the parent row lays its slots side by
        // side, one per column.
        GridColumn = index;
        VerticalAlignment = VerticalAlignment.Stretch;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        var holder = new CandideHolderBase()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            Padding = new(2),
            Margin = new(2, 0)
        };
        holder.Clicked += (object _, EventArgs _) =>
        {
            // Without a Desktop there is nowhere to show the modal, so a click on an element that
            // is not attached does nothing.
            if (Desktop == null) return;
            var stackPanel = new CandideVerticalStackPanel();
            // The prompt is a format string filled with the action name, so the modal tells the
            // player which action is being bound.
            stackPanel.AddChild(new CandideTextLabel()
            {
                Margin = new (6),
                Text = StringDefinitions.GetFormatString("SettingsKeybindings_InputInfo", name),
                TextStyle = CandideTextStyle.Main
            });
            stackPanel.AddChild(new CandideHorizontalSeparator()
            {
                Padding = new (0, 6),
                HorizontalAlignment = HorizontalAlignment.Stretch
            });
            // The Clear and Cancel lines are plain localized labels with no click handlers of
            // their own.
            stackPanel.AddChild(new CandideTextLabel()
            {
                Margin = new (6),
                StringId = "SettingsKeybindings_Clear",
                TextStyle = CandideTextStyle.Main
            });
            stackPanel.AddChild(new CandideTextLabel()
            {
                Margin = new (6),
                StringId = "SettingsKeybindings_Cancel",
                TextStyle = CandideTextStyle.Main
            });
            // The three callbacks are passed on unchanged. The modal decides which one to call and
            // closes once that callback returns true.
            CandideModalWindow.ShowInputBindingModal(Desktop, stackPanel, isGamePad,
                onMouseKeyRegistered, onKeyboardKeyRegistered, onButtonRegistered
            );
        };
        // The label is declared as CandideTextLabel but built as a TranslationCenteredTextLayout
        // with centered alignment and the small main text style.
        _text = new TranslationCenteredTextLayout()
        {
            TextAlign = TextHorizontalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            TextStyle = CandideTextStyle.MainSmall
        };
        holder.SetChild(_text);
        SetChild(holder);
    }
}
