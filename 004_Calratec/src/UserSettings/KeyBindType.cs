/*
 * Binding scope: keyboard and mouse, gamepad, or All.
 */
namespace Calratec.UserSettings;

public enum KeyBindType
{
    KeyboardAndMouse,
    GamePad,
    All
    
}
