using Microsoft.Xna.Framework.Input;

namespace Calratec.CandideUI.Input;

/// <summary>
/// An element that takes keyboard or number input while it is CandideUiSystem.InputFocusableElement.
/// </summary>
public interface IInputFocusable
{
    InputFocusableType GetFocusableType { get; }

    void OnGotInputFocus();

    void OnLostInputFocus();

    void OnChar(char c);

    void OnKeyDown(Keys k);

    /// <summary>
    /// A mouse press while focused: a press outside the element ends its input focus.
    /// </summary>
    static void InputFocusable_FocusableOnMouseClickHandle(IInputFocusable focusable, CandideUiElement element,
        Vector2 mousePosition)
    {
        if (CandideUiSystem.InputFocusableElement != focusable)
            return;
        var bounds = element.InteractionBounds;
        var offset = element.Transform.Apply(Vector2.Zero);
        bounds.X += (int)offset.X;
        bounds.Y += (int)offset.Y;
        if (!element.Visible || !bounds.Contains(mousePosition))
            CandideUiSystem.InputFocusableElement = null;
    }
}
