/*
 * Four button colour styles: blue, green, red and dark red, valued zero to three.
 */
namespace Calratec.CandideUI.Components.Buttons;

public enum CandideButtonStyle
{
    Blue,
    Green,
    Red,
    DarkRed
}
