/*
 * Eight directions as floats, one unit per quarter turn from right, with y pointing down as the
 * vector comments show.
 */
namespace DorleZa.Shared.Models;

public static class CandideDirection8
{
    public static readonly float Right = 0; // (1, 0)
    public static readonly float DownRight = .5f; // (1, 1)
    public static readonly float Down = 1; // (0, 1)
    public static readonly float DownLeft = 1.5f; // (-1, 1)
    public static readonly float Left = 2; // (-1, 0)
    public static readonly float UpLeft = 2.5f; // (-1, -1)
    public static readonly float Up = 3; // (0, -1)
    public static readonly float UpRight = 3.5f; // (1, -1)
}
