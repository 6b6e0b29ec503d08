/*
 * Two drawing placements: centred on a point, or anchored at the top-left corner.
 */
namespace Calratec.CandideUI.Components;

public enum DrawStyle
{
    DrawCentered,
    DrawTopLeft
}
