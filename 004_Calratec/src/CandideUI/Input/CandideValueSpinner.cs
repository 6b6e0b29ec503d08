using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.Sound;
using FontStashSharp.RichText;

namespace Calratec.CandideUI.Input;

/// <summary>
/// One entry of a CandideValueSpinner: the text shown and the value it stands for.
/// </summary>
public class ValueSpinnerValue<T>
{
    public string Name;
    public T Value;
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent;
}

/// <summary>
/// Steps through a fixed list of values with a left and a right arrow (or the controller's left
/// and right), showing the current entry's name between them. The arrows stop at the ends of the
/// list.
/// </summary>
public class CandideValueSpinner<T> : CandideUiContainerSingleItem
{
    private readonly ValueSpinnerValue<T>[] _values;
    private readonly CandideIconButton _leftButton;
    private readonly CandideIconButton _rightButton;
    private readonly CandideTextLabel _textLabel;
    private int _index;

    public event EventHandler<ValueSpinnerValue<T>> OnValueChanged;

    /// <summary>
    /// Played when an arrow changes the value; an empty or null name plays no sound.
    /// </summary>
    public string OnClickLeftOrRightSoundEvent = "";

    public CandideValueSpinner(IReadOnlyCollection<ValueSpinnerValue<T>> values)
    {
        _values = values.ToArray();
        var grid = new CandideGrid
        {
            ColumnsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto },
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        _leftButton = new CandideIconButton("arrow:left") { OnClickAction = () => Step(-1) };
        _textLabel = new CandideTextLabel
        {
            GridColumn = 1,
            TextAlign = TextHorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        _rightButton = new CandideIconButton("arrow:right") { GridColumn = 2, OnClickAction = () => Step(1) };
        grid.AddChild(_leftButton);
        grid.AddChild(_textLabel);
        grid.AddChild(_rightButton);
        SetChild(grid);
        Refresh();
    }

    /// <summary>
    /// The current entry; setting an entry that is not in the list keeps the current one.
    /// </summary>
    public ValueSpinnerValue<T> Value
    {
        get => _values.Length == 0 ? null : _values[_index];
        set
        {
            var index = Array.IndexOf(_values, value);
            if (index < 0 || index == _index)
                return;
            _index = index;
            Refresh();
            OnValueChanged?.Invoke(this, value);
        }
    }

    private void Step(int direction)
    {
        var index = Math.Clamp(_index + direction, 0, Math.Max(_values.Length - 1, 0));
        if (index == _index)
            return;
        if (!string.IsNullOrEmpty(OnClickLeftOrRightSoundEvent))
            SoundPlayer.PlayEventOneShot(OnClickLeftOrRightSoundEvent);
        Value = _values[index];
    }

    private void Refresh()
    {
        _textLabel.Text = Value?.Name ?? string.Empty;
        _leftButton.Enabled = _index > 0;
        _rightButton.Enabled = _index < _values.Length - 1;
    }

    public override CandideUiElement GetFocusable() => this;

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        switch (navigation)
        {
            case ControllerNavigation.Left when _index > 0:
                Step(-1);
                return true;
            case ControllerNavigation.Right when _index < _values.Length - 1:
                Step(1);
                return true;
            default:
                return base.OnControllerNavigation(navigation);
        }
    }
}
