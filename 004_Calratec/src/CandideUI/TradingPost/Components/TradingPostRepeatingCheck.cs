/*
 * Wraps a centered "repeating" checkbox in a stretched panel. Each toggle passes the new state to
 * the callback given at construction, and IsChecked reads the current state from the checkbox.
 */
using System;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.Input;
using Shared.Text;

namespace Calratec.CandideUI.TradingPost.Components;

public class TradingPostRepeatingCheck : CandidePanel
{
    private readonly CalratecCheckboxLabel _checkBox;

    public bool IsChecked => _checkBox.Checkbox.IsToggledOn;

    public TradingPostRepeatingCheck(Action<bool> onToggled)
    {
        HorizontalAlignment = HorizontalAlignment.Stretch;
        _checkBox = new CalratecCheckboxLabel(CheckboxType.Medium)
        {
            Text = StringDefinitions.GetString("Buildings_Repeating"),
            HorizontalAlignment = HorizontalAlignment.Center,
        };
        _checkBox.Checkbox.Toggled += (_, b) =>
        {
            onToggled(b);
        };
        AddChild(_checkBox);
    }
}
