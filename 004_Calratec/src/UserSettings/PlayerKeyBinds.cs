/*
 * Holds up to three bindings per input kind for one player action: keyboard keys, gamepad buttons
 * and mouse buttons, each in its own nullable slot array indexed 0 to 2. Adding checks the slot
 * range, refuses a value already present anywhere in that array, and otherwise overwrites the
 * given slot. Clearing works per slot or over all slots, with KeyBindType choosing the arrays.
 * System.Text.Json serializes this type through PlayerKeyBindsConverter.
 */
using System.Linq;
using Calratec.Input;
using Calratec.Toolkit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Helpers;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Calratec.UserSettings;

[System.Text.Json.Serialization.JsonConverter(typeof(PlayerKeyBindsConverter))]
public class PlayerKeyBinds
{
    public const int MaxBindings = 3;
    public bool CanBeNull;

    /// <summary>
    /// A null slot means no binding; the three arrays are independent, so slot 1 may hold a key
    /// while slot 0 holds nothing.
    /// </summary>
    public Keys?[] Keys = new Keys?[MaxBindings];
    public Buttons?[] Buttons = new Buttons?[MaxBindings];
    public MouseButtons?[] MouseButtons = new MouseButtons?[MaxBindings];

    public readonly bool DisplayForMouse = true;
    public readonly bool DisplayForGamePad = true;

    public PlayerKeyBinds(bool canBeNull = false)
    {
        CanBeNull = canBeNull;
    }

    /// <summary>
    /// Chains to the other constructor, then sets the readonly display flags, which can only be
    /// assigned in a constructor or initializer.
    /// </summary>
    public PlayerKeyBinds(bool displayForMouse, bool displayForGamePad, bool canBeNull = false) : this(false)
    {
        DisplayForMouse = displayForMouse;
        DisplayForGamePad = displayForGamePad;
        CanBeNull = canBeNull;
    }
    
    public void ClearBindings(KeyBindType keyBindType)
    {
        for (var i = 0; i < MaxBindings; i++)
        {
            ClearBindings(keyBindType, i);
        }
    }
    
    public void ClearBindings(KeyBindType keyBindType, int slotIndex)
    {
        SanityCheck(slotIndex);
        
        switch (keyBindType)
        {
            case KeyBindType.KeyboardAndMouse:
                Keys[slotIndex] = null;
                MouseButtons[slotIndex] = null;
                break;
            case KeyBindType.GamePad:
                Buttons[slotIndex] = null;
                break;
            case KeyBindType.All:
                Keys[slotIndex] = null;
                MouseButtons[slotIndex] = null;
                Buttons[slotIndex] = null;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(keyBindType), keyBindType, null);
        }
    }

    private void SanityCheck(int slotIndex)
    {
        // Valid slots are 0 through MaxBindings - 1; slot 3 or -1 throws before any array is
        // touched.
        if (slotIndex >= MaxBindings || slotIndex < 0)
        {
            throw new ArgumentOutOfRangeException($"Index {slotIndex} is outside the amount of slots allowed.");
        }
    }

    public bool AddBinding(Keys keys, int slotIndex = 0)
    {
        SanityCheck(slotIndex);
        
        // The duplicate check spans all slots: with Keys = [W, null, null], AddBinding(W, 1)
        // returns false and slot 1 stays null, so one key never fills two slots.
        if (Keys.Any(key => key == keys))
        {
            return false;
        }

        Keys[slotIndex] = keys;
        return true;
    }

    public bool AddBinding(Keys[] keys)
    {
        var hasBeenAdded = false;
        
        // Array position becomes the slot, so an array longer than MaxBindings fills slots 0 to 2
        // and then throws at index 3; the result is true if at least one element was stored.
        for (var i = 0; i < keys.Length; i++)
        {
            var key = keys[i];
            if (AddBinding(key, i))
            {
                hasBeenAdded = true;
            }
        }

        return hasBeenAdded;
    }

    public bool AddBinding(Buttons[] buttons)
    {
        var hasBeenAdded = false;

        for (var i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];
            if (AddBinding(button, i))
            {
                hasBeenAdded = true;
            }
        }

        return hasBeenAdded;
    }

    public bool AddBinding(MouseButtons mouseButtons, int slotIndex = 0)
    {
        SanityCheck(slotIndex);

        if (MouseButtons.Any(m => m == mouseButtons))
        {
            return false;
        }

        MouseButtons[slotIndex] = mouseButtons;
        return true;
    }

    public bool AddBinding(Buttons buttons, int slotIndex = 0)
    {
        SanityCheck(slotIndex);
        
        if (Buttons.Any(b => b == buttons))
        {
            return false;
        }

        Buttons[slotIndex] = buttons;
        return true;
    }

    public PlayerKeyBinds Clone()
    {
        // The new instance gets fresh arrays from its initializers, and each slot is copied into
        // them, so editing the clone leaves this one unchanged.
        var playerKeybinds = new PlayerKeyBinds(DisplayForMouse, DisplayForGamePad, CanBeNull);
        for (var i = 0; i < MaxBindings; i++)
        {
            playerKeybinds.Keys[i] = Keys[i];
            playerKeybinds.MouseButtons[i] = MouseButtons[i];
            playerKeybinds.Buttons[i] = Buttons[i];
        }
        
        return playerKeybinds;
    }
}
