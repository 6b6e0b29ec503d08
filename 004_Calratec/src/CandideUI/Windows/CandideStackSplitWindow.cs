/*
 * Lets the player choose a count within a minimum and maximum using a spinner, then confirm or
 * cancel. The spinner fills the top grid row, and Split and Cancel share the third row. Split is
 * enabled only while the spinner value is in range. A private flag marks a confirmed close, so the
 * Closed handler calls onCancel for every other close: the Cancel button, a UI-close press, or a
 * click outside the window. Update focuses the spinner on the first frame and afterwards handles
 * outside clicks and Enter.
 */
using System;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Input;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Windows;

public class CandideStackSplitWindow : CandideWindow
{
    private readonly int _minValue;
    private readonly int _maxValue;
    private readonly Action<int> _onOkay;
    private readonly YesButton _okayButton;
    private readonly CalratecIntSpinner _spinner;
    /// <summary>
    /// Set only by a valid confirm, just before Close. Any close without it counts as a cancel.
    /// </summary>
    private bool _okay;
    /// <summary>
    /// The first Update only focuses the spinner, so the outside-click and Enter checks start on
    /// the second frame.
    /// </summary>
    private bool _firstUpdateDone;

    public CandideStackSplitWindow(int minValue, int maxValue, Action<int> onOkay, Action onCancel)
    {
        _minValue = minValue;
        _maxValue = maxValue;
        _onOkay = onOkay;

        _spinner = new CalratecIntSpinner
        {
            Min = minValue,
            Max = maxValue,
            Value = minValue,
            GridColumnSpan = 2,
            GridRow = 0,
            GridColumn = 0,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            AllowPlayerInput = true
        };
        _okayButton = new YesButton(60)
        {
            StringId = "Ui_Split",
            GridColumn = 0,
            GridRow = 2,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            OnClickAction = OnOkayClicked
        };
        var noButton = new NoIconLabelButton(60)
        {
            StringId = "Ui_Cancel",
            GridColumn = 1,
            GridRow = 2,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            OnClickAction = Close
        };

        // Compares against the constructor's bounds. For example, with min 1 and max 20, a value
        // of 0 disables Split and a value of 5 enables it.
        _spinner.ValueChanged += (sender, args) =>
        {
            var value = _spinner.Value;
            if (value >= minValue && value <= maxValue)
            {
                _okayButton.Enabled = true;
            }
            else
            {
                _okayButton.Enabled = false;
            }
        };
        
        var grid = new CandideGrid();
        
        grid.AddChild(_spinner);
        grid.AddChild(_okayButton);
        grid.AddChild(noButton);

        Closed += (_, _) =>
        {
            if (!_okay)
            {
                onCancel();
            }
        };

        SetChild(grid);
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();
        Globals.Game.ClientEventBusManager.SendEvent("ui-inventory-split-stack-opened", string.Empty);
    }

    /// <summary>
    /// Out-of-range values are ignored and the window stays open. _okay is set before Close so the
    /// Closed handler skips onCancel, and then onOkay receives the chosen value.
    /// </summary>
    private void OnOkayClicked()
    {
        var value = _spinner.Value;
        if (value >= _minValue && value <= _maxValue)
        { 
            _okay = true;
            Close();
            _onOkay(value);
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (_firstUpdateDone == false)
        {
            _spinner.Focus();
            _firstUpdateDone = true;
        }
        else
        { 
            // close if clicked outside boundaries
            if (InputManager.Pressed(MouseButtons.Left) || InputManager.Pressed(MouseButtons.Right))
            {
                // The hit area is the computed screen position plus the window's current size. A
                // left or right click outside it closes the window as a cancel.
                var windowPosition = CalculateScreenPosition();
                var windowBounds = new DorleZa.Shared.Models.RectangleF(windowPosition.X, windowPosition.Y,
                    Bounds.Width, Bounds.Height);

                if (!windowBounds.Contains(MouseUiInputSystem.MouseWindowPosition))
                {
                    Close();
                }
            }

            // instantly allow selection when enter is pressed
            if (InputManager.Pressed(Keys.Enter))
            {
                // Enter goes through the same range check as the Split button.
                OnOkayClicked();
            }
        }
    }

    public override bool OnUiClosePressed()
    {
        Close();
        return true;
    }
}
