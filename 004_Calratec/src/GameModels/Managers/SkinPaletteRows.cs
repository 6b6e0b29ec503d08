/*
 * Skin tone row numbers zero to six; Default is row zero.
 */
namespace Calratec.GameModels.Managers;

public static class SkinPaletteRows
{
    public const int Default = 0;
    public const int Pale = 1;
    public const int Tanned = 2;
    public const int Persian = 3;
    public const int Egyptian = 4;
    public const int Moroccan = 5;
    public const int Carthaginian = 6;
}
