using System.Collections.Generic;

namespace Calratec.CandideUI.UserControls;

/// <summary>
/// Draws straight lines between pairs of points given relative to its top-left corner, in desktop
/// pixels; it takes no space and no input.
/// </summary>
public class CandideLinesFavourPanel : CandideUiElement
{
    public readonly List<(Vector2 Start, Vector2 End)> Lines = new();

    private const float LineThickness = 1f;

    public CandideLinesFavourPanel()
    {
        IsHud = true;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var origin = ActualBounds.Location.ToVector2();
        foreach (var (start, end) in Lines)
        {
            context.DrawLine(origin + start, origin + end, LineThickness, Color.White, Vector2.One);
        }
    }
}
