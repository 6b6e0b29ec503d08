/*
 * Implements a horizontal slider whose handle is an icon button positioned by its Left offset (the
 * hint) inside the track. A press on the handle or the track sets _mousePressDown, and a global
 * release event clears it; that event is subscribed only while the slider is mounted. While
 * pressed, Update maps the cursor to a hint and a step-rounded value. Otherwise Update snaps the
 * handle back to Value. Once the slider has focus, controller left/right steps the value, and
 * every change passes through rounding and clamping to [Minimum, Maximum].
 */
using System;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Containers;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;
using Calratec.CandideUI.Input;

namespace Calratec.CalratecUI.Input;

public class CalratecHorizontalSlider : CandideUiContainerSingleItemFocusable
{
    private readonly CandideIconButton _button = new CandideIconButton("arrow:up");

    private bool _mousePressDown;

    private float _stepValue = 1;
    private float _maximum = 100;
    private float _value;
    private float _minimum;
    /// <summary>
    /// Holds the previous frame's MaxHint so Update can detect a change in the track width.
    /// </summary>
    private int _prevMaxHint;

    public override InputFocusableType GetFocusableType => InputFocusableType.OnlyNumbers;

    public float Maximum
    {
        get => _maximum;
        set
        {
            if (_maximum == value) return;
            _maximum = value;
            InvalidateWidth();
        }
    }

    public float Minimum
    {
        get => _minimum;
        set
        {
            if (_minimum == value) return;
            _minimum = value;
            InvalidateWidth();
        }
    }

    void InvalidateWidth()
    {
        // This runs only when the handle's pixel travel is shorter than the value range. It then
        // sets MinWidth to (range + button width) * 2 / step. For example, range 0..100, a
        // 20-pixel button and step 1 give a MinWidth of 240.
        if (MaxHint < Maximum - Minimum)
        {
            MinWidth = ((int)((Maximum - Minimum + _button.Bounds.Width) * 2 / StepValue));
        }
    }

    public float StepValue
    {
        get => _stepValue;
        set
        {
            if (_stepValue == value) return;
            _stepValue = value;
            InvalidateWidth();
        }
    }

    public event EventHandler<float>? ValueChanged;
    public event EventHandler<float>? ValueChangedByUser;

    public float Value
    {
        get => _value;
        set
        {
            // Round cuts the value down toward zero to a multiple of StepValue before clamping.
            // For example, step 5 turns 12 into 10.
            float val = Round(value);
            if (val > Maximum) val = Maximum;
            if (val < Minimum) val = Minimum;
            // The comparison uses the rounded value. With step 5 and Value at 10, assigning 11
            // raises no event.
            if (_value == val) return;
            _value = val;
            SyncHintWithValue();
            ValueChanged?.Invoke(this, _value);
        }
    }

    int Hint
    {
        get => _button.Left;
        set
        {
            _button.Left = value;
        }
    }

    /// <summary>
    /// The largest Left the handle can take while still fitting inside the track.
    /// </summary>
    int MaxHint => Bounds.Width - _button.Bounds.Width;

    int GetMousePositionHint()
    {
        // With no Desktop this returns 0, which puts the handle at the left end.
        if (Desktop == null) return 0;
        Vector2 mouseLocal = ToLocal(MouseUiInputSystem.MouseWindowPosition);
        Rectangle buttonBounds = _button.ActualBounds;
        // The mouse X, from the track's left edge (ToLocal gives layout space), is shifted by half
        // the button width so the handle's centre follows the cursor.
        return (int)(mouseLocal.X - ActualBounds.X - buttonBounds.Width / 2f);
    }

    void SyncHintWithValue()
    {
        // Maps the value linearly onto the travel. For example, MaxHint 200, range 0..100 and
        // value 25 give a hint of 50.
        Hint = (int)(MaxHint * ((_value - Minimum) / (Maximum - Minimum)));
    }

    public CalratecHorizontalSlider() : base()
    {
        SetChild(_button);

        // A press on the bare track also starts dragging, so the handle jumps to the cursor.
        _button.MousePrimaryDown += delegate { _mousePressDown = true; };
        MousePrimaryDown += delegate { _mousePressDown = true; };
        InvalidateWidth();
    }

    protected override void OnDismount()
    {
        base.OnDismount();
        // Unsubscribing on dismount stops a detached slider from reacting to the global release.
        MouseUiInputSystem.MousePressRelease -= MouseUiInputSystemOnMousePressRelease;
    }

    void MouseUiInputSystemOnMousePressRelease(object? sender, EventArgs e)
    {
        _mousePressDown = false;
    }

    protected override void OnMount()
    {
        base.OnMount();
        MouseUiInputSystem.MousePressRelease += MouseUiInputSystemOnMousePressRelease;
    }

    float Round(float val)
    {
        // Float % keeps fractional steps, so step 0.5 turns 1.7 into 1.5.
        val -= val % StepValue;
        return val;
    }

    void MouseUpdateHint()
    {
        int newHint = GetMousePositionHint();
        // Clamping keeps the handle inside the track even when the cursor is outside it.
        if (newHint < 0) newHint = 0;
        if (newHint > MaxHint) newHint = MaxHint;
        bool newVal = false;
        // A zero MaxHint would divide by zero, so the value is left unchanged and only the hint
        // moves.
        if (MaxHint != 0)
        {
            float diff = Maximum - Minimum;
            // For example, hint 100 of 200 over the range 0..100 gives a value of 50, then rounded
            // to the step.
            float val = Round(Minimum + (newHint * diff / MaxHint));
            if (_value != val)
            {
                _value = val;
                newVal = true;
            }
        }

        // While dragging, the handle follows the cursor pixel by pixel. It snaps to the step
        // position only after release, when Update calls SyncHintWithValue.
        Hint = newHint;
        if (newVal)
        {
            ValueChanged?.Invoke(this, _value);
            ValueChangedByUser?.Invoke(this, _value);
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // A changed track width changes MaxHint, so MinWidth is re-evaluated.
        if (MaxHint != _prevMaxHint)
        {
            InvalidateWidth();
        }

        _prevMaxHint = MaxHint;
        if (_mousePressDown)
        {
            MouseUpdateHint();
            // The handle shows as focused only while it is being dragged.
            _button.IsFocused = true;
        }
        else
        {
            SyncHintWithValue();
            _button.IsFocused = false;
        }
    }

    public override void OnControllerAPressed()
    {
        if (!Enabled) return;
        // Focus is required before left/right navigation adjusts the value.
        Focus();
    }

    public override bool OnUiClosePressed()
    {
        if (HasFocus)
        {
            Unfocus();
            return true;
        }

        return base.OnUiClosePressed();
    }

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        // Without focus, navigation is not consumed and can move elsewhere.
        if (!HasFocus) return false;

        switch (navigation)
        {
            case ControllerNavigation.Left:
                // The setter rounds and clamps, so at Minimum a left step leaves the value where
                // it is.
                Value -= _stepValue;

                ValueChanged?.Invoke(this, _value);
                ValueChangedByUser?.Invoke(this, _value);

                return true;

            case ControllerNavigation.Right:
                Value += _stepValue;

                ValueChanged?.Invoke(this, _value);
                ValueChangedByUser?.Invoke(this, _value);

                return true;

            case ControllerNavigation.Down:
                // Up and Down are reported as handled, so vertical navigation does nothing while
                // the slider is focused.
                return true;

            case ControllerNavigation.Up:
                return true;

            default:
                // Throws for any navigation value outside the four directions.
                throw new ArgumentOutOfRangeException(nameof(navigation), navigation, null);
        }
    }
}
