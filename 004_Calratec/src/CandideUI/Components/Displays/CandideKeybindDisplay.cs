/*
 * Draws the sprite for one keybind, looked up once at construction, and hides itself when no
 * binding is set. When Animate is on, drawing alternates between the two frames every half second.
 * Measuring always uses the first frame's size, scaled by Scale and by the global UI scale.
 */
using Calratec.CandideUI.Helpers;
using Calratec.Input;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Displays;

public class CandideKeybindDisplay : CandideUiElement
{
    private readonly InputSpriteDisplayData _displayData;
    public float Scale = 1.0f;

    public CandideKeybindDisplay(SuperKeybind superKeyBind)
    {
        _displayData = PlayerInputDisplayHelper.GetSpriteDisplayData(superKeyBind);
        if (_displayData.NoKeybindingSet)
        {
            Visible = false;
        }
    }

    public bool Animate = true;
    public override void Update(GameTime gameTime)
    {
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        Vector2 position = ActualBounds.Location.ToVector2();
        // The fractional part of total game time picks the frame: from 0.0 to 0.49 s the second
        // frame is drawn, and from 0.5 to 0.99 s the first.
        bool useSecondFrame = Animate && (float)Globals.GameTime.TotalGameTime.TotalSeconds % 1.0f < 0.5f;

        context.DrawSprite(_displayData.Texture, useSecondFrame ? _displayData.Frames.Item2: _displayData.Frames.Item1, position, new Vector2(Scale), Rotation);
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        return new Vector2(_displayData.Frames.Item1.Width, _displayData.Frames.Item1.Height) * Scale * CandideUiSystem.Scale; 
    }
}
