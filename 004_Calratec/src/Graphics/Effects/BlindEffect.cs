/*
 * AbstractEffect sets the contract for a timed screen shader: Update advances it each frame,
 * GetEffect returns the shader with this frame's parameters, and IsDone reports when it has run
 * its course. BlindEffect loads its shader once in the constructor. Update accumulates Time,
 * scaled by Speed, until IsDone sees it reach the end time. GetEffect converts the fixed source
 * point and the movable HoleSource from world positions into camera-relative 0..1 screen
 * coordinates before uploading them.
 */
using Calratec.Graphics.Fonts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using static Calratec.CandideEngine;

namespace Calratec.Graphics.Effects;

public abstract class AbstractEffect
{
    public abstract Effect GetEffect(CandideEngine game, GameTime gameTime);
    internal virtual void Update(double dt){}
    internal abstract bool IsDone();
}

public class BlindEffect : AbstractEffect
{
    private readonly Effect _shader;
    public float Speed = 1.0f;
    public float Time = 0.0f;
    private readonly float _endTime;
    private readonly Vector2 _source;
    public Vector2 HoleSource;
    public Vector3 Multiplier = Vector3.One;

    public BlindEffect(CandideEngine game, Vector2 position, float endTime)
    {
        _shader = game.Content.Load<Effect>("effects/BlindEffect");
        _source = position;
        HoleSource = _source;
        _endTime = endTime;
    }

    public override Effect GetEffect(CandideEngine game, GameTime gameTime)
    {
        float width = game.GraphicsDevice.Viewport.Width;
        float height = game.GraphicsDevice.Viewport.Height;
        float xScale = game.Camera.XScale;
        float yScale = game.Camera.YScale;
        float cx = game.Camera.CurrentX;
        float cy = game.Camera.CurrentY;
        var sourceScaling = new Vector2(xScale / width, yScale / height);
        // The offset puts the camera position at screen centre. For example, with a viewport width
        // of 800, XScale 1 and CurrentX 100, a source X of 100 maps to 100/800 + 0.5 - 100/800 =
        // 0.5.
        var cameraOffset = new Vector2(0.5f - (cx * sourceScaling.X), 0.5f - (cy * sourceScaling.Y));
        _shader.Parameters["source"].SetValue(new Vector3(_source * sourceScaling + cameraOffset, 0.3f));
        _shader.Parameters["source2"].SetValue(new Vector3(HoleSource * sourceScaling + cameraOffset, 0.3f));
        // The ratio is height over width, for example 600/800 = 0.75.
        _shader.Parameters["widthHeightRatio"].SetValue(height / width);
        _shader.Parameters["Time"].SetValue(Time);
        _shader.Parameters["Multiplier"].SetValue(Multiplier);
        return _shader;
    }

    internal override void Update(double dt)
    {
        // Speed scales elapsed time, so a Speed of 0 freezes the effect and IsDone never becomes
        // true.
        Time += Speed * (float)dt;
    }

    internal override bool IsDone()
    {
        return Time >= this._endTime;
    }
}
