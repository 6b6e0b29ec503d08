/*
 * Mouse buttons valued minus one to minus five, plus a key event delegate.
 */
namespace Calratec.Input;

public enum MouseButtons
{
    Left = -1,
    Right = -2,
    Middle = -3,
    X = -4,
    Y = -5
}

public delegate void KeyEventDelegate();
