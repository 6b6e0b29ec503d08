/*
 * Runs a timed, full-screen intro sequence that takes over the game loop: Activate hands Update
 * and Draw to the game through PauseAndTakeControl, and Deactivate unpauses it. Update moves an
 * integer State through eight timed phases. On each change it resets Timer and sets
 * TimerTargetVal, and in the fading phases it writes Opacity, which Draw reads to fade the current
 * page. Phases 0–2 fade a text notice in, hold it and fade it out; 3–6 do the same for three
 * logos; 7 fades a black overlay away before the sequence ends. Holding P and S together, or 30
 * presses of Enter, Escape or Space, ends it early.
 */
using Calratec.Graphics.Fonts;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calratec.UI.SplashScreen;

public class SplashScreen
{
    /// <summary>
    /// Guards Activate against handing control to the game twice; cleared by Deactivate.
    /// </summary>
    public bool IsActive;
    public readonly Texture2D FmodLogo;
    public readonly Texture2D MonoGameLogo;
    public readonly Texture2D VallazoLogo;

    /// <summary>
    /// Seconds spent in the current State; reset to 0 at every phase change, so time past the
    /// target is dropped rather than carried into the next phase.
    /// </summary>
    public float Timer;
    /// <summary>
    /// Phase index 0..7 read by both Update and Draw; any other value ends the sequence in Update
    /// and draws nothing.
    /// </summary>
    public int State;
    /// <summary>
    /// Alpha shared by whichever page Draw shows; set only in the fading phases and held at its
    /// last value during hold and pause phases.
    /// </summary>
    public float Opacity;
    /// <summary>
    /// Length in seconds of the current phase; the constructor's 1 is the length of the first
    /// fade-in.
    /// </summary>
    public float TimerTargetVal;
    /// <summary>
    /// Counts skip-key presses across the whole run and is never reset, so the presses need not be
    /// consecutive.
    /// </summary>
    public int ExitSpamCount;

    public SplashScreen()
    {
        FmodLogo = Content.Texture("attribution/fmod_logo_white");
        MonoGameLogo = Content.Texture("attribution/monogame_logo");
        VallazoLogo = Content.Texture("attribution/vallazo_logo_white_centered");

        Timer = 0;
        TimerTargetVal = 1;

        State = 0;
        Opacity = 0;
    }

    public void Activate()
    {
        // A running splash ignores further calls instead of registering its callbacks again.
        if (IsActive) return;
        IsActive = true;
        Globals.Game.PauseAndTakeControl(Update, Draw);
    }

    public void Deactivate()
    {
        IsActive = false;
        Globals.Game.Unpause();
    }

    private void Update(GameTime gameTime)
    {
        // Both keys held at once end the sequence before any timer work for this frame.
        if (InputManager.Down(Keys.P) && InputManager.Down(Keys.S))
        {
            Deactivate();
            return;
        }

        if (InputManager.Pressed(Keys.Enter) || InputManager.Pressed(Keys.Escape) ||
            InputManager.Pressed(Keys.Space))
        {
            ExitSpamCount++;
            // Enter, Escape and Space each add one per press, so the 30th press of any mix of them
            // ends the splash.
            if (ExitSpamCount >= 30)
            {
                Deactivate();
                return;
            }
        }

        // Uses elapsed game time, so at 60 frames per second each frame adds about 0.0167 and the
        // 1 s fade-in takes about 60 frames.
        Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

        switch (State)
        {
            case 0:
                // Fade-in: Timer/TimerTargetVal runs from 0 to 1, e.g. 0.25 s into the 1 s phase
                // gives Opacity 0.25.
                Opacity = MathHelper.Lerp(0, 1, Timer / TimerTargetVal);
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 5;
                }

                break;

            case 1:
                // Holds the notice at full opacity for 5 seconds.
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 1;
                }

                break;

            case 2:
                Opacity = MathHelper.Lerp(1, 0, Timer / TimerTargetVal);
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 0.5f;
                }

                break;

            case 3:
                // Half-second pause; Draw already shows the logo page here, but Opacity still
                // holds the faded-out value left by phase 2.
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 1;
                }

                break;

            case 4:
                // Fades the logo page in over 1 second, then phase 5 holds it for 3.
                Opacity = MathHelper.Lerp(0, 1, Timer / TimerTargetVal);
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 3;
                }

                break;

            case 5:
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 1;
                }

                break;

            case 6:
                Opacity = MathHelper.Lerp(1, 0, Timer / TimerTargetVal);
                if (Timer >= TimerTargetVal)
                {
                    State++;
                    Timer = 0;
                    TimerTargetVal = 1;
                    // Opacity is set back to 1 so phase 7 starts with an opaque black overlay,
                    // which it then fades to clear over 1 second.
                    Opacity = 1;
                }

                break;

            case 7:
                Opacity = MathHelper.Lerp(1, 0, Timer / TimerTargetVal);
                if (Timer >= TimerTargetVal)
                {
                    // Ends the run; State and Timer are left as they are.
                    Deactivate();
                }

                break;


            default:
                // Reached only if State has been set outside 0..7, which is possible because the
                // field is public.
                Deactivate();
                break;
        }
    }

    /// <summary>
    /// Shifts the position left by half the texture width so X marks the texture's center, snaps it
    /// to whole pixels and tints with Opacity; Y stays the top edge.
    /// </summary>
    private void DrawHorizontallyCentered(SpriteBatch spriteBatch, Vector2 position, Texture2D texture,
        float scale = 1)
    {
        position -= new Vector2(texture.Width / 2f, 0);
        position.Round();

        spriteBatch.Draw(texture, position, new Color(1, 1, 1, Opacity));
    }

    /// <summary>
    /// Measures the text at the given scale from the origin so X2 is its width, shifts left by half
    /// of it and snaps to whole pixels before drawing with the Adventurer font.
    /// </summary>
    private void DrawHorizontallyCenteredText(SpriteBatch spriteBatch, string text, Vector2 position, float scale,
        Color color)
    {
        var textScale = new Vector2(scale, scale);
        var textSize = PixelSpriteFont.Adventurer.TextBounds(text, Vector2.Zero, textScale);
        position -= new Vector2(textSize.X2 / 2f, 0);

        position.Round();
        PixelSpriteFont.Adventurer.DrawText(spriteBatch, text, position, color, scale: textScale);
    }

    private void Draw(GameTime gameTime, SpriteBatch batch)
    {
        // Horizontal middle of the viewport; also the basis for the quarter-width logo positions
        // below.
        var labelCenterX = batch.GraphicsDevice.Viewport.Width / 2f;
        switch (State)
        {
            default:
                return;

            // Text page: an opaque black background under three lines scaled by InterfaceScale,
            // all faded by Opacity.
            case 0:
            case 1:
            case 2:
                PrimitiveRenderer.DrawRect(batch, Vector2.Zero, batch.GraphicsDevice.Viewport.Width,
                    batch.GraphicsDevice.Viewport.Height, Color.Black, 0);

                DrawHorizontallyCenteredText(batch, "This is a demo of the game Farkeep.\nExpect bugs and glitches.",
                    new Vector2(labelCenterX, 53 * Globals.InterfaceScale), Globals.InterfaceScale,
                    new Color(1, 1, 1, Opacity));
                DrawHorizontallyCenteredText(batch, "Join our Discord at:",
                    new Vector2(labelCenterX, 200 * Globals.InterfaceScale), Globals.InterfaceScale,
                    new Color(1, 1, 1, Opacity));
                DrawHorizontallyCenteredText(batch, "discord.game.example",
                    new Vector2(labelCenterX, 230 * Globals.InterfaceScale), Globals.InterfaceScale,
                    new Color(1, 1, 1, Opacity));

                break;
            case 3:
            case 4:
            case 5:
            case 6:
                PrimitiveRenderer.DrawRect(batch, Vector2.Zero, batch.GraphicsDevice.Viewport.Width,
                    batch.GraphicsDevice.Viewport.Height, Color.Black, 0);

                // Vertical centering uses integer division of both heights, e.g. a 720-high
                // viewport and a 201-high logo give 360 - 100 = 260.
                DrawHorizontallyCentered(batch,
                    new Vector2(labelCenterX, batch.GraphicsDevice.Viewport.Height / 2 - VallazoLogo.Height / 2),
                    VallazoLogo, 1);

                // The left logo sits at a quarter of the width and the right one at three
                // quarters; with a 1280-wide viewport labelCenterX is 640, so X is 320 and 960.
                // Each logo's bottom edge is 100 pixels above the viewport's bottom.
                DrawHorizontallyCentered(batch,
                    new Vector2(labelCenterX - labelCenterX / 2,
                        batch.GraphicsDevice.Viewport.Height - FmodLogo.Height - 100), FmodLogo, 1);

                DrawHorizontallyCentered(batch,
                    new Vector2(labelCenterX + labelCenterX / 2,
                        batch.GraphicsDevice.Viewport.Height - MonoGameLogo.Height - 100), MonoGameLogo, 1);
                break;

            case 7:
                // Only the black overlay is drawn, with Opacity as its alpha, so it goes from
                // opaque to clear over the last phase.
                PrimitiveRenderer.DrawRect(batch, Vector2.Zero, batch.GraphicsDevice.Viewport.Width,
                    batch.GraphicsDevice.Viewport.Height, new Color(0, 0, 0, Opacity), 0);
                break;
        }
    }
}
