/*
 * Leather palette rows zero to nine; several names, such as Tough, Studded and HighTier, describe
 * a kind of leather rather than a colour.
 */
namespace Calratec.GameModels.Managers;

public static class LeatherPaletteRows
{
    public const int Basic = 0;
    public const int Tough = 1;
    public const int Studded = 2;
    public const int HighTier = 3;
    public const int Red = 4;
    public const int Stealth = 5;
    public const int Blue = 6;
    public const int Green = 7;
    public const int Ghost = 8;
    public const int BlackRed = 9;
}
