/*
 * Input mode ids as int constants zero to four rather than an enum.
 */
namespace Calratec.Input;

public static class InputMode
{
    public const int KeyboardAndMouse = 0;
    public const int TwinStick = 1;
    public const int SingleStick = 2;
    public const int Keyboard = 3;
    public const int DPad = 4;
}
