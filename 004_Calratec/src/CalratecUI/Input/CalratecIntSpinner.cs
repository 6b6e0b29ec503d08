/*
 * Implements an integer spinner: left and right arrow buttons around a clickable text area,
 * clamped to [Min, Max]. Value is the committed number. _userValue is the pending number edited by
 * digits, the clipboard, Delete and steps. _oldVal holds the value at focus time so Escape or
 * Ctrl+Z can restore it. Arrow buttons and controller left/right go through Step, which commits at
 * once. Typed digits only change _userValue and the label until focus is lost, and then
 * OnLostInputFocus commits them. Update enables each arrow only while the pending value is away
 * from that bound.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Exceptions;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TextCopy = Calratec.CandideUI.Text.TextCopy;
using Calratec.CandideUI;
using Calratec.CandideUI.Input;

namespace Calratec.CalratecUI.Input;

public class CalratecIntSpinner : CandideUiContainerSingleItemFocusable
{
    private readonly CandideIconButton _leftButton;
    private readonly CandideIconButton _rightButton;
    private readonly CandideTextLabel _textLabel;
    private readonly CandideHolderBase _holder;

    /// <summary>
    /// Only the click on the text area checks this flag; keyboard handling does not.
    /// </summary>
    private bool _allowPlayerInput;

    public override InputFocusableType GetFocusableType => InputFocusableType.OnlyNumbers;

    public bool AllowPlayerInput
    {
        get => _allowPlayerInput;
        set
        {
            if (_allowPlayerInput == value) return;
            _allowPlayerInput = value;
        }
    }

    public event EventHandler<int>? ValueChanged;
    public event EventHandler<int>? ValueChangedByUser;
    
    int _value;

    public int Value
    {
        get => _value;
        set
        {
            // The equality check runs before clamping. With Max 10, assigning 15 stores 10 and
            // raises ValueChanged with 10.
            if (_value == value) return;
            _value = value;

            if (_value < _min) _value = _min;
            else if (_value > _max) _value = _max;

            ValueChanged?.Invoke(this, _value);

            _textLabel.Text = _value.ToString();
            // A committed value also overwrites the pending and undo values, so any uncommitted
            // typed digits are discarded.
            _userValue = _value;
            _oldVal = _value;
        }
    }

    /// <summary>
    /// With _min starting at 0, the default range is 0 to int.MaxValue.
    /// </summary>
    int _max = int.MaxValue;

    public int Max
    {
        get => _max;
        set
        {
            if (_max == value) return;
            // Assigning a Max below Min is refused here.
            if (value < _min) throw new CalratecUiException("Max is lesser than Min");
            _max = value;
            // Lowering Max below the current value pulls Value down through the setter, which
            // raises ValueChanged.
            if (Value > _max) Value = _max;
        }
    }

    int _min;

    public int Min
    {
        get => _min;
        set
        {
            if (_min == value) return;
            // Raising Min above Max is refused, mirroring the Max check.
            if (value > _max) throw new CalratecUiException("Min is greater than Max");
            _min = value;
            if (Value < _min) Value = _min;
        }
    }

    /// <summary>
    /// The amount added by the right arrow and controller right, and subtracted by the left arrow
    /// and controller left.
    /// </summary>
    public int StepValue = 1;

    public CalratecIntSpinner() : base()
    {
        MinWidth = 66;

        // Three columns: an auto-sized left arrow in the default column 0, the filling text holder
        // in column 1, and an auto-sized right arrow in column 2.
        var grid = new CandideGrid
        {
            ColumnsProportions =
            {
                Proportion.Auto,
                Proportion.Fill,
                Proportion.Auto
            },

            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        _leftButton = new CandideIconButton("arrow:left")
        {
            OnClickAction = () =>
            {
                Step(-StepValue);
                // Step has already committed the value, so the focus loss triggered here sees no
                // pending difference and raises nothing extra.
                Unfocus();
            }
        };
        _textLabel = new CandideTextLabel()
        {
            Text = Value.ToString(),
            TextAlign = TextHorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        _holder = new CandideHolderBase()
            { GridColumn = 1, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
        _holder.SetChild(_textLabel);

        // Clicking the text enters typing mode. It highlights the text and marks it all selected,
        // so the first digit replaces the value.
        _holder.Clicked += (_, _) =>
        {
            if (AllowPlayerInput)
            {
                _textLabel.HighlightColor = new Color(Color.DarkGray, 0.3f);
                _hasSelectedEverything = true;
                Focus();
            }
        };
        _rightButton = new CandideIconButton("arrow:right")
        {
            GridColumn = 2,
            OnClickAction = () =>
            {
                Step(StepValue);
                Unfocus();
            }
        };

        grid.AddChild(_leftButton);
        grid.AddChild(_holder);
        grid.AddChild(_rightButton);
        SetChild(grid);
    }

    /// <summary>
    /// When true, the next digit replaces the pending value. When false, the digit is appended to
    /// it.
    /// </summary>
    private bool _hasSelectedEverything;
    private int _oldVal;

    public override void OnGotInputFocus()
    {
        base.OnGotInputFocus();

        // Gaining focus snapshots the value for undo and treats the whole text as selected.
        _hasSelectedEverything = true;
        _oldVal = Value;
        _userValue = Value;
    }

    public override void OnLostInputFocus()
    {
        base.OnLostInputFocus();

        // Commits the pending value through the clamping setter. ValueChangedByUser fires only
        // when the pending value differed.
        bool valueChanged = _userValue != Value;

        Value = _userValue;

        _textLabel.HighlightColor = null;

        if (valueChanged)
        {
            ValueChangedByUser?.Invoke(this, Value);
        }
    }

    private void Step(int step)
    {
        SoundPlayer.PlayEventOneShot("event:/interface/navigate");
        // Steps from the pending value, not the committed one. For example, pending 5 with step -1
        // gives 4, which is committed immediately.
        _userValue += step;

        bool valueChanged = _userValue != Value;

        Value = _userValue;

        _textLabel.Text = Value.ToString();
        if (valueChanged)
        {
            ValueChangedByUser?.Invoke(this, Value);
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        base.InternalDraw(context);
    }

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        if (!HasFocus) return false;

        switch (navigation)
        {
            case ControllerNavigation.Left:
                Step(-StepValue);
                return true;
            case ControllerNavigation.Right:
                Step(StepValue);
                return true;
            case ControllerNavigation.Down:
                return true;
            case ControllerNavigation.Up:
                return true;

            default:
                throw new ArgumentOutOfRangeException(nameof(navigation), navigation, null);
        }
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

    public override void OnControllerAPressed()
    {
        // A does nothing when both arrows are disabled (for example, when Min equals Max) or when
        // the spinner is disabled.
        if ((!_leftButton.Enabled && !_rightButton.Enabled) || !Enabled)
        {
            return;
        }
        
        Focus();
    }

    void Abort()
    {
        // Restores the value from when focus was gained and syncs the pending value and the label
        // to it.
        Value = _oldVal;
        _userValue = Value;
        _textLabel.Text = Value.ToString();
    }

    public override void OnKeyDown(Keys k)
    {
        base.OnKeyDown(k);
        if (!Enabled) return;
        int? n = null;
        switch (k)
        {
            case Keys.Back:
            case Keys.Delete:
                // Resets the pending value to max(0, Min), so Min -5 gives 0 and Min 3 gives 3.
                // The value stays marked selected so the next digit replaces it.
                _userValue = Math.Max(0, _min);
                _textLabel.Text = _userValue.ToString();
                _hasSelectedEverything = true;
                return;
            case Keys.Enter:
                Unfocus();
                return;

            // The value is reverted before Unfocus, so the commit on focus loss finds nothing to
            // change.
            case Keys.Z when MouseUiInputSystem.IsControlDown:
                Abort();
                Unfocus();
                return;

            case Keys.X when MouseUiInputSystem.IsControlDown:
            {
                try
                {
                    // If the system clipboard throws, the text goes to
                    // CandideUiSystem.InternalClipboard instead. Ctrl+V reads back from the same
                    // fallback.
                    TextCopy.Clipboard.SetText(_userValue.ToString());
                }
                catch (Exception)
                {
                    CandideUiSystem.InternalClipboard = _userValue.ToString();
                }
                // Cut copies the pending value and then clears it the same way Delete does.
                _userValue = Math.Max(0, _min);
                _textLabel.Text = _userValue.ToString();
                _hasSelectedEverything = true;
                return;
            }

            case Keys.C when MouseUiInputSystem.IsControlDown:

            {
                try
                {
                    TextCopy.Clipboard.SetText(_userValue.ToString());
                }
                catch (Exception)
                {
                    CandideUiSystem.InternalClipboard = _userValue.ToString();
                }
                return;
            }
            
            case Keys.V when MouseUiInputSystem.IsControlDown:
                string txt;
                try
                {
                    txt = TextCopy.Clipboard.GetText();
                }
                catch (Exception)
                {
                    txt = CandideUiSystem.InternalClipboard;
                }
                // Text that does not parse as an int is ignored. A parsed number replaces the
                // pending value, but it must still pass the range check below.
                if (!int.TryParse(txt, out var number)) return;
                _hasSelectedEverything = true;
                n = number;
                break;

            case Keys.Escape:
                Abort();
                // Escape reverts but keeps focus, unlike Ctrl+Z, which also unfocuses.
                return;
        }

        if (n == null)
        {
            // Top-row digits and numpad digits both map to 0–9. Any other key yields null and is
            // ignored.
            n = k switch
            {
                Keys.D0 => 0,
                Keys.D1 => 1,
                Keys.D2 => 2,
                Keys.D3 => 3,
                Keys.D4 => 4,
                Keys.D5 => 5,
                Keys.D6 => 6,
                Keys.D7 => 7,
                Keys.D8 => 8,
                Keys.D9 => 9,
                Keys.NumPad0 => 0,
                Keys.NumPad1 => 1,
                Keys.NumPad2 => 2,
                Keys.NumPad3 => 3,
                Keys.NumPad4 => 4,
                Keys.NumPad5 => 5,
                Keys.NumPad6 => 6,
                Keys.NumPad7 => 7,
                Keys.NumPad8 => 8,
                Keys.NumPad9 => 9,
                _ => null
            };
        }
        
        if (n == null) return;
        int sumInt = n.Value;
        
        if (!_hasSelectedEverything)
        {
            // Appends the digit as text: pending 12 and key 3 give 123. A result beyond the int
            // range fails to parse, logs a warning and drops the key.
            if (!int.TryParse(_userValue.ToString() + sumInt, out sumInt))
            {
                WarningHelper.Warning("CalratecIntSpinner - Failed parsing string for int");
                return;
            }
        }

        // An out-of-range result is dropped, and the next digit starts fresh. With Max 50 and
        // pending 12, key 3 (giving 123) is rejected, then key 4 gives 4.
        if (sumInt > _max || sumInt < _min)
        {
            _hasSelectedEverything = true;
            return;
        }

        // Once a digit is accepted, the following digits append to it.
        _hasSelectedEverything = false;
        _userValue = sumInt;

        _textLabel.Text = _userValue.ToString();
    }

    int _userValue;

    public override void Update(GameTime gameTime)
    {
        // The holder's active look follows focus only while the spinner is enabled; a disabled
        // spinner keeps its last state.
        if (Enabled)
        {
            if (HasFocus)
            {
                _holder.SpecialActive = true;
            }
            else
            {
                _holder.SpecialActive = false;
            }
        }
        
        base.Update(gameTime);
        // The arrows compare the pending value with the bounds, so typing a bound disables that
        // arrow before the value is committed.
        _leftButton.Enabled = Enabled && _userValue != _min;
        _rightButton.Enabled = Enabled && _userValue != _max;
        _textLabel.Enabled = Enabled;
    }
}
