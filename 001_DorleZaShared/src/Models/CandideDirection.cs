/*
 * Values run from 0 to 3 in the order Right, Down, Left, Up.
 */
namespace DorleZa.Shared.Models
{
    public enum CandideDirection
    {
        //Axis-Alined directions
        Right,
        Down,
        Left,
        Up,
    }
}
