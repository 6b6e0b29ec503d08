/*
 * Settings for an in-game terminal: toggle key, prompt text, separate colours for font, prompt,
 * cursor, background, past output, buffer and suggestions, a row count and a font.
 */
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Calratec.Terminal;

public struct GameTerminalOptions
{
    public Keys ToggleKey;
    public Color FontColor;
    public string Prompt;
    public Color PromptColor;
    public Color CursorColor;
    public Color BackgroundColor;
    public Color PastCommandOutputColor;
    public Color BufferColor;
    public Color SuggestionColor;
    public int RowCount;
    public StaticSpriteFont FontBase;
}
