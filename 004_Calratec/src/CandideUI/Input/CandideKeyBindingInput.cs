/*
 * Row of three binding slots for one player action, backed by a shared PlayerKeyBinds. In keyboard
 * mode, each slot shows either its key or its mouse button. In gamepad mode, it shows the stored
 * controller button and the slot is created disabled. Each slot's callbacks write into the
 * PlayerKeyBinds arrays at that slot's index, remove the same input from the other slots, refresh
 * the captions, and then call onValueChanged. Every callback returns true, so the modal that
 * invoked it always closes.
 */
using System;
using Calratec.CandideUI.Containers;
using Calratec.Input;
using Calratec.Terminal;
using Calratec.Toolkit;
using Calratec.UserSettings;
using Microsoft.Xna.Framework.Input;

namespace Calratec.CandideUI.Input;

public partial class CandideKeyBindingInput : CandideGrid
{
    private readonly PlayerKeyBinds _keyBind;
    private readonly Action _onValueChanged;

    public CandideKeyBindingInput(bool isGamePad, PlayerKeyAction action, PlayerKeyBinds keyBind, Action onValueChanged)
    {
        _keyBind = keyBind;
        _onValueChanged = onValueChanged;
        if (!isGamePad)
        {
            // Each of the three slots may hold a key or a mouse button but not both. The
            // constructor throws if the stored binding breaks that rule.
            for (int i = 0; i < 3; i++)
            {
                Keys? key = keyBind.Keys[i];
                MouseButtons? button = keyBind.MouseButtons[i];
                if (key != null && button != null)
                    throw new IxbelioDevelopmentException("This should not happen");
                // The index is copied on each iteration so that each lambda captures its own slot
                // number rather than the loop variable shared by all iterations.
                int index = i;
                // Caption examples: Keys.E shows "E", a left mouse button shows "Mouse Left", and
                // an empty slot shows "-".
                AddChild(new CandideBindingInput(isGamePad, action.GetName(), index, (MouseButtons? b) => OnMouseKeyRegistered(b, index), (Keys keys) => OnKeyboardKeyRegistered(keys, index), (Buttons b) => OnButtonRegistered(b, index))
                {
                    Text = key?.ToString() ?? (button == null ? "-" : $"Mouse {button}")
                });
            }
        } else
        {
            // Gamepad slots display the stored buttons but are created with Enabled set to false.
            for (int i = 0; i < 3; i++)
            {
                Buttons? button = keyBind.Buttons[i];
                int index = i;
                AddChild(new CandideBindingInput(isGamePad, action.GetName(), index, (MouseButtons? b) => OnMouseKeyRegistered(b, index), (Keys keys) => OnKeyboardKeyRegistered(keys, index), (Buttons b) => OnButtonRegistered(b, index))
                {
                    Text = button?.ToString() ?? "-",
                    Enabled = false
                });
            }
        }
        Width = 220;
    }

    private bool OnMouseKeyRegistered(MouseButtons? arg, int index)
    {
        // A null button clears only this slot's mouse entry and leaves its key entry as it is.
        if (arg == null)
        {
            _keyBind.MouseButtons[index] = null;
        }
        else
        {
            //remove this value if occupied otherwise
            for (int i = 0; i < 3; i++)
            {
                // Every slot already holding the same button, including this one, is emptied
                // first, so a button appears at most once across the three slots. Example: with
                // Left in slot 0, binding Left to slot 2 turns slot 0 into "-" and slot 2 into
                // "Mouse Left".
                if (_keyBind.MouseButtons[i] != arg) continue;
                var child = (CandideBindingInput) GetChild(i);
                _keyBind.MouseButtons[i] = null;
                child.Text = "-";
            }

            _keyBind.MouseButtons[index] = arg;
            // Clearing the key here keeps the one-input-per-slot rule that the constructor checks.
            _keyBind.Keys[index] = null;
            ((CandideBindingInput)GetChild(index)).Text = $"Mouse {arg.Value}";
        }
        
        _onValueChanged();
        return true;
    }

    private bool OnKeyboardKeyRegistered(Keys arg, int index)
    {
        switch (arg)
        {
            // Backspace changes nothing and returns true, so the modal closes with the binding
            // left as it was.
            case Keys.Back:
                return true;
            // Delete becomes Keys.None, which clears both the key and the mouse entry of this
            // slot.
            case Keys.Delete:
                arg = Keys.None; //clears the value
                break;
        }

        if (arg == Keys.None)
        {
            _keyBind.Keys[index] = null;
            _keyBind.MouseButtons[index] = null;
            ((CandideBindingInput)GetChild(index)).Text = "-";
        }
        else
        {
            //remove this value if occupied otherwise
            for (int i = 0; i < 3; i++)
            {
                // As on the mouse path, the key is removed from every slot before it is stored
                // here. Mouse entries in other slots are not touched.
                if (_keyBind.Keys[i] != arg) continue;
                var child = (CandideBindingInput) GetChild(i);
                _keyBind.Keys[i] = null;
                child.Text = "-";
            }
            _keyBind.Keys[index] = arg;
            _keyBind.MouseButtons[index] = null;
            ((CandideBindingInput) GetChild(index)).Text = arg.ToString();
        }
        
        // Listeners are notified even when the new value equals the old one.
        _onValueChanged();
        return true;
    }

    private bool OnButtonRegistered(Buttons arg, int index)
    {
        // A button already in another slot is removed there, as keys are.
        for (int i = 0; i < 3; i++)
        {
            if (_keyBind.Buttons[i] != arg) continue;
            _keyBind.Buttons[i] = null;
            ((CandideBindingInput)GetChild(i)).Text = "-";
        }
        _keyBind.Buttons[index] = arg;
        ((CandideBindingInput)GetChild(index)).Text = arg.ToString();

        _onValueChanged();
        return true;
    }
}
