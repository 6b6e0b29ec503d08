using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Effects;

/// <summary>
/// The change between the world views: the screen closes to black through a hole shrinking to
/// its middle, stays black until the new world has loaded, then opens again.
/// </summary>
public class HoleTransitionEffect : AbstractEffect
{
    public const float CloseTime = 0.5f;
    public const float OpenTime = 0.5f;

    /// <summary>
    /// Set once the new world has loaded; the hole opens only after that.
    /// </summary>
    public bool Loaded;

    private float _closingTime;
    private float _openingTime;
    private Effect? _shader;

    /// <summary>
    /// The hole's radius as a share of the screen: 1 at the start, 0 once closed, 1 again once
    /// opened.
    /// </summary>
    public float HoleSize => _openingTime > 0
        ? MathF.Min(_openingTime / OpenTime, 1f)
        : MathF.Max(1f - _closingTime / CloseTime, 0f);

    public void Start()
    {
        Loaded = false;
        _closingTime = 0;
        _openingTime = 0;
    }

    public override Effect GetEffect(CandideEngine game, GameTime gameTime)
    {
        _shader ??= game.Content.Load<Effect>("effects/HoleTransitionEffect");
        float width = game.GraphicsDevice.Viewport.Width;
        float height = game.GraphicsDevice.Viewport.Height;
        _shader.Parameters["source"].SetValue(new Vector3(0.5f, 0.5f, HoleSize));
        _shader.Parameters["widthHeightRatio"].SetValue(height / width);
        return _shader;
    }

    internal override void Update(double dt)
    {
        if (_closingTime < CloseTime)
        {
            _closingTime += (float)dt;
        }
        else if (Loaded)
        {
            _openingTime += (float)dt;
        }
    }

    internal override bool IsDone() => _openingTime >= OpenTime;
}
