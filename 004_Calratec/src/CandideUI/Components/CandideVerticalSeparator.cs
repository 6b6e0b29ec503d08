/*
 * Draws a thin vertical divider as two parallel lines, each half of Thickness wide, the second
 * shifted one scaled pixel right in a different color. It claims Thickness in width and no height,
 * and gets its length from the stretch alignment set in the constructor.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class CandideVerticalSeparator : CandideUiElement
{
    public float Thickness { get; set; }

    public CandideVerticalSeparator()
    {
        Thickness = 2;
        VerticalAlignment = VerticalAlignment.Stretch;
    }

    public override void Update(GameTime gameTime)
    {
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var topPoint = ActualBounds.Location.ToVector2();
        var bottomPoint = topPoint + new Vector2(0, ActualBounds.Height);
        context.DrawLine(topPoint, bottomPoint, Thickness/2, new Color(115, 76, 68));

        var offset = new Vector2(1, 0) * CandideUiSystem.Scale;
        context.DrawLine(topPoint + offset, bottomPoint + offset, Thickness/2, new Color(20, 35, 58));
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        return new Vector2(Thickness, 0);
    }
}
