/*
 * Base for single-child containers that take keyboard input focus themselves. Focus is one shared
 * slot, CandideUiSystem.InputFocusableElement. Focus writes this instance into it, and Unfocus
 * clears it only when this instance holds it. While focused, the element listens to both mouse
 * buttons and passes each press to the shared IInputFocusable click handler. OnGotInputFocus and
 * OnLostInputFocus must come in pairs, because each call to the first adds the handlers to the
 * static events once more.
 */
using System;
using Calratec.CalratecUI;
using Calratec.CandideUI.Input;
using Microsoft.Xna.Framework.Input;

namespace Calratec.CandideUI;

/// <summary>
/// Single-child container that takes input focus itself, as AbstractInputFocusableUiElement does
/// for plain elements: it is focused while it is CandideUiSystem.InputFocusableElement.
/// </summary>
public abstract class CandideUiContainerSingleItemFocusable : CandideUiContainerSingleItem, IInputFocusable
{
    public abstract InputFocusableType GetFocusableType { get; }

    public event EventHandler GotInputFocus;
    public event EventHandler LostInputFocus;

    public bool HasFocus => CandideUiSystem.InputFocusableElement == this;

    public virtual void Focus()
    {
        CandideUiSystem.InputFocusableElement = this;
    }

    public virtual void Unfocus()
    {
        // The guard keeps one element from clearing focus that another element holds.
        if (HasFocus)
            CandideUiSystem.InputFocusableElement = null;
    }

    public virtual void OnGotInputFocus()
    {
        MouseUiInputSystem.MousePrimaryPressed += OnMousePress;
        MouseUiInputSystem.MouseSecondaryPressed += OnMousePress;
        GotInputFocus?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnLostInputFocus()
    {
        // Removing the handlers mirrors OnGotInputFocus, so that presses stop reaching this
        // element once it loses focus.
        MouseUiInputSystem.MousePrimaryPressed -= OnMousePress;
        MouseUiInputSystem.MouseSecondaryPressed -= OnMousePress;
        LostInputFocus?.Invoke(this, EventArgs.Empty);
    }

    private void OnMousePress(object sender, Vector2 mousePosition)
    {
        IInputFocusable.InputFocusable_FocusableOnMouseClickHandle(this, this, mousePosition);
    }

    public virtual void OnChar(char c)
    {
    }

    public virtual void OnKeyDown(Keys k)
    {
    }

    public override CandideUiElement GetFocusable() => this;

    /// <summary>
    /// Focus is released after the base dismount, so a detached element does not stay the focused
    /// one.
    /// </summary>
    protected override void OnDismount()
    {
        base.OnDismount();
        Unfocus();
    }

    protected override void OnLostControllerFocus()
    {
        // Keyboard focus is dropped before the base class handles the loss of controller focus.
        Unfocus();
        base.OnLostControllerFocus();
    }
}
