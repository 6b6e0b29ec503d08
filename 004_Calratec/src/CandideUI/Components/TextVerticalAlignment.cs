/*
 * Vertical text placement at top, center or bottom; Top, being zero, is the default.
 */
namespace Calratec.CandideUI.Components;

public enum TextVerticalAlignment
{
    Top,
    Center,
    Bottom
}
