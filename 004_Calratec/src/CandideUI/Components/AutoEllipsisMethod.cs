namespace Calratec.CandideUI.Components;

/// <summary>
/// How a text label cuts a text that does not fit before appending its ellipsis: not at all, or
/// at the last word boundary.
/// </summary>
public enum AutoEllipsisMethod
{
    None,
    Word
}
