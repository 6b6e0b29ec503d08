/*
 * Registers a fill bar as a debug drawable: the static Draw packs its arguments into an instance
 * and hands it to VisualDebug.Custom, and that instance's Draw override later renders the stored
 * values through FillBarRenderer. The caller's lifetime, 0 by default, is stored in the inherited
 * LifeTime.
 */
using DorleZa.Shared.Graphics;
using Calratec.LegacyUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using static Calratec.LegacyUI.FillBarRenderer;

namespace Calratec.Graphics.VisualDebug;

public class VisualDebugFillBar : VisualDebugDrawable
{
    private readonly Vector2 _position;
    private readonly float _width;
    private readonly float _progress;
    private readonly FillColor _fillColor;
    private readonly HorizontalAlignment _alignment;
    private readonly float _scale;
    private readonly float _ghostProgress;

    public VisualDebugFillBar(
        Vector2 position, 
        float width, 
        float progress, 
        FillColor fillColor,
        HorizontalAlignment alignment,
        float scale,
        float ghostProgress = 0,
        float lifetime = 0f
    )
    {
        _position = position;
        _width = width;
        _progress = progress;
        _fillColor = fillColor;
        _alignment = alignment;
        _scale = scale;
        _ghostProgress = ghostProgress;
        LifeTime = lifetime;
    }
    /// <summary>
    /// Builds the drawable and registers it in one call, with the same parameters and defaults as
    /// the constructor.
    /// </summary>
    public static void Draw(
        Vector2 position, 
        float width, 
        float progress, 
        FillColor fillColor,
        HorizontalAlignment alignment,
        float scale,
        float ghostProgress = 0f,
        float lifetime = 0f
    )
    {
        DorleZa.Shared.Graphics.VisualDebug.Custom(
            new VisualDebugFillBar(position, width, progress, fillColor, alignment, scale, ghostProgress, lifetime)
        );
    }

    /// <summary>
    /// All values are readonly, so each time it is drawn it shows the progress captured at
    /// creation.
    /// </summary>
    public override void Draw(SpriteBatch batch)
    {
        LegacyUI.FillBarRenderer.DrawFillBar(batch, _position, _width, _progress, _fillColor, _alignment, _scale, _ghostProgress);
    }
}
