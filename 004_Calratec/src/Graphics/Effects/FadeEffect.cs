/*
 * Full-screen colour fade driven by elapsed time: Update adds frame time to Timer, and GetEffect
 * sends Color and the progress Timer/EndTime, clamped to 1, to the shader.
 */
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics.Effects;

internal class FadeEffect : AbstractEffect
{
    private readonly Effect _shader;
    public Vector3 Color;
    public bool FadeOut;

    public double Timer = 0;
    public double EndTime = 0;

    public FadeEffect(Vector3 color, double time) : base()
    {
        Color = color;
        EndTime = time;
        FadeOut = true;
        _shader = Globals.Game.Content.Load<Effect>("effects/FadeEffect");
    }

    public override Effect GetEffect(CandideEngine game, GameTime gameTime)
    {
        _shader.Parameters["Color"].SetValue(Color);
        if (FadeOut)
        {
            _shader.Parameters["Time"].SetValue((float)Math.Min(Timer / EndTime, 1d));
        }
        else
        {
            // With FadeOut false the progress is inverted; e.g. EndTime 2 and Timer 0.5 give 0.75
            // instead of 0.25.
            _shader.Parameters["Time"].SetValue(1f - (float)Math.Min(Timer / EndTime, 1d));
        }

        return _shader;
    }

    internal override void Update(double dt)
    {
        Timer += dt;
    }

    internal override bool IsDone()
    {
        // Only the non-FadeOut direction ever finishes.
        return !FadeOut && Timer >= EndTime;
    }
}
