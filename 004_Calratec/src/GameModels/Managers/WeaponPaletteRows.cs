/*
 * Weapon palette rows zero to nine: Base first, then materials from Flint to DarkIron, then Gold,
 * Green and Blue.
 */
namespace Calratec.GameModels.Managers;

public static class WeaponPaletteRows
{
    public const int Base = 0;
    public const int Flint = 1;
    public const int Copper = 2;
    public const int Bronze = 3;
    public const int Silver = 4;
    public const int Iron = 5;
    public const int DarkIron = 6;
    public const int Gold = 7;
    public const int Green = 8;
    public const int Blue = 9;
}
