/*
 * An in-game developer console drawn over the top of the screen. KeyboardInput events feed
 * CharPressed and KeyPressed, which build an input line that always starts with the prompt. Enter
 * runs the line as a registered command when it starts with '.', and otherwise as Lua in an NLua
 * state. Output is word-wrapped into a history stack that Draw renders upward from the input row.
 * Tab completes command names and arguments from registered suggestion delegates, and Enter, Right
 * or Space accept the completion. Both handlers ignore input while Active is false, except that
 * the toggle key flips it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Calratec;
using Calratec.CandideUI.Text.TextCopy;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameUserSettings = Calratec.UserSettings.GameUserSettings;
using GameStateService = Calratec.GameModels.Services.GameStateService;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using KeyboardInput = Calratec.KeyboardInput;
using NLua;

namespace Calratec.Terminal
{
    public class GameTerminal
    {
        /// <summary>
        /// Keyed by the first word after the '.'; Dictionary.Add throws if the same key is
        /// registered twice.
        /// </summary>
        public readonly Dictionary<string, TerminalCommand> Commands = new();

        /// <summary>
        /// One history entry; Rows is the number of wrapped lines, so Draw can step upward by the
        /// entry's full height.
        /// </summary>
        private class TerminalLine
        {
            public readonly string Line;
            public readonly int Rows;

            public TerminalLine(string text, int rows = 1)
            {
                Line = text;
                Rows = rows;
            }
        }

        private readonly CandideEngine _game;
        private readonly SpriteBatch _spriteBatch;
        private GameTerminalOptions _options;

        private readonly Texture2D _pixel;
        private readonly Lua _luaState = new();
        /// <summary>
        /// A stack, so enumeration yields the newest entry first, which Draw relies on when it
        /// walks upward from the input row.
        /// </summary>
        private readonly Stack<TerminalLine> _history = new();
        private readonly List<string> _inputHistory = new();
        public bool Active;
        /// <summary>
        /// -1 means the user is not browsing history; 0 is the newest entry, 1 the one before it,
        /// and so on.
        /// </summary>
        private int _inputIndex = -1;
        /// <summary>
        /// Holds the unfinished line saved on the first Up, so that Down past the newest entry can
        /// restore it.
        /// </summary>
        private string _currentInput = "";
        /// <summary>
        /// Index into _inputLine counting the prompt characters, so the first typed character sits
        /// at _options.Prompt.Length.
        /// </summary>
        private int _cursor;
        private readonly StringBuilder _inputLine = new();
        /// <summary>
        /// Holds only the not-yet-typed tail of the suggested word; it is drawn after the input and
        /// appended when accepted.
        /// </summary>
        private readonly StringBuilder _suggestion = new();
        /// <summary>
        /// Number of matches passed on the last Tab, which lets the next Tab move on to the
        /// following candidate.
        /// </summary>
        private int _suggestionIndex;

        public GameTerminal(CandideEngine game, SpriteBatch spriteBatch, GameTerminalOptions gameTerminalOptions)
        {
            _game = game;
            _spriteBatch = spriteBatch;
            _options = gameTerminalOptions;

            _cursor = _options.Prompt.Length;

            // LoadCLRPackage enables the import() calls that follow, which expose those namespaces
            // to scripts before Globals.LuaInit runs.
            _luaState.LoadCLRPackage();
            _luaState.DoString("import('Candide')", "chunk");
            _luaState.DoString("import('Candide.Graphics')", "chunk");
            _luaState.DoString(Globals.LuaInit, "chunk");

            // A 1x1 white texture that Draw stretches and tints for the background and cursor
            // rectangles.
            _pixel = new Texture2D(game.GraphicsDevice, 1, 1);
            _pixel.SetData<Color>(new Color[] { Color.White });

            KeyboardInput.Initialize(_game.Game, 500, 20, true);
            // These handlers stay subscribed for the terminal's lifetime; Dispose tears down
            // KeyboardInput.
            KeyboardInput.CharPressed += (e, kd) => CharPressed(e.Character, kd);
            KeyboardInput.KeyPressed += (e, kd) => KeyPressed(e.KeyCode, kd);

            _inputLine.Append(_options.Prompt);
        }

        public void Update(GameTime gt)
        {
        }

        public void Activate()
        {
            Active = true;
        }

        public void Deactivate()
        {
            Active = false;
        }

        /// <summary>
        /// DoCommand passes the whole split input, so parameters[0] is the command name itself and
        /// arguments start at index 1.
        /// </summary>
        public delegate object TerminalCommandAction(params string[] parameters);
        public delegate IReadOnlyCollection<string> TerminalCommandSuggestion();
        public delegate IReadOnlyCollection<string> TerminalCommandSuggestion2(int parameter); // Used when input may have multiple words, so it does not suggest words that are contained in earlier parameters.
        
        public void AddCommand(string key, TerminalCommandAction command)
        {
            Commands.Add(key, new TerminalCommand(command));
        }

        public void AddCommand(string key, TerminalCommandAction command, TerminalCommandSuggestion suggestion)
        {
            Commands.Add(key, new TerminalCommand(command, suggestion));
        }

        public void AddCommand(string key, TerminalCommandAction command, TerminalCommandSuggestion2 suggestion)
        {
            Commands.Add(key, new TerminalCommand(command, suggestion));
        }
        
        public void CharPressed(char c, KeyboardState ks)
        {
            if (!Active)
            {
                return;
            }

            // Skips the character produced by the toggle key, so opening or closing the console
            // does not type it.
            if (ks.IsKeyDown(_options.ToggleKey))
            {
                return;
            }
            // Characters the font has no glyph for are dropped, so Draw can always render the
            // line.
            if (!_options.FontBase.Glyphs.ContainsKey(c)) return;

            _inputLine.Insert(_cursor, c);
            _cursor++;
        }

        public void KeyPressed(Keys k, KeyboardState ks)
        {
            // Toggling works only when the developer console is enabled in user settings, and it
            // sends true to the game state service on every toggle, closing included.
            if (k == _options.ToggleKey && GameUserSettings.MiscUserSettings.EnableDeveloperConsole)
            {
                GameStateService.Send_DebugActivated(true);
                Active = !Active;
                return;
            }

            if (!Active)
            {
                return;
            }
            
            switch (k)
            {
                case Keys.Enter:
                    // A pending completion is appended first, so Enter both accepts the suggestion
                    // and runs the completed line.
                    if (_suggestion.Length > 0)
                    {
                        _inputLine.Append(_suggestion);
                        _suggestion.Clear();
                    }

                    var input = _inputLine.ToString();

                    // A line holding only the prompt is ignored; this also keeps luaInput[0] below
                    // from indexing an empty string.
                    if (input.Length == _options.Prompt.Length)
                        break;

                    _inputHistory.Add(input);
                    _inputIndex = -1;
                    _cursor = _options.Prompt.Length;
                    AddLine(input);
                    _inputLine.Clear();
                    _inputLine.Append(_options.Prompt);

                    var luaInput = input[_options.Prompt.Length..];
                    // A '.' prefix routes to the command table; with a prompt of "> ", the input
                    // "> .give 5" calls DoCommand("give 5").
                    if (luaInput[0] == '.')
                    {
                        var result = DoCommand(luaInput[1..]);
                        if (result.Length > 0)
                            AddLine(result);
                        break;
                    }

                    // Shorthand for printing a value: ",1+2" becomes "return 1+2", so "3" is
                    // echoed.
                    if (luaInput[0] == ',')
                        luaInput = "return " + luaInput[1..];

                    try
                    {
                        // Only the first returned value is shown, and a nil first value prints as
                        // "null"; Lua errors are echoed into the history instead of propagating.
                        var result = _luaState.DoString(luaInput, "chunk");
                        if (result?.Length > 0)
                            AddLine(result[0]?.ToString() ?? "null");
                    }
                    catch (Exception e)
                    {
                        AddLine(e.ToString());
                    }

                    break;

                case Keys.Tab:
                    if (_inputLine.Length <= _options.Prompt.Length)
                        break;

                    // Completion applies only to '.' commands; the text after the dot is what gets
                    // matched.
                    if (_inputLine[_options.Prompt.Length] != '.')
                        break;

                    input = _inputLine.ToString();
                    SuggestCommand(input[(_options.Prompt.Length + 1)..]);
                    break;

                case Keys.Back:
                    if (_cursor == _options.Prompt.Length)
                        break;

                    // Deletes the character left of the cursor; any suggestion is dropped because
                    // the typed prefix changed.
                    _inputLine.Remove(_cursor - 1, 1);
                    _cursor--;
                    if (_suggestion.Length > 0)
                        _suggestion.Clear();
                    break;

                case Keys.V:
                    if (KeyboardInput.CtrlDown)
                    {
                        // The clipboard text is appended at the end of the line, while the cursor
                        // advances by its length from wherever it was.
                        var clip = Clipboard.GetText();
                        _inputLine.Append(clip);
                        _cursor += clip.Length;
                        break;
                    }
                    break;

                case Keys.PageDown:
                    _options.RowCount++;
                    break;

                case Keys.PageUp:
                    _options.RowCount--;
                    break;

                case Keys.Up:
                    // On the first Up the live line is saved; each press then steps one entry
                    // older and stops at the oldest. With 3 entries, index 0, 1, 2 shows
                    // _inputHistory[2], [1], [0].
                    if (_inputIndex == -1)
                        _currentInput = _inputLine.ToString();

                    if (_inputIndex < _inputHistory.Count - 1)
                    {
                        _inputIndex++;
                        _inputLine.Clear();
                        _inputLine.Append(_inputHistory[_inputHistory.Count - _inputIndex - 1]);
                    }

                    _cursor = _inputLine.Length;
                    break;

                case Keys.Down:
                    // Steps toward newer entries; from index 0 it restores the saved live line and
                    // leaves browsing mode (-1).
                    if (_inputIndex > 0)
                    {
                        _inputIndex--;
                        _inputLine.Clear();
                        _inputLine.Append(_inputHistory[_inputHistory.Count - _inputIndex - 1]);
                    }
                    else if (_inputIndex == 0)
                    {
                        _inputIndex--;
                        _inputLine.Clear();
                        _inputLine.Append(_currentInput);
                    }

                    _cursor = _inputLine.Length;
                    break;

                case Keys.Left:
                    // The cursor can't move into the prompt.
                    if (_cursor > _options.Prompt.Length)
                        _cursor--;
                    if (_suggestion.Length > 0)
                        _suggestion.Clear();
                    break;

                case Keys.Right:
                    if (_cursor < _inputLine.Length)
                        _cursor++;
                    // Right also accepts a pending completion and moves the cursor past it.
                    if (_suggestion.Length > 0)
                    {
                        _inputLine.Append(_suggestion);
                        _cursor += _suggestion.Length;
                        _suggestion.Clear();
                    }
                    break;
                case Keys.Space:
                    if (_suggestion.Length > 0)
                    {
                        _inputLine.Insert(_inputLine.Length - 1, _suggestion);
                        _cursor += _suggestion.Length;
                        _suggestion.Clear();
                    }
                    break;
                default:
                    // Any other key discards a pending completion.
                    if (_suggestion.Length > 0)
                        _suggestion.Clear();
                    break;
            }
        }

        public string DoCommand(string input)
        {
            // Splits on single spaces, so two consecutive spaces yield an empty parameter.
            var parameters = input.Split(' ');
            if (Commands.TryGetValue(parameters[0], out var c))
            {
                try
                {
                    var result = c.Action(parameters);
                    return result?.ToString() ?? "";
                }
                catch (Exception e)
                {
                    // A throwing command has its exception written to the history and returns an
                    // empty string, so the caller prints nothing more.
                    AddLine(e.ToString());
                }
            }
            else
            {
                return "Command not found.";
            }

            return string.Empty;
        }

        private void SuggestCommand(string input)
        {
            var parameters = input.Split(' ');
            var parameter = parameters[0];
            // With a single word, the word is completed against command names; with more words,
            // against the command's own suggestion delegate.
            IReadOnlyCollection<string> commandList = Commands.Keys;

            if (parameters.Length > 1)
            {
                if (!Commands.TryGetValue(parameter, out var command))
                    return;

                if (command.Suggestion != null)
                {
                    // A plain Suggestion matches against everything after the command name,
                    // including further spaces.
                    parameter = input[(parameter.Length + 1)..];
                    commandList = command.Suggestion();
                }
                else if (command.Suggestion2 != null)
                {
                    // Suggestion2 matches only the last word. For "give sword wo", paramIndex is
                    // 2, index is 5 + 6 = 11, parameter is "wo", and the list comes from
                    // Suggestion2(2).
                    var paramIndex = parameters.Length - 1;
                    var index = 0;
                    for (var i = 0; i < paramIndex; i++)
                    {
                        index += (parameters[i].Length + 1);
                    }

                    parameter = input[index..];
                    commandList = command.Suggestion2(paramIndex);
                }
                else
                {
                    return;
                }
            }

            // s is the number of matches to skip: 0 shows the first match, and while a suggestion
            // is showing it skips the ones already cycled past. With matches a, b, c and b showing
            // (_suggestionIndex 2), the next Tab skips a and b and shows c; the Tab after that
            // passes all three, leaving s at 0, and the loop repeats to show a.
            var s = 0;
            var last = -1;
            if (_suggestion.Length > 0)
                s = _suggestionIndex;

            do
            {
                last = s;

                _suggestionIndex = 0;

                foreach (var c in commandList)
                {
                    // Null entries, non-prefix entries and exact matches are skipped, since an
                    // exact match has no tail to suggest.
                    if (c == null || !c.StartsWith(parameter) || c.Length == parameter.Length)
                        continue;

                    s--;
                    _suggestionIndex++;

                    if (s >= 0)
                        continue;

                    _suggestion.Clear();
                    _suggestion.Append(c[parameter.Length..]);
                    _cursor = _inputLine.Length;
                    break;
                }
            } while (s >= 0 && last != s);
        }

        public void Draw()
        {
            if (!Active)
            {
                return;
            }

            var font = _options.FontBase;

            // Everything is laid out in multiples of the font line height r; promptBuffer is 0, so
            // it adds nothing.
            var r = font.LineHeight;

            var letterSize = font.MeasureString(text: "HEJSAN");
            // The cursor cell width is one sixth of a six-letter sample's width, placing the
            // cursor at x = 3 + cw * _cursor.
            var cw = letterSize.X / 6;
            var ch = letterSize.Y;
            var promptBuffer = 0f;

            // The input row sits at y = RowCount * r, below the history; with RowCount 10 and r
            // 20, the input is at y 200 and the background is 220 pixels tall.
            float rh = _options.RowCount * (r + promptBuffer);

            var pos = new Vector2(3, rh);
            // NonPremultiplied blending lets option colors with alpha below 255 show the game
            // through the console.
            _spriteBatch.Begin(blendState: BlendState.NonPremultiplied);
            _spriteBatch.Draw(_pixel,
                new Rectangle(0, 0,
                    _game.GraphicsDevice.Viewport.Width,
                    (int)(rh + r + promptBuffer)),
                _options.BackgroundColor);
            _spriteBatch.Draw(_pixel,
                new Rectangle((int)(pos.X + cw * _cursor), (int)pos.Y, (int)cw, (int)ch),
                _options.CursorColor);

            // input text
            font.DrawText(_spriteBatch, _inputLine, pos, _options.PromptColor);

            // auto-suggestion text
            font.DrawText(_spriteBatch, _suggestion, pos + font.MeasureString(_inputLine) * Vector2.UnitX, _options.SuggestionColor);

            // Caps the number of history entries drawn (entries, not wrapped rows) at RowCount,
            // newest first, each moved up by its own height before drawing.
            var l = _options.RowCount;
            foreach (var item in _history)
            {
                pos.Y -= promptBuffer + r * item.Rows;

                font.DrawText(_spriteBatch, item.Line, pos, _options.FontColor);

                l--;
                if (l <= 0)
                    break;
            }

            _spriteBatch.End();
        }

        public void Dispose()
        {
            _luaState.Dispose();

            KeyboardInput.Dispose();
            _history.Clear();
        }

        public void AddLine(string text)
        {
            // Explicit newlines are split first, and each piece is wrapped to the viewport width
            // as its own entry; a piece that wraps into two lines gets Rows = 2.
            var lines = text.Split('\n');
            foreach (var l in lines)
            {
                var line = WrapText(_options.FontBase, l, _game.GraphicsDevice.Viewport.Width);
                _history.Push(new TerminalLine(line, line.Split('\n').Length));
            }
        }

        /// <summary>
        /// Greedy word wrap on spaces that returns lines joined by '\n', each word carrying a
        /// trailing space. A word is placed on the current line only if it fits strictly under the
        /// remaining width, and a word wider than a whole line is halved at its middle and wrapped
        /// recursively until the pieces fit.
        /// </summary>
        public static string WrapText(StaticSpriteFont font, string text, float maxLineWidth)
        {
            var msg = text.Split(' ');
            var stringBuilder = new StringBuilder();
            var lineWidth = 0f;
            var spaceWidth = font.MeasureString(" ").X;
            foreach (var word in msg)
            {
                var size = font.MeasureString(word);
                if (lineWidth + size.X < maxLineWidth) //adding the text
                {
                    stringBuilder.Append($"{word} ");
                    lineWidth += size.X + spaceWidth;
                }
                else if (size.X > maxLineWidth) //the word is longer then 1 row
                {
                    if (stringBuilder.ToString() == "") //exception for longer words
                    {
                        stringBuilder.Append($"{WrapText(font, word.Insert(word.Length / 2, " ") + " ", maxLineWidth)}");
                    }
                    else
                    {
                        stringBuilder.Append($"\n{WrapText(font, word.Insert(word.Length / 2, " ") + " ", maxLineWidth)}");
                    }
                }
                else  // changing rows
                {
                    stringBuilder.Append($"\n{word} ");
                    lineWidth = size.X + spaceWidth;
                }
            }

            return stringBuilder.ToString();
        }

        public string DoLua(string stuff)
        {
            // Unlike the Enter path, Lua errors here are not caught and reach the caller; a
            // missing or nil first result gives "".
            var r = _luaState.DoString(stuff, "chunk");
            if (r == null || r.Length == 0)
                return "";
            return r[0]?.ToString() ?? "";
        }
    }
}
