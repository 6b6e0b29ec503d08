/*
 * Base class for UI elements that can hold the single input-focus slot kept in
 * CandideUiSystem.InputFocusableElement. Focus writes this element into that slot, and Unfocus
 * clears the slot only while this element still owns it. OnGotInputFocus and OnLostInputFocus add
 * and remove the mouse-press handlers and raise the matching events. The element gives up the slot
 * when it is dismounted or loses controller focus.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Input;

public abstract class AbstractInputFocusableUiElement : CandideUiElement, IInputFocusable
{
    public bool HasInputFocus;

    public abstract InputFocusableType GetFocusableType { get; }
    public event EventHandler GotInputFocus;
    public event EventHandler LostInputFocus;
    public bool IsKeyboardFocused => CandideUiSystem.InputFocusableElement == this;

    protected override void OnDismount()
    {
        base.OnDismount();
        // Releasing focus on dismount stops the shared slot from still pointing at an element that
        // is no longer mounted.
        Unfocus();
    }

    public virtual void Focus()
    {
        CandideUiSystem.InputFocusableElement = this;
    }

    public virtual void Unfocus()
    {
        // The slot is cleared only when this element holds it, so unfocusing an element that has
        // already lost focus leaves another element's focus untouched.
        if (CandideUiSystem.InputFocusableElement == this)
        {
            CandideUiSystem.InputFocusableElement = null;
        }
    }

    public virtual void OnGotInputFocus()
    {
        // Both mouse buttons go to the same handler. These subscriptions are paired with the
        // removals in OnLostInputFocus; without those removals the handler would keep firing after
        // focus is gone.
        MouseUiInputSystem.MousePrimaryPressed += OnMousePress;
        MouseUiInputSystem.MouseSecondaryPressed += OnMousePress;
        GotInputFocus?.Invoke(this, EventArgs.Empty);
    }

    private void OnMousePress(object sender, Vector2 mousePos)
    {
        IInputFocusable.InputFocusable_FocusableOnMouseClickHandle(this, this, mousePos);
    }

    public virtual void OnLostInputFocus()
    {
        MouseUiInputSystem.MousePrimaryPressed -= OnMousePress;
        MouseUiInputSystem.MouseSecondaryPressed -= OnMousePress;
        LostInputFocus?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnChar(char c) { }
    public virtual void OnKeyDown(Keys k) { }

    public override CandideUiElement GetFocusable() => this;

    protected override void OnLostControllerFocus()
    {
        // Only an element that holds the keyboard slot releases it here, and it does so before the
        // base handling runs.
        if (IsKeyboardFocused)
        {
            Unfocus();
        }
        base.OnLostControllerFocus();
    }
}
