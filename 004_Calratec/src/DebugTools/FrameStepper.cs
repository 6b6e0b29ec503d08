using Calratec.Graphics.Fonts;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calratec.DebugTools;

/// <summary>
/// Debug tool that holds the game on one frame. While it is enabled every frame is held, except
/// the ones stepped forward: F9 runs one more frame, F10 runs CustomSkipCount frames, F8 ends
/// stepping. The keys are read from the keyboard directly, since a held frame does not update the
/// game's input. With ServerStepping the local server steps along with the client.
/// </summary>
public class FrameStepper
{
    public bool Enabled { get; private set; }
    public bool ServerStepping = true;
    /// <summary>
    /// Frames still to run before the next held frame.
    /// </summary>
    public int FramesToRun;
    public int CustomSkipCount = 10;

    private KeyboardState _previousKeyboard;

    public void Enable()
    {
        Enabled = true;
        FramesToRun = 0;
        _previousKeyboard = Keyboard.GetState();
    }

    public void Toggle()
    {
        if (Enabled)
        {
            Enabled = false;
        }
        else
        {
            Enable();
        }
    }

    /// <summary>
    /// Called once per frame: true when this frame is held.
    /// </summary>
    public bool ShouldPauseCurrentFrame()
    {
        if (!Enabled)
        {
            return false;
        }

        KeyboardState keyboard = Keyboard.GetState();
        bool Pressed(Keys key) => keyboard.IsKeyDown(key) && _previousKeyboard.IsKeyUp(key);

        if (Pressed(Keys.F8))
        {
            Enabled = false;
        }
        else if (Pressed(Keys.F9))
        {
            FramesToRun += 1;
        }
        else if (Pressed(Keys.F10))
        {
            FramesToRun += CustomSkipCount;
        }
        _previousKeyboard = keyboard;

        if (!Enabled)
        {
            return false;
        }

        if (FramesToRun > 0)
        {
            FramesToRun--;
            return false;
        }

        return true;
    }

    public void DrawUi(SpriteBatch batch)
    {
        if (!Enabled)
        {
            return;
        }

        batch.Begin(samplerState: SamplerState.PointClamp);
        PixelSpriteFont.Courier.DrawWithShadow(batch, $"Frame stepper: F9 step, F10 step {CustomSkipCount}, F8 resume ({FramesToRun} to run)",
            new Vector2(8, 8), Vector2.One, Color.White, Color.Black);
        batch.End();
    }
}
