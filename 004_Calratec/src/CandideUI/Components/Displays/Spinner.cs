/*
 * A loading spinner that rotates a single sprite and stays hidden until a delay has passed. The
 * public Visible hides the base property and only records the wanted state. Update copies that
 * state to the base once the timer exceeds the delay, so a short wait never shows the spinner.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Displays;

public class Spinner : CandideUiElement
{
    private static readonly SpriteSheet SpinnerSheet = Content.SpriteSheet("media/interface/spinner");
    private readonly float _delayUntilVisible;
    private float _rotation;
    private float _timer;
    private bool _internalVisible = true;

    public Spinner(float delayUntilVisible = 0.5f)
    {
        _delayUntilVisible = delayUntilVisible;
        if (delayUntilVisible > 0)
        {
            base.Visible = false;
        }
    }

    public new bool Visible
    {
        get => _internalVisible;
        set => _internalVisible = value;
    }

    public override void Update(GameTime gameTime)
    {
        _timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
        // Rotation grows by 0.2 radians per Update call, so spin speed follows the frame rate
        // rather than elapsed time.
        _rotation += 0.2f;

        if (_timer > _delayUntilVisible)
        {
            base.Visible = _internalVisible;
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var origin = new Vector2(SpinnerSheet.SpriteWidth / 2f, SpinnerSheet.SpriteHeight / 2f);

        // Drawing at the scaled sprite center with the same origin rotates the sprite about the
        // middle of its measured box.
        context.DrawSprite(SpinnerSheet, 0, origin * CandideUiSystem.Scale, Vector2.One, _rotation, origin);
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        return new Vector2(SpinnerSheet.SpriteWidth, SpinnerSheet.SpriteHeight) * CandideUiSystem.Scale;
    }
}
