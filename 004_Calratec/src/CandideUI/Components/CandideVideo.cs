/*
 * Reserves a rectangle of 100 units times the UI scale times the per-axis Scale. Scale (2, 1) at
 * UI scale 1 measures 200 by 100, and changing Scale remeasures.
 */
using Calratec.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class CandideVideo : CandideUiComponent
{
    public Vector2 Scale
    {
        get => _scale;
        set
        {
            if (value == _scale)
                return;

            _scale = value;

            InvalidateMeasure();
        }
    }

    private Vector2 _scale = Vector2.One;

    public CandideVideo()
    {
    }

    public override void Update(GameTime gameTime)
    {
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var pos = ActualBounds.Location.ToVector2();
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        return new Vector2(100) * CandideUiSystem.Scale * Scale;
    }
}
