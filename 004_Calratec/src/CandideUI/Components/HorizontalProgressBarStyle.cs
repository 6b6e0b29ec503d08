/*
 * Four progress bar looks: normal, green, red and flat, valued zero to three.
 */
namespace Calratec.CandideUI.Components;

public enum HorizontalProgressBarStyle
{
    Normal,
    Green,
    Red,
    Flat
}
