/*
 * Four directions, left, right, up and down, valued zero to three.
 */
namespace Calratec.CandideUI.Components.Buttons;

public enum ArrowOnDirection
{
    Left,
    Right,
    Up,
    Down
}
