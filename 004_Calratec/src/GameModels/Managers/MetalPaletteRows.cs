/*
 * Metal palette rows for seven metals and colours, numbered zero to six in order.
 */
namespace Calratec.GameModels.Managers;

public static class MetalPaletteRows
{
    public const int Copper = 0;
    public const int Bronze = 1;
    public const int Silver = 2;
    public const int Iron = 3;
    public const int DarkIron = 4;
    public const int Gold = 5;
    public const int Green = 6;
}
