/*
 * Fabric palette row numbers zero to fourteen without gaps, fifteen rows in all; Gray, DirtyGray
 * and Silver are each separate rows.
 */
namespace Calratec.GameModels.Managers;

public static class FabricPaletteRows
{
    public const int White = 0;
    public const int Purple = 1;
    public const int LightBlue = 2;
    public const int Red = 3;
    public const int Orange = 4;
    public const int Green = 5;
    public const int Scarlet = 6;
    public const int Black = 7;
    public const int Silver = 8;
    public const int Gold = 9;
    public const int Gray = 10;
    public const int Brown = 11;
    public const int DirtyGray = 12;
    public const int Blue = 13;
    public const int Yellow = 14;
}
