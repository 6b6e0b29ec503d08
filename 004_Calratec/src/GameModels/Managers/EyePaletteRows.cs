/*
 * Row numbers for the eye palette, one per colour, running zero to seven without gaps.
 */
namespace Calratec.GameModels.Managers;

public static class EyePaletteRows
{
    public const int Blue = 0;
    public const int Cyan = 1;
    public const int LightCyan = 2;
    public const int Green = 3;
    public const int Grey = 4;
    public const int DarkBrown = 5;
    public const int Brown = 6;
    public const int LightBrown = 7;
}
