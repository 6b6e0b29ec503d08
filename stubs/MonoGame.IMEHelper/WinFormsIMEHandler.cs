// Stand-in for MonoGame.IMEHelper, which no package registry serves. Its handler hooks the
// Windows input method editor through the game's Windows Forms window; neither exists in this
// process, so no composition ever starts: the composition stays empty and there are no candidates.
// Typed text still reaches the game through its own keyboard input.
using Microsoft.Xna.Framework;

namespace MonoGame.IMEHelper;

public class WinFormsIMEHandler
{
    public WinFormsIMEHandler(Game game, bool showDefaultIMEWindow)
    {
    }

    /// <summary>
    /// The text being composed, not yet committed.
    /// </summary>
    public string Composition => string.Empty;

    /// <summary>
    /// The input method's suggestions for the composition.
    /// </summary>
    public string[] Candidates => [];

    public void StartTextComposition()
    {
    }

    public void StopTextComposition()
    {
    }
}
