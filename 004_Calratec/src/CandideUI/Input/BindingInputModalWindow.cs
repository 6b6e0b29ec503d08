/*
 * Modal window that waits for the next keyboard key or mouse button and passes it to a callback
 * supplied by the caller. Keyboard presses arrive through KeyboardInput.KeyPressed, which is
 * subscribed when the window is shown and unsubscribed when it closes. Mouse buttons are instead
 * polled on every Update. When a callback returns true, all keybinds are consumed and the window
 * closes. In gamepad mode, keyboard and mouse input are both ignored.
 */
using System;
using Calratec.CandideUI.Windows;
using Calratec.Input;
using Calratec.Terminal;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Input;

public class BindingInputModalWindow : CandideModalWindow
{
    private readonly bool _isGamePad;
    private readonly Func<MouseButtons?, bool> _onMouseKeyRegistered;
    private readonly Func<Keys, bool> _onKeyboardKeyRegistered;
    private readonly Func<Buttons, bool> _onButtonRegistered;

    public BindingInputModalWindow(bool isGamePad,
        Func<MouseButtons?, bool> onMouseKeyRegistered,
        Func<Keys, bool> onKeyboardKeyRegistered,
        Func<Buttons, bool> onButtonRegistered)
    {
        _isGamePad = isGamePad;
        _onMouseKeyRegistered = onMouseKeyRegistered;
        _onKeyboardKeyRegistered = onKeyboardKeyRegistered;
        _onButtonRegistered = onButtonRegistered;
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();
        KeyboardInput.KeyPressed += OnKeyboardInputOnKeyPressed;
    }
    private void OnKeyboardInputOnKeyPressed(KeyboardInput.KeyEventArgs e, KeyboardState ks)
    {
        // Gamepad bindings take no keyboard input in this window.
        if (_isGamePad) return;

        // Only an accepted key consumes input and closes the window. A rejected key leaves the
        // modal open, waiting for another key.
        if (_onKeyboardKeyRegistered(e.KeyCode))
        {
            Keybinds.ConsumeAll();
            Close();
        }
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();
        KeyboardInput.KeyPressed -= OnKeyboardInputOnKeyPressed;
    }

    public override bool OnUiClosePressed() => true;

    private void CheckMouseButton(MouseButtons button)
    {
        // The button state is polled every frame with Down, so a held button is offered to the
        // callback on each frame until it is accepted and the window closes.
        if (!InputManager.Down(button)) return;

        if (_onMouseKeyRegistered(button))
        {
            Keybinds.ConsumeAll();
            // Only the left and right buttons get a soft lock in MouseUiInputSystem after binding;
            // middle, X and Y do not.
            if (button == MouseButtons.Left) MouseUiInputSystem.SoftLockMouseLeft = true;
            if (button == MouseButtons.Right) MouseUiInputSystem.SoftLockMouseRight = true;
            Close();
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // The five mouse buttons are checked in a fixed order, so if several are held in the same
        // frame, the first one accepted wins and closes the window.
        if (!_isGamePad)
        {
            CheckMouseButton(MouseButtons.Left);
            CheckMouseButton(MouseButtons.Right);
            CheckMouseButton(MouseButtons.Middle);
            CheckMouseButton(MouseButtons.X);
            CheckMouseButton(MouseButtons.Y);
        }
    }
}
