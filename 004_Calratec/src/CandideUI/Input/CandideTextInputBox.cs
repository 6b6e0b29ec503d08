using System;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using FontStashSharp;
using Microsoft.Xna.Framework.Input;

namespace Calratec.CandideUI.Input;

/// <summary>
/// One-line (or, with Multiline, several-line) text field. Clicking it takes the keyboard focus;
/// typed characters go in at the cursor, Backspace/Delete remove, Left/Right/Home/End move the
/// cursor, Enter starts a new line in a Multiline box (a one-line box leaves it to its window, as
/// the chat window's send reads it). Each change is offered to ValueChanging first, whose
/// handlers may cancel it, then reported by TextChanged.
/// </summary>
public class CandideTextInputBox : AbstractInputFocusableUiElement
{
    private const float CursorBlinkSeconds = 0.5f;

    private string _text = string.Empty;
    private int _cursorPosition;
    private bool _selectAll;
    private float _blinkTimer;

    public override InputFocusableType GetFocusableType => InputFocusableType.All;

    public event EventHandler<ValueChangingEventArgs<string>> ValueChanging;
    public event EventHandler<ValueChangedEventArgs<string>> TextChanged;

    /// <summary>
    /// Longest text the box takes; null for no limit.
    /// </summary>
    public int? MaxLength;

    public bool IsPassword;
    public bool Multiline;

    /// <summary>
    /// Shown greyed while the box is empty.
    /// </summary>
    public string HintText;

    /// <summary>
    /// Focusing the box selects the whole text, so the next key replaces it.
    /// </summary>
    public bool SelectAllWhenSelected;

    public Color TextColor = StyleHelper.ColorItemWhite;
    public Color DisabledTextColor = StyleHelper.ColorItemGray;

    public string Text
    {
        get => _text;
        set => SetText(value, false);
    }

    public int CursorPosition
    {
        get => _cursorPosition;
        set => _cursorPosition = Math.Clamp(value, 0, _text.Length);
    }

    /// <summary>
    /// End of the selection: the cursor, or the end of the text while everything is selected.
    /// </summary>
    public int SelectEnd => _selectAll ? _text.Length : _cursorPosition;

    public CandideTextInputBox()
    {
        Padding = new CandideThickness(2);
    }

    private static SpriteFontBase Font => FontManager.OculiTabular.RenderFont;

    /// <summary>
    /// Sets the text; with byUser the change goes through ValueChanging, which may cancel or alter
    /// it. Returns whether the text changed.
    /// </summary>
    public bool SetText(string value, bool byUser)
    {
        value ??= string.Empty;
        if (MaxLength.HasValue && value.Length > MaxLength.Value)
            value = value.Substring(0, MaxLength.Value);
        if (value == _text)
            return false;

        if (byUser && ValueChanging != null)
        {
            var args = new ValueChangingEventArgs<string>(_text, value);
            ValueChanging.Invoke(this, args);
            if (args.Cancel)
                return false;
            value = args.NewValue ?? string.Empty;
        }

        var old = _text;
        _text = value;
        _cursorPosition = Math.Clamp(_cursorPosition, 0, _text.Length);
        InvalidateMeasure();
        TextChanged?.Invoke(this, new ValueChangedEventArgs<string>(old, _text));
        return true;
    }

    /// <summary>
    /// Puts text in at the cursor, in place of the whole text while it is all selected.
    /// </summary>
    private void Insert(string insert)
    {
        var start = _selectAll ? 0 : _cursorPosition;
        var end = _selectAll ? _text.Length : _cursorPosition;
        if (SetText(_text.Substring(0, start) + insert + _text.Substring(end), true))
            _cursorPosition = Math.Min(start + insert.Length, _text.Length);
        _selectAll = false;
    }

    public override void OnChar(char c)
    {
        if (char.IsControl(c) && !(Multiline && c == '\n'))
            return;
        Insert(c.ToString());
    }

    public override void OnKeyDown(Keys k)
    {
        switch (k)
        {
            case Keys.Back:
                var back = _cursorPosition - 1;
                if (_selectAll)
                    Insert(string.Empty);
                else if (back >= 0 && SetText(_text.Remove(back, 1), true))
                    CursorPosition = back;
                break;
            case Keys.Delete:
                if (_selectAll)
                    Insert(string.Empty);
                else if (_cursorPosition < _text.Length)
                    SetText(_text.Remove(_cursorPosition, 1), true);
                break;
            case Keys.Left:
                _selectAll = false;
                CursorPosition--;
                break;
            case Keys.Right:
                _selectAll = false;
                CursorPosition++;
                break;
            case Keys.Home:
                _selectAll = false;
                CursorPosition = 0;
                break;
            case Keys.End:
                _selectAll = false;
                CursorPosition = _text.Length;
                break;
            case Keys.Enter:
                if (Multiline)
                    Insert("\n");
                break;
        }
        _blinkTimer = 0;
    }

    public override void OnMousePrimaryDown()
    {
        base.OnMousePrimaryDown();
        if (!IsKeyboardFocused)
            Focus();
    }

    public override void OnControllerAFullClick()
    {
        base.OnControllerAFullClick();
        Focus();
    }

    public override void OnGotInputFocus()
    {
        base.OnGotInputFocus();
        _selectAll = SelectAllWhenSelected && _text.Length > 0;
        if (!_selectAll)
            _cursorPosition = _text.Length;
    }

    public override void OnLostInputFocus()
    {
        _selectAll = false;
        base.OnLostInputFocus();
    }

    private string DisplayText => IsPassword ? new string('*', _text.Length) : _text;

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        var size = Font.MeasureString(string.IsNullOrEmpty(_text) ? HintText ?? " " : DisplayText);
        size.Y = Math.Max(size.Y, Font.LineHeight);
        return size;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        _blinkTimer = (_blinkTimer + (float)gameTime.ElapsedGameTime.TotalSeconds) % (CursorBlinkSeconds * 2);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var position = ActualBounds.Location.ToVector2();
        // The interface fonts are built at the interface scale, so text is drawn unscaled.
        var scale = Vector2.One;
        if (_text.Length == 0)
        {
            if (!string.IsNullOrEmpty(HintText))
                context.DrawString(Font, HintText, position, DisabledTextColor, scale, 0f, false);
        }
        else
        {
            var display = DisplayText;
            if (_selectAll && IsKeyboardFocused)
            {
                var selection = Font.MeasureString(display);
                context.DrawRectangle(position, selection.X, selection.Y, new Color(Color.CornflowerBlue, 0.5f));
            }
            context.DrawString(Font, display, position, Enabled ? TextColor : DisabledTextColor, scale, 0f, false);
        }

        if (IsKeyboardFocused && !_selectAll && _blinkTimer < CursorBlinkSeconds)
        {
            var before = DisplayText.Substring(0, _cursorPosition);
            var x = Font.MeasureString(before).X;
            context.DrawRectangle(position + new Vector2(x, 0), CandideUiSystem.Scale, Font.LineHeight,
                TextColor);
        }
    }
}
