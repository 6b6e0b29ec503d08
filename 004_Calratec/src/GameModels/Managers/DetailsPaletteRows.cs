/*
 * Row numbers zero to ten for the details palette; as constants they are compiled into each
 * caller, so changed values need callers rebuilt.
 */
namespace Calratec.GameModels.Managers;

public static class DetailsPaletteRows
{
    public const int Red = 0;
    public const int BetterRed = 1;
    public const int BestRed = 2;
    public const int Gray = 3;
    public const int AlternativeGray = 4;
    public const int White = 5;
    public const int Black = 6;
    public const int Blacker = 7;
    public const int Purple = 8;
    public const int Gold = 9;
    public const int Blue = 10;
}
